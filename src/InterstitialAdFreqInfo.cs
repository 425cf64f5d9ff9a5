/// <summary>
/// Per-page interstitial frequency row: ratio is the display chance daInterstitialAd tests against
/// a random roll while start_date..end_date is on time.
/// </summary>
public class InterstitialAdFreqInfo
{
	public int interstitial_ad_frequency_mst_id = int.MinValue;
	public int page_id = int.MinValue;
	public float ratio = float.MinValue;
	public long start_date = long.MinValue;
	public long end_date = long.MinValue;

}
