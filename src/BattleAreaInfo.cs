/*
 * Represents one area together with the quests attached to it. daField builds it from a
 * FieldAreaInfo and the quests that passed its schedule filter. The helpers scan quest_list to
 * pick quests by difficulty and to answer whether the area has a multiplayer, challenge, sham
 * battle or open quest. Each yes/no check returns true on the first matching quest and false when
 * none matches.
 */
using System.Collections.Generic;
using System.Linq;

public class BattleAreaInfo
{
	// エリアの名前		
	public string area_name;
	// エリアID.
	public int area_mst_id = int.MinValue;

	public int area_pos_id = int.MinValue;
	// ワールドID.
	public int world_id = int.MinValue;
	// SPか.
	public bool is_event = false;
	/// クエストリスト
	public QuestInfo[] quest_list;

	public int open_item_id = int.MinValue;

	public int open_item_use_num = int.MinValue;

	public bool is_lock = false;

	public string banner_path;

	public int priority = int.MinValue;

	public int quest_open_type = int.MinValue;

	public int next_area_mst_id = int.MinValue;

	public int drama_id = int.MinValue;

	public int start_drama_id = int.MinValue;

	public BattleAreaInfo() { }

	public BattleAreaInfo(FieldAreaInfo fieldAreaInfo, List<QuestInfo> questList)
	{
		this.world_id = fieldAreaInfo.world_id;
		this.area_mst_id = fieldAreaInfo.area_mst_id;
		this.area_pos_id = fieldAreaInfo.area_pos_id;
		this.area_name = fieldAreaInfo.area_name;
		this.is_event = fieldAreaInfo.is_event;
		this.quest_open_type = fieldAreaInfo.quest_open_type;
		this.next_area_mst_id = fieldAreaInfo.next_area_mst_id;
		this.drama_id = fieldAreaInfo.drama_id;
		this.start_drama_id = fieldAreaInfo.start_drama_id;
		this.quest_list = questList.ToArray();
		this.is_lock = fieldAreaInfo.is_lock;
		this.banner_path = fieldAreaInfo.banner_path;
		this.open_item_id = fieldAreaInfo.open_item_id;
		this.open_item_use_num = fieldAreaInfo.open_item_use_num;
		this.priority = fieldAreaInfo.priority;
	}

	/// <summary>
	/// The sign of a.world_id minus b.world_id orders areas by ascending world id when used as a
	/// List.Sort comparison.
	/// </summary>
	public static int CompareByWorldId(BattleAreaInfo a, BattleAreaInfo b)
	{
		return a.world_id - b.world_id;
	}

	/// 難易度から最初のクエスト情報を取得.
	public QuestInfo GetFirstQuestInfo( eQuestDifficultMode mode )
	{
		// Quest ids are expected to be area id times 1000 plus 11, 12 or 13; for example, area 25
		// on Hard looks for 25012. Any other mode leaves the id at 0.
		int expectQuestMstId = 0;
		// When nothing matches, this new empty QuestInfo is returned instead of null. The loop has
		// no break, so if several quests match, the last one wins.
		QuestInfo questInfo = new QuestInfo();

		switch (mode)
		{
			case eQuestDifficultMode.Normal:
				expectQuestMstId = (this.area_mst_id * 1000) + 11;
				break;

			case eQuestDifficultMode.Hard:
				expectQuestMstId = (this.area_mst_id * 1000) + 12;
				break;

			case eQuestDifficultMode.Hell:
				expectQuestMstId = (this.area_mst_id * 1000) + 13;
				break;
		}

		foreach (QuestInfo dat in this.quest_list)
		{
			if (expectQuestMstId == dat.quest_mst_id)
			{
				questInfo = dat;
			}
		}

		return questInfo;
	}

	public List<QuestInfo> GetQuestInfoByMode(eQuestDifficultMode mode)
	{
		List<QuestInfo> questLists = new List<QuestInfo>();
		foreach (QuestInfo dat in this.quest_list)
		{
			// Difficulty comes from FieldComm.CheckDiffModeByQuestId on the quest id. The result
			// keeps quest_list order and is a new list on each call.
			eQuestDifficultMode difficulMode = FieldComm.CheckDiffModeByQuestId(dat.quest_mst_id);
			if (difficulMode == mode)
			{
				questLists.Add(dat);
			}
		}

		return questLists;
	}

	public bool IsMultiArea()
	{
		foreach(QuestInfo quest_info in quest_list)
		{
			if(quest_info.is_multi)
			{
				return true;
			}
		}
		return false;
	}

	//チャレンジエリアかどうか
	public bool IsChallengeArea()
	{
		foreach(QuestInfo quest_info in quest_list)
		{
			// Compares each quest's own area_mst_id with FieldDefine.ChallengeAreaAreaMstId, not
			// this area's id; IsShamBattleArea below follows the same pattern.
			if(quest_info.area_mst_id == FieldDefine.ChallengeAreaAreaMstId)
			{
				return true;
			}
		}
		return false;
	}

	//シャムバトルかどうか
	public bool IsShamBattleArea()
	{
		foreach(QuestInfo quest_info in quest_list)
		{
			if(quest_info.area_mst_id == FieldDefine.ShamBattleAreaMstId)
			{
				return true;
			}
		}
		return false;
	}
	//エリア内にオープン中のクエストがあるかどうか
	public bool IsOpenArea()
	{
		foreach(QuestInfo quest_info in quest_list)
		{
			if(quest_info.IsOpen())
			{
				return true;
			}
		}
		return false;
	}
}
