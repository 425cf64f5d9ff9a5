/// <summary>
/// Describes one area's campaign. CheckAreaCampaignTerm is true when TimeUtil.Now, as Unix time,
/// lies within start_time to end_time, with both bounds inclusive.
/// </summary>
public class AreaCampaignInfo
{
	public int area_mst_id = int.MinValue;

	public eCampaignType type;

	public eCampaignRateType rate_type;

	public long start_time = long.MinValue;
	public long end_time = long.MinValue;

	public bool CheckAreaCampaignTerm()
	{
		long upnow = TimeUtil.GetUnixtime(TimeUtil.Now);

		bool isTerms = ((start_time <= upnow) && (upnow <= end_time));

		return isTerms;
	}
}
