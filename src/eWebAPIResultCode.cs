/// <summary>
/// WebAPI 応答の result 値. サーバが返す result をそのままキャストして使う.
/// 0 が成功, 負の値はクライアント側で付ける通信・解析の失敗,
/// 22000～22999 はサーバ側のエラー(タイトルに戻る), 30000 はユーザーデータを取り直した通知.
/// </summary>
public enum eWebAPIResultCode
{
	Success					= 0,
	WWWError				= -1,		// 通信接続に失敗した
	ServerProgramBug		= -2,		// 応答を解析できなかった
	Maintenance				= -4,		// メンテナンス中
	ServiceClose			= -5,		// サービス終了
	DerivedConnectionFail	= -100,		// 送信後に応答が得られなかった
	UpdatedUserData			= 30000,	// 通信に失敗したのでユーザーデータを更新した
}
