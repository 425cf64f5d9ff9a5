/// <summary>
/// Range shapes with values 0 to 8; Circle, at 0, is the default.
/// </summary>
public enum eAttackRangeType
{
	Circle = 0,
	Donut = 1,
	Square = 2,
	Upper = 3,
	Vertical = 4,
	Left = 5,
	Right = 6,
	Horizon = 7,
	Add = 8,
}
