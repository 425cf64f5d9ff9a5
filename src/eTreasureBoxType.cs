/// <summary>
/// Box grades 1 to 4, with None at 0 as the default.
/// </summary>
public enum eTreasureBoxType
{
	None = 0,
	Bronze = 1,
	Silver = 2,
	Gold = 3,
	Happiness = 4,
}
