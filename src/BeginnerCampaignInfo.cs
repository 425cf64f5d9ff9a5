/// <summary>
/// Holds a beginner campaign's area and purchase campaign lists and its term. CheckCampaignTerm is
/// true only while now lies inclusively within start_time..end_time.
/// </summary>
public class BeginnerCampaignInfo
{
	public AreaCampaignInfo[] area_campaign_list;
	public PurchaseCampaignInfo[] purchase_campaign_list;
	public long start_time = long.MinValue;
	public long end_time = long.MinValue;

	public bool CheckCampaignTerm ()
	{
		long unixtime = TimeUtil.GetUnixtime( TimeUtil.Now );
		bool ret = ( this.start_time <= unixtime &&
		             unixtime <= this.end_time );
		
		return ret;
	}

}
