/// <summary>
/// Purchase campaign row for one product_id. CheckCampaignTerm tests now inclusively against
/// start_time..end_time, and getRemainCampaignTime hands back the stored end time.
/// </summary>
public class PurchaseCampaignInfo
{
	public string product_id;
	public int add_num = int.MinValue;
	public int limit_num = int.MinValue;
	public long start_time = long.MinValue;
	public long end_time = long.MinValue;

	public bool CheckCampaignTerm ()
	{
		long unixtime = TimeUtil.GetUnixtime( TimeUtil.Now );
		bool ret = ( this.start_time <= unixtime &&
		             unixtime <= this.end_time );
		
		return ret;
	}
	
	/// <summary>
	/// Returns the stored end timestamp unchanged, not a difference from now.
	/// </summary>
	public long getRemainCampaignTime ()
	{
		return this.end_time;
	}
}
