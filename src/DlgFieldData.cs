/*
 * Defines field master data: fixed tutorial, area and quest ids in FieldDefine, repeat-type codes
 * for quest schedules, and area and quest records with their rules, rewards and BGM names.
 * QuestRuleInfo turns its five job-limit slots into checks and a list. QuestInfo forwards its
 * limit checks to its rule and decides whether it is open from end_time, and the reward and quest
 * classes sort by id through IComparable.
 */
using UnityEngine;
using System.Collections.Generic;

public class FieldDefine
{
	// Tutorial
	public static int TutorialWorldID = 100;

	public static int TutorialAreaMstID = 10;

	public static int TutorialQuestMstID_01 = 1001;
	public static int TutorialQuestMstID_02 = 1002;
	public static int TutorialQuestMstID_03 = 1003;

	public static int FirstAreaMstId = 100;
	public static int FirstQuestMstId = 100011;

	public static int SPWorldId = 10;
	public static int FirstWorldId = 101;

	public static int ShamBattleAreaPosId = 8;
	public static int ShamBattleAreaMstId = 205;
	public static int ShamBattleQuestMstId = 205010;
	public static int ChallengeAreaAreaMstId = 201;
}

public class eQuestScheduleRepeatType
{
	public const int None = 0;			// 繰り返しなし
	public const int DayOfWeek = 1;		// 指定曜日
	public const int DayOfNDays = 2;	// 指定日数
	public const int TimeOfNDays = 3;	// 指定時間からNDays間
	public const int Daily = 4;			// 毎日
	public const int Weekly = 5;		// 毎週
}

public class QuestDetailInfo
{
	// クエスト名
	public string quest_name = null;
	
	public int battle_map_mst_id = System.Int32.MinValue;
}

public class QuestRuleInfo
{
	// 制限が掛かっている属性
	public int limit_job_type_1 = System.Int32.MinValue;
	public int limit_job_type_2 = System.Int32.MinValue;
	public int limit_job_type_3 = System.Int32.MinValue;
	public int limit_job_type_4 = System.Int32.MinValue;
	public int limit_job_type_5 = System.Int32.MinValue;
	
	// 属性制限が掛かっているかどうか
	public bool IsQuestLimit()
	{
		// A slot counts as limited only when it is above zero, so the Int32.MinValue default and 0
		// both mean no limit.
		if(limit_job_type_1 > 0 || 
			limit_job_type_2 > 0 || 
			limit_job_type_3 > 0 || 
			limit_job_type_4 > 0 || 
			limit_job_type_5 > 0)
		{
			return true;
		}
			
		return false;
	}
	
	// 全ての属性の制限がかかっているか
	public bool IsAllJobLimit()
	{
		// True only when all five slots are above zero.
		if(limit_job_type_1 > 0 && 
			limit_job_type_2 > 0 && 
		   	limit_job_type_3 > 0 && 
		   	limit_job_type_4 > 0 && 
		   	limit_job_type_5 > 0)
		{
			return true;
		}
			
		return false;
	}
	
	// 制限中の属性リストを作る
	public List<eUnitJob> CreateJobLimitList()
	{
		// Adds limited slots in order 1 to 5, cast to eUnitJob, and keeps repeated values; returns
		// an empty list when no slot is above zero.
		List<eUnitJob> result = new List<eUnitJob>();
		
		if(limit_job_type_1 > 0)
		{
			result.Add((eUnitJob)limit_job_type_1);
		}
		
		if(limit_job_type_2 > 0)
		{
			result.Add((eUnitJob)limit_job_type_2);
		}
		
		if(limit_job_type_3 > 0)
		{
			result.Add((eUnitJob)limit_job_type_3);
		}
		
		if(limit_job_type_4 > 0)
		{
			result.Add((eUnitJob)limit_job_type_4);
		}
		
		if(limit_job_type_5 > 0)
		{
			result.Add((eUnitJob)limit_job_type_5);
		}
		
		return result;
	}
}

public class QuestMockBattleInfo
{
	public int open_condition_quest_mst_id = System.Int32.MinValue;
	public int cpu_set_interval_time= System.Int32.MinValue;
}

public class QuestRewardInfo : System.IComparable
{
	public int quest_reward_mst_id = System.Int32.MinValue;
	
	public ItemInfo item;

	public int box_type = System.Int32.MinValue;

