/*
 * Walks backward along this unit's route from its current position. GetRoutePoint subtracts the
 * distance to each segment start from length and steps to earlier points through
 * GetPrevRoutePoint. GetPrevRoutePoint searches the route patterns that share this unit's
 * pattern_mst_id for the entry whose to_point_id matches, and returns the point listed before it.
 */
using UnityEngine;

// UnitController のルート上の位置計算.
public partial class UnitController
{
	/// <summary>
	/// 今の位置からルートを length だけ戻った位置と、その位置がいる区間の始点(curRoute になる点)の ID.
	/// ルートの最初の点より前には戻らない.
	/// </summary>
	int GetRoutePoint( float length, out Vector2 pos )
	{
		Vector2 cur = new Vector2( myTransform.position.x, myTransform.position.y );
		RoutePoint start = curRoute;
		while( true )
		{
			Vector2 v = new Vector2( start.posx, start.posy ) - cur;
			float dist = v.magnitude;
			if( dist >= length )
			{
				// Example: the segment start is 3 units away and length is 2, so pos lies 2/3 of
				// the way from cur toward the start. A zero distance keeps cur.
				pos = ( dist > 0.0f ) ? cur + v * ( length / dist ) : cur;
				return start.route_point_mst_id;
			}

			// 区間の始点を越えて、ひとつ前の区間へ
			length -= dist;
			cur = new Vector2( start.posx, start.posy );
			RoutePoint prev = GetPrevRoutePoint( start );
			if( prev == null )
			{
				// With no earlier point, the walk stops at the route's first point, however much
				// length is left.
				pos = cur;
				return start.route_point_mst_id;
			}
			start = prev;
		}
	}

	/// <summary>
	/// 自分のルートパターンで point のひとつ前の点. 最初の点なら null.
	/// </summary>
	RoutePoint GetPrevRoutePoint( RoutePoint point )
	{
		foreach( RoutePattern rp in DataManager.stageInfo.route_list )
		{
			if( rp.pattern_mst_id != parameter.enemyInfo.pattern_mst_id )
			{
				continue;
			}
			// Starts at 1 because entry 0 has no entry before it. A point found only at entry 0
			// yields null.
			for( int j = 1; j < rp.connect_list.Length; j++ )
			{
				if( rp.connect_list[j].to_point_id == point.route_point_mst_id )
				{
					return StageManager.Get().GetPoint( rp.connect_list[j - 1].to_point_id );
				}
			}
		}
		return null;
	}
}
