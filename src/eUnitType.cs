/// <summary>
/// Player, Enemy and Boss are 0 to 2; Max, at 3, equals their count.
/// </summary>
public enum eUnitType
{
	Player = 0,
	Enemy = 1,
	Boss = 2,
	Max = 3,
}
