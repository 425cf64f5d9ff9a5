using UnityEngine;

//ガチャの結果データを保持しておいて、そのデータをひたすら読み出す方法のやつ

[System.Serializable]
public class GachaDataClass
{
	//新規
	public bool isNew = false;
	//その他各出現種類	（レジェンド以外のレジェンドが出たときの特殊キャラが確率で出るやつ）
	public bool isFever = false;
	//その他各出現種類	（覚醒花火が光るときは、ステステップアップがない特殊仕様）
	public bool isPlus = false;
	//ゲット上、素材が表示されるのか判断する
	public bool isMaterial = false;//素材はrare属性しかない、ということがルールでしたが、素材マスターの仕様のままだと、
	//他にもある属性にも対応できます
	//特殊キャラ	（そのガチャの一番レアリティの高いレアリティと同じレアリティであれば排出される仕様）
	public bool isSpecific = false;
	//ランクアップ
	public bool isRankup = false;//このレアガチャから排出されるランクアップキャラが排出されるパターン
	//ランクアッププラス
	public bool isRankupPlus = false;//このレガシード排出の次のレアガチャから排出されるランクアップキャラが排出されるパターン

	/// <summary>
	/// Copied from the unit's master rarity when the results are built.
	/// </summary>
	public UnitRarity rarity;
	//サーバー依存 
	public int mst_id = 0;

}

// オーブ入手時の演出動作設定を格納（ユニットと天とで共用）
[System.Serializable]
public class GlobalGachaData : MonoBehaviour {
	
	/// <summary>
	/// Shared across additively loaded scenes. LotGachaEventScence resets it to 0 and each reveal
	/// advances it by one.
	/// </summary>
	public static int GachaIndex = 0;
	public static bool isUp;

	// ガチャ結果情報
	public static GachaDataClass[] gachaData = null;
}
