/// <summary>
/// Six weapons, 0 to 5, Sword being the default 0.
/// </summary>
public enum eUnitWeapon
{
	Sword = 0,
	Hanmmer = 1,
	Spear = 2,
	Bow = 3,
	Gun = 4,
	Magic = 5,
}
