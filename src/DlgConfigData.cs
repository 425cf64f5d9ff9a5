/*
 * Groups the configuration master into sections. daConfig holds one object each for battle,
 * friend, unit, guild and app settings, plus an array of unit death settings. Every section except
 * app_conf starts null, and the int fields start at Int32.MinValue.
 */
using UnityEngine;

public class AppConfig
{
	public bool use_lobi = true;
}

public class BattleConfig
{
	public int support_block = System.Int32.MinValue;
	public int loading_timeout_sec = System.Int32.MinValue;
}

public class FriendConfig
{
	public int share_gacha_point = System.Int32.MinValue;
}

public class UnitConfig
{
	public int unit_max_limit_num = System.Int32.MinValue;
}

public class UnitDeadConfig
{
	public int unit_dead_count = System.Int32.MinValue;
	public int unit_dead_time = System.Int32.MinValue;

	/// <summary>
	/// Returns a new instance with both values copied, so changing the copy leaves the original
	/// entry untouched.
	/// </summary>
	public UnitDeadConfig Clone()
	{
		return new UnitDeadConfig()
		{
			unit_dead_count = this.unit_dead_count,
			unit_dead_time = this.unit_dead_time
		};
	}
}

public class GuildConfig
{
	public int guild_info_interval = System.Int32.MinValue;
	public int guild_info_scene_interval = System.Int32.MinValue;
	public int guild_activity_history_interval = System.Int32.MinValue;
}

public class daConfig : WebAPIResponseBase
{
	public BattleConfig battle_conf = null;

	public FriendConfig friend_conf = null;
	
	public UnitConfig unit_conf = null;
	
	public UnitDeadConfig[] unit_dead_conf = null;

	public GuildConfig guild_conf = null;

	
	public AppConfig app_conf = new AppConfig();

}
