/// <summary>
/// Campaign kinds 1 to 5, with None at 0 as the default.
/// </summary>
public enum eCampaignType
{
	None = 0,
	Money = 1,
	DropOrb = 2,
	DropTreasure = 3,
	Stamina = 4,
	RankExp = 5,
}
