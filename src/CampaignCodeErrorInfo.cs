/// <summary>
/// Count of campaign code errors and the time of the last one.
/// </summary>
public class CampaignCodeErrorInfo
{
    public int error_count = int.MinValue;
    public long last_date = long.MinValue;

}
