/// <summary>
/// バトル通信の定義.
/// </summary>
public class BattleNetworkManager
{
	/// <summary>
	/// pingで送り合うクライアントの状態(PacketUserStatus.s).
	/// </summary>
	public enum eClientState
	{
		Init = 0,
		Start,
	}
}
