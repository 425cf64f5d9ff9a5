/// <summary>
/// Item effect record. IsEffect checks that now lies inclusively in start_time..end_time, and
/// end_time defaults to long.MaxValue so an unset end never expires.
/// </summary>
public class ItemEffectInfo
{
	public int effect_type = int.MinValue;
	public int effect_value = int.MinValue;
	public int target_id = int.MinValue;
	public long start_time = long.MinValue;
	public long end_time = long.MaxValue;

	public bool IsEffect()
	{
		bool ret = false;
		
		long unixtime = TimeUtil.GetUnixtime( TimeUtil.Now );
		if ( this.start_time <= unixtime &&
		     unixtime <= this.end_time )
		{
			ret = true;
		}
		
		return ret;
	}
}