	/// <summary>
	/// Sorts ascending by id. Example: ids 5 and 8 give 5 - 8 = -3, so 5 comes first. obj is cast
	/// directly, so passing another type throws InvalidCastException.
	/// </summary>
	public int CompareTo(object obj)
	{
		// quest_reward_mst_idで比較する
		return quest_reward_mst_id - ((QuestRewardInfo)obj).quest_reward_mst_id;
	}
}

public class QuestBonusRewardInfo : System.IComparable
{
	public int quest_bonus_reward_mst_id = System.Int32.MinValue;

	public ItemInfo item;

	public int plus_type = System.Int32.MinValue;

	/// <summary>
	/// Same ascending id order as QuestRewardInfo, using quest_bonus_reward_mst_id.
	/// </summary>
	public int CompareTo(object obj)
	{
		// quest_bonus_reward_mst_idで比較する
		return quest_bonus_reward_mst_id - ((QuestBonusRewardInfo)obj).quest_bonus_reward_mst_id;
	}
}

public class FieldAreaInfo
{
	public int area_mst_id = System.Int32.MinValue;
	public int world_id = System.Int32.MinValue;
	public string area_name;
	public int area_pos_id = System.Int32.MinValue; //エリア選択表示位置
	public int quest_open_type = System.Int32.MinValue; //PHPのみ 0ならquest_open_condition参照, 未配信allは最初から出現, completeは完了時、next_area

	public bool is_event;
	public int next_area_mst_id = System.Int32.MinValue;

	public int start_drama_id = System.Int32.MinValue; //PHPのみ 入場デモ
	public int drama_id = System.Int32.MinValue; //PHPのみ 終了デモ

	public bool is_lock;
	public int open_item_id = System.Int32.MinValue; //解放条件アイテムID : open_item_idに設定されたアイテムを入手していることを条件に解放.
	public int open_item_use_num = System.Int32.MinValue;
	public bool is_old_event;
	public string banner_path;
	
	public int priority = System.Int32.MinValue;
}

// 構造や名前などはデータベースの仕様書参照
public class QuestInfo : System.IComparable
{
	public int quest_mst_id = System.Int32.MinValue;
	
	public int area_mst_id = System.Int32.MinValue;
	
	public QuestDetailInfo detail = null;
	
	public int stamina = System.Int32.MinValue;

	public int difficulty = System.Int32.MinValue;
	public int initial_mana = System.Int32.MinValue;
	public QuestRuleInfo quest_rule = null;

	public QuestMockBattleInfo quest_mock_battle_info = null;

	public bool is_multi = false;
	
	public int next_quest_mst_id = System.Int32.MinValue;
	
	public int schedule_no = System.Int32.MinValue;
	public long end_time = System.Int64.MinValue;
	
	// 報酬テーブル
	public QuestRewardInfo[] reward_list;
	public QuestRewardInfo reward_comp = null;

	// ボーナス報酬テーブル
	public QuestBonusRewardInfo[] bonus_reward_list;

	public string battle_bgm;
	public string lastwave_bgm;
	public string bossbattle_bgm;

	// クェストID順で比較出来る関数
	public int CompareTo(object obj)
	{
		// クエストIDで比較する
		return quest_mst_id - ((QuestInfo)obj).quest_mst_id;
	}

	// エリアID順で比較できる関数
	// エリアIDが大きければ大きい
	public static int CompareByAreaMstId(QuestInfo a, QuestInfo b)
	{
		// Fits Comparison<QuestInfo>, so it can be passed to List.Sort. Equal area ids return 0,
		// and List.Sort does not keep their earlier order.
		return a.area_mst_id - b.area_mst_id;
	}

	// OPEN状態
	public bool IsOpen()
	{
		// An end_time of -1 means no end. Otherwise the quest stays open up to and including
		// end_time. An end_time left at its Int64.MinValue default is not -1, so such a quest
		// reads as closed.
		long nowTimeUninxTime = TimeUtil.GetUnixtime(TimeUtil.Now);
		
		if(end_time != -1 && nowTimeUninxTime > end_time)
		{
			return false;
		}
		return true;
	}

	public bool IsQuestLimit()
	{
		
		// A missing rule is logged and treated as no limit.
		if(quest_rule == null){
			Debug.Log("daField:quset_rule is null");
			return false;

		}
		return quest_rule.IsQuestLimit();

	}

	public bool IsAllJobLimit()
	{
		// A missing rule means no limit, without a log line.
		if(quest_rule == null){
			return false;

		}
		return quest_rule.IsAllJobLimit();
	}

}
