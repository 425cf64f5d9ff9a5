/// <summary>
/// Six unit kinds, 0 to 5, Player at 0 being the default.
/// </summary>
public enum ePacketCommonUnitType
{
	Player = 0,
	Enemy = 1,
	God = 2,
	Storm = 3,
	Goal = 4,
	User = 5,
}
