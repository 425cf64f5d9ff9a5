/// <summary>
/// バトル参加ユーザーの状態.
/// </summary>
public enum eUserStatus
{
	None = 0,
	OnBattle,
}
