/// <summary>
/// Jobs 1 to 5 plus COMMON at 6; None is 0.
/// </summary>
public enum eUnitJob
{
	None = 0,
	Warrior = 1,
	Knight = 2,
	Archer = 3,
	Wizard = 4,
	Healer = 5,
	COMMON = 6,
}
