/// <summary>
/// 戦闘マップ情報
/// </summary>
public class RoutePoint
{
	public float posx;
	public float posy;
	public int route_point_mst_id;
	public string name;
}

public class RouteConnection
{
	public int to_point_id;
	public int type;
}

public class RoutePattern
{
	public int pattern_mst_id;
	public RouteConnection[] connect_list;
}

public class SearchRoute
{
	public int route_a;
	public int route_b;
	public int route_turn;
}

public class FlagPoint
{
	public float posx;
	public float posy;
	public int flag_mst_id;
	public SearchRoute[] search_route;
	public int cpu_job_flag;
	public int boss_atk_flag;
	public string name;

	/// <summary>
	/// Tests bit (int)job of cpu_job_flag. Example: job 3 gives mask 8, so a flag of 12 (binary
	/// 1100) returns true and a flag of 4 returns false. C# masks an int shift count to its low
	/// five bits, so values of 32 or more wrap around.
	/// </summary>
	public bool CheckJob( eUnitJob job )
	{
		return ( ( ( 1 << (int)job ) & cpu_job_flag ) != 0 );
	}

	/// <summary>
	/// The same bit test against boss_atk_flag, with id as the bit index.
	/// </summary>
	public bool CheckBossAttack( int id )
	{
		return ( ( ( 1 << id ) & boss_atk_flag ) != 0 );
	}
}

public class GoalPoint
{
	public float posx;
	public float posy;
}

public class MapTipInfo
{
	public float posx;
	public float posy;
	public int layer;
	public float scalex;
	public float scaley;
	public float rot;
	public string name;
}

public class daStageInfo : WebAPIResponseBase
{
	public int battle_map_mst_id;
	public RoutePoint[] point_list;
	public RoutePattern[] route_list;
	public FlagPoint[] flag_list;
	public GoalPoint[] goal_list;
	public MapTipInfo[] map_list_back;
	public MapTipInfo[] map_list_front;
	public string map_texture;
	public float map_screen_x;
	public float map_screen_y;

	public override bool IsCheckField(string labelName, string fieldName)
	{
		// Every field name passes, so the base class checks all fields of this response.
		return true;
	}
};
