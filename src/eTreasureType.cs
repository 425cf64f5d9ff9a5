/// <summary>
/// Only LIFE_RECOVERY is named, at 1; the value 0 has no name.
/// </summary>
public enum eTreasureType
{
	LIFE_RECOVERY = 1,
}
