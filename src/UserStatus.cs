//====================================================================================
// ユーザー情報
//====================================================================================
public class UserStatus
{
	/// <summary>
	/// Fixed battle information for the user; CreateAutoComment reads its name.
	/// </summary>
	public BattleUserInfo			userInfo;								// ユーザー固定情報
	public int						status;								// ユーザーステータス
	public CpuController			cpuController;						// CPU思考制御

	/*
	 * コンストラクタ
	 */ 
	public UserStatus()
	{
		// A new user starts with status 0.
		status = 0;
	}
}
