/// <summary>
/// Rarity codes: tiers step by ten, and N/HN, R/HR and SR/SSR differ by one.
/// </summary>
public enum UnitRarity
{
	N = 10,
	HN = 11,
	R = 20,
	HR = 21,
	SR = 30,
	SSR = 31,
	GOD = 40,
	LGOD = 50,
}
