/// <summary>
/// None is -1, so the default 0 is Policy_1, not None.
/// </summary>
public enum eGuildPolicy
{
	None = -1,
	Policy_1 = 0,
	Policy_2 = 1,
	Policy_3 = 2,
}
