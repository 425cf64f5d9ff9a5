/// <summary>
/// Fourteen motions, 0 to 13, with None first and Lose last.
/// </summary>
public enum eUnitMotion
{
	None = 0,
	WaitNormal = 1,
	WaitPinch = 2,
	Move = 3,
	Hold = 4,
	Rise = 5,
	Ready = 6,
	AttackNormal = 7,
	AttackSpecial = 8,
	Damage = 9,
	Stun = 10,
	Dead = 11,
	Win = 12,
	Lose = 13,
}
