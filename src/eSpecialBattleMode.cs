/// <summary>
/// Modes 1 to 4 follow None at 0.
/// </summary>
public enum eSpecialBattleMode
{
	None = 0,
	Solo = 1,
	Multi = 2,
	SoloBattle = 3,
	MultiBattle = 4,
}
