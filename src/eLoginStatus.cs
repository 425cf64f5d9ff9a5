/// <summary>
/// ログイン (login/register) の状態.
/// </summary>
public enum eLoginStatus
{
	Logout = 0,
	Login,
	Error,
	Maintenance,
	ServiceClose,
	ReConnectToReviewServer,
}
