/// <summary>
/// Two states; Init is 0, so a fresh field starts as Init.
/// </summary>
public enum eBattleUserStatus
{
	Init = 0,
	Battle = 1,
}
