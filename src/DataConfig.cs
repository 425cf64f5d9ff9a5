/// <summary>
/// データ(マスタ・ユーザーデータ・セーブデータ)のローカルキャッシュ設定.
/// </summary>
public static class DataConfig
{
	public static readonly bool UseLocalCacheData = true;		// キャッシュしたマスタを使うか
	public static readonly bool FileObfuscationFlag = true;		// ファイル名難読化処理を行うかどうか
	public static readonly string DataPathRoot = "Data";		// キャッシュの保存先フォルダ

	/// <summary>
	/// 行動履歴セーブデータのパス (DataCache のパス)
	/// </summary>
	public static string GetSaveDataPath()
	{
		return "SaveData/history";
	}
}
