/// <summary>
/// Three values, 0 to 2; Nothing is 0, the default of the type.
/// </summary>
public enum eAttackStatusTime
{
	Nothing = 0,
	Time = 1,
	Wave = 2,
}
