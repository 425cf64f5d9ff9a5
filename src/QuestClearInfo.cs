/*
 * Per-quest clear record whose counts hold only while effective_time is negative or still ahead of
 * TimeUtil.Now. Once that time has passed, every query reports not cleared, not played, and counts
 * of 0.
 */
using UnityEngine;

public class QuestClearInfo
{
	public int quest_mst_id = int.MinValue;	
	public int schedule_no = int.MinValue;
	public int play_count = int.MinValue;	
	public int clear_count = int.MinValue;
	public bool[] is_get_reward;
	/// <summary>
	/// -1 means no expiry; other values are Unix times read through TimeUtil.GetDateFromUnixtime.
	/// </summary>
	public long effective_time = -1;

	public bool IsClear() {
		bool is_clear = false;
		if( effective_time < 0 || TimeUtil.Now < TimeUtil.GetDateFromUnixtime( effective_time ) ) {
			if( clear_count > 0 ) {
				is_clear = true;
			}
		}
		return is_clear;
	}

	/// <summary>
	/// Counts true entries in is_get_reward and compares them with the reward_list length of the
	/// quest in area_mst that has this id; 3 of 3 taken gives true, and 0 taken never does, even
	/// when reward_list is empty.
	/// </summary>
	public bool IsComplate( BattleAreaInfo area_mst ) {
		bool is_clear = false;

		int drop_clear_count = 0;
		if( effective_time < 0 || TimeUtil.Now < TimeUtil.GetDateFromUnixtime( effective_time ) ) {
			foreach( bool v in is_get_reward ) {
				if( v ) {
					drop_clear_count += 1;
				}
			}
			QuestInfo quest_mst = null;
			foreach( QuestInfo v in area_mst.quest_list ) {
				if( v.quest_mst_id == quest_mst_id ) {
					quest_mst = v;
					break;
				}
			}
			if (quest_mst != null && quest_mst.reward_list == null)
			{
				// Only logs; a null reward_list still gives false below.
				Debug.LogWarning("QuestInfo reward_list is NULL");
			}
			if( quest_mst != null && quest_mst.reward_list != null && drop_clear_count != 0 && drop_clear_count >= quest_mst.reward_list.Length ) {
				is_clear = true;
			}
		}

		return is_clear;
	}

	// プレイしている最終の状態か確認（ランキングが復活するため）
	public bool IsPlay() {
		bool is_play = false;
		if( effective_time < 0 || TimeUtil.Now < TimeUtil.GetDateFromUnixtime( effective_time ) ) {
			if( play_count > 0 ) {
				is_play = true;
			}
		}
		return is_play;
	}

	public int GetClearCount() {
		int clear_cnt = 0;
		if( effective_time < 0 || TimeUtil.Now < TimeUtil.GetDateFromUnixtime( effective_time ) ) {
			clear_cnt = clear_count;
		}
		return clear_cnt;
	}

	public int GetPlayCount( eQuestType type ) {
		int play_cnt = 0;
		if( effective_time < 0 || TimeUtil.Now < TimeUtil.GetDateFromUnixtime( effective_time ) ) {
			play_cnt = play_count;
		}
		return play_cnt;
	}

}
