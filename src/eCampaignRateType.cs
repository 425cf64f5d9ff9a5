/// <summary>
/// Rate tiers 1 to 4, with None at 0 as the default.
/// </summary>
public enum eCampaignRateType
{
	None = 0,
	First = 1,
	Second = 2,
	Third = 3,
	fourth = 4,
}
