/// <summary>
/// 端末のログイン情報の取得状態 (LoginManager.SetupLoginInfo).
/// </summary>
public enum eLoginInfo
{
	IsReady = 0,
	Ready,
	Fail,
}
