/// <summary>
/// Only Yes, at 1, is named; the default value 0 has no name.
/// </summary>
public enum eBattleStart
{
	Yes = 1,
}
