/*
 * Orders missions for the catalog and finds where a new one belongs. The two Make methods keep one
 * kind of mission, split it into groups by completion and reward state, and sort each group with
 * CompareMission. They then join the groups so claimable missions come first. The insert-index
 * helpers scan for the first mission whose render priority exceeds the newcomer's. SetActiveBadge
 * shows a badge while anything is claimable.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionListUtil
{
	/// <summary>
	/// Keeps non-event missions only, with complete-but-unclaimed first, then incomplete. Complete
	/// and claimed missions are dropped.
	/// </summary>
	public static List<daMission> MakeCompNormalMissionList(List<daMission> normal)
	{
		List<daMission> pSortList 			= new List<daMission>();
		List<daMission> pSortListComp		= new List<daMission>();
		List<daMission> pSortListNotComp	= new List<daMission>();

		foreach (daMission mission in normal) {
			if (!mission.IsEvent()) {
				if (mission.bIs_complete && !mission.bIs_reward_received) {
					pSortListComp.Add(mission);
				} else if (!mission.bIs_complete) {
					pSortListNotComp.Add(mission);
				}
			}
		}

		// Capacity is 0 only for a list that never received an item, so empty groups skip sorting.
		if (pSortListComp.Capacity > 0) {
			pSortListComp.Sort((daMission a, daMission b) =>
			                   {
									return CompareMission(a,b);
							   }
			                  );
		}
		if (pSortListNotComp.Capacity > 0) {
			pSortListNotComp.Sort((daMission a, daMission b) =>
			                      {
										return CompareMission(a,b);
									}
			                     );
		}

		// The returned list is the completed group itself, with the incomplete group appended.
		pSortList = pSortListComp;
		pSortList.AddRange(pSortListNotComp);
		return pSortList;
	}

	/// <summary>
	/// Event missions come back as complete-but-unclaimed, then incomplete, then claimed. Non-event
	/// missions are dropped.
	/// </summary>
	public static List<daMission> MakeCompEventMissionList(List<daMission> list)
	{
		List<daMission> pSortList				= new List<daMission>();
		List<daMission> pSortListComp			= new List<daMission>();
		List<daMission> pSortListNotComp		= new List<daMission>();
		List<daMission> pSortListNotCompRecv	= new List<daMission>();
		
		foreach (daMission mission in list) {
			if (mission.IsEvent()) {
				if(mission.bIs_complete){
					if(mission.bIs_reward_received){
						pSortListNotCompRecv.Add(mission);
					}else{
						pSortListComp.Add(mission);
					}
				}else{
					pSortListNotComp.Add(mission);
				}
			}
		}
		
		if (pSortListComp.Capacity > 0) {
			pSortListComp.Sort((daMission a, daMission b) =>
			                   {
									return CompareMission(a,b);
							   }
			                  );
		}
		if (pSortListNotComp.Capacity > 0) {
			pSortListNotComp.Sort((daMission a, daMission b) =>
			                      {
										return CompareMission(a,b);
									}
			                     );
		}
		
		if (pSortListNotCompRecv.Capacity > 0) {
			pSortListNotCompRecv.Sort((daMission a, daMission b) =>
			                          {
											return CompareMission(a,b);
										}
			                         );
		}
		
		pSortList = pSortListComp;
		pSortList.AddRange(pSortListNotComp);
		pSortList.AddRange(pSortListNotCompRecv);
		return pSortList;
	}

	/// <summary>
	/// Returns the first index holding an uncleared normal mission whose positive priority is above
	/// next's. For example, with priorities [2,5,9] and next at 6, it returns 2. With no match it
	/// returns Count.
	/// </summary>
	public static int GetInsertIndexNormal(List<daMission> list, daMission next)
	{
		int i;
		int count = list.Count;

		for (i = 0; i < count; ++i) {
			daMission mission = list[i];
			if (mission.IsNormal() && !mission.IsClear() && mission.sRender_priority > 0 &&
			    next.sRender_priority < mission.sRender_priority) {
				//
				//	Render_Priority が小さい方が Insert する個所の右側になる
				//
					return i;
			}
		}

		return count-0;
	}

	/// <summary>
	/// Looks for a claimed event mission with a positive priority above clear's. With no match it
	/// returns the last index, not Count, and 0 for an empty list. For example, a three-item list
	/// with no match returns 2.
	/// </summary>
	public static int GetInsertIndexEvent(List<daMission> list, daMission clear)
	{
		int i;
		int back_index = 0;
		for (i = 0; i < list.Count; ++i) {
			daMission mission = list[i];
			if (mission.IsEvent() && mission.IsClear() && mission.bIs_reward_received && mission.sRender_priority > 0 &&
			    clear.sRender_priority < mission.sRender_priority) {
				//
				//	Render_Priority が小さい方が Insert する個所の右側になる
				//
				return i;
			}
			back_index = i;
		}
		
		return back_index;
	}

	/// <summary>
	/// The badge ends active only if some mission is complete but unclaimed. An empty list leaves
	/// it off.
	/// </summary>
	public static void SetActiveBadge(List<daMission> list, GameObject badge){

		badge.SetActive(false);
		foreach(daMission mission in list) {
			if(mission.bIs_complete && !mission.bIs_reward_received){
				badge.SetActive(true);
				return;
			}
		}
	}

	/// <summary>
	/// Sorts ascending by type id, then end date, then render priority. It returns 0 only when all
	/// three are equal.
	/// </summary>
	public static int	CompareMission(daMission a, daMission b)
	{
		if(a.sMission_type_mst_id>b.sMission_type_mst_id){
			return 1;
		}
		if(a.sMission_type_mst_id<b.sMission_type_mst_id){
			return -1;
		}
		if(a.sEnd_date>b.sEnd_date){
			return 1;
		}
		if(a.sEnd_date<b.sEnd_date){
			return -1;
		}
		if(a.sRender_priority>b.sRender_priority){
			return 1;
		}
		if(a.sRender_priority<b.sRender_priority){
			return -1;
		}
		return 0;

	}
}
