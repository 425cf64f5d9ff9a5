/*
 * Holds the areas of one world as built by daField and offers lookups over them. Areas can be
 * found by area id, by position, through a reverse link on next_area_mst_id, or by quest id
 * through a nested scan of each area's quest_list. Each lookup returns the first match in
 * area_list order. A miss gives null, -1 or 0 depending on the method.
 */
using System.Collections.Generic;
using System.Linq;

public class BattleWorldInfo
{
	// ワールドID.
	public int world_id = int.MinValue;

	//エリアリスト.
	public BattleAreaInfo[] area_list;

	public BattleWorldInfo() { }

	public BattleWorldInfo(int wid, List<BattleAreaInfo> areaList)
	{
		this.world_id = wid;
		this.area_list = areaList.ToArray();
	}

	//エリアデータを指定のエリアIDから取得
	public BattleAreaInfo GetAreaInfo(int area_mst_id)
	{
		// A null area_list gives null rather than being iterated.
		if (this.area_list == null)
		{
			return null;
		}
		for (int i = 0; i < this.area_list.Length; i++)
		{
			if (this.area_list[i].area_mst_id == area_mst_id)
			{
				return this.area_list[i];
			}
		}
		return null;
	}
	
	public BattleAreaInfo GetAreaByPosId(int world_id, int pos_id, bool is_event)
	{
		foreach(BattleAreaInfo info in area_list)
		{
			// All three keys must match, so one position can hold both a normal area and an event
			// area.
			if(info.world_id == world_id && info.area_pos_id == pos_id && is_event == info.is_event)
			{
				return info;
			}
		}
		return null;
	}

	
	public BattleAreaInfo GetPrevAreaInfo(BattleAreaInfo areaMst)
	{
		if (area_list == null)
		{
			return null;
		}
		foreach (BattleAreaInfo areaInfo in area_list)
		{
			// Finds the predecessor: the area whose next_area_mst_id points at the given area.
			if (areaInfo.next_area_mst_id == areaMst.area_mst_id)
			{
				return areaInfo;
			}
		}
		return null;
	}

    //QuestMstIdからQuestInfoをひとつ選択する
    public QuestInfo GetQuestInfo(int quest_mst_id)
	{
		if (this.area_list != null)
		{
			for (int aryIndex = 0; aryIndex < this.area_list.Length; aryIndex++)
			{
				if (this.area_list[aryIndex].quest_list != null)
				{
					for (int anotherAryIndex = 0; anotherAryIndex < this.area_list[aryIndex].quest_list.Length; anotherAryIndex++)
					{
						// Areas are scanned in array order and their quests in order, so the first
						// area holding the quest wins.
						if (this.area_list[aryIndex].quest_list[anotherAryIndex].quest_mst_id == quest_mst_id)
						{
							return this.area_list[aryIndex].quest_list[anotherAryIndex];
						}
					}
				}
			}
		}
		return null;
	}

    //QuestMstIdからAreaMstIdを選択する
    public int GetAreaMstId(int quest_mst_id)
	{
		if (this.area_list != null)
		{
			for (int aryIndex = 0; aryIndex < this.area_list.Length; aryIndex++)
			{
				if (this.area_list[aryIndex].quest_list != null)
				{
					for (int anotherAryIndex = 0; anotherAryIndex < this.area_list[aryIndex].quest_list.Length; anotherAryIndex++)
					{
						if (this.area_list[aryIndex].quest_list[anotherAryIndex].quest_mst_id == quest_mst_id)
						{
							return this.area_list[aryIndex].area_mst_id;
						}
					}
				}
			}
		}
		// -1 means no area in this world holds the quest.
		return -1;
	}

	// 次のエリアを取得.
	public int GetNextAreaMstId(int areaMstId)
	{
		// Returns 0 when area_list is null; otherwise the id is read from the area found by
		// GetAreaInfo.
		int result = 0;

		if (this.area_list != null)
		{
			var area = this.GetAreaInfo(areaMstId);
			result = area.next_area_mst_id;
		}

		return result;
	}
	

	// エリアリスト.
	public List<BattleAreaInfo> GetAreaList(bool is_event)
	{
		// Returns a new list each call, holding only areas whose is_event flag equals the
		// argument.
		List<BattleAreaInfo> list = new List<BattleAreaInfo>();
		foreach (BattleAreaInfo info in this.area_list)
		{
			if (info.is_event == is_event)
			{
				list.Add(info);
			}
		}
		return list;
	}
	
	public int GetPosIdByAreaMstId(int area_mst_id)
	{
		foreach(BattleAreaInfo area_info in area_list)
		{
			if(area_info.area_mst_id == area_mst_id)
			{
				return area_info.area_pos_id;
			}
		}
		return -1;
	}

	// SPエリアのクエストが1つでも開放されているかを判定するメソッド
	public bool IsOpenSPField()
	{
		foreach (BattleAreaInfo areaInfo in area_list)
		{
			if (areaInfo.is_event)
			{
				// Only event areas are checked, and the method stops at the first open quest
				// found.
				foreach (QuestInfo questInfo in areaInfo.quest_list)
				{
					if (questInfo.IsOpen())
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Counts areas whose world_id equals the argument, which need not be this world's own
	/// world_id.
	/// </summary>
	public int GetAreaNum(int world_id)
	{
		int num = 0;
		foreach(var area in area_list)
		{
			if (area.world_id == world_id)
			{
				num += 1;
			}
		}
		return num;
	}
}
