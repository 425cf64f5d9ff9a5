/// <summary>
/// One interstitial ad candidate. daInterstitialAd picks among in-term entries for the scene's
/// page_id with probability proportional to their positive weight.
/// </summary>
public class InterstitialAdInfo
{
	public string image_path;
	public int interstitial_ad_mst_id = int.MinValue;
	public int page_id = int.MinValue;
	public int type = int.MinValue;
	public int weight = int.MinValue;
	public int area_mst_id = int.MinValue;
	public long start_date = long.MinValue;
	public long end_date = long.MinValue;

}
