/// <summary>
/// Unit campaign row holding its type, rate type and start and end times, with both times
/// defaulting to long.MinValue.
/// </summary>
public class UnitCampaignInfo
{
	public eUnitCampaignType type;
	public eCampaignRateType rate_type;
	public long start_time = long.MinValue;
	public long end_time = long.MinValue;
}
