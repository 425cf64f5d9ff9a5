/// <summary>
/// Three kinds, 0 to 2, Evolution being the default 0.
/// </summary>
public enum eUnitCampaignType
{
	Evolution = 0,
	Merge = 1,
	Skillup = 2,
}
