/// <summary>
/// Two values: CRITICAL at 0, which is the default, and GUARD at 1.
/// </summary>
public enum eUnitParamRandom
{
	CRITICAL = 0,
	GUARD = 1,
}
