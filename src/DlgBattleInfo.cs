/*
 * Holds the battle start response. daBattleInfo lists the human and CPU participants with their
 * decks. On AutoUpdate it registers itself as DataManager.battle and copies stamina, ticket, gacha
 * point and area progress into DataManager.user before the quest is cleared.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

// バトル開始情報
public class BattleUserInfo
{
	/// <summary>
	/// Numeric fields start at their type's MinValue instead of zero, so an unset value can be told
	/// apart from a real zero.
	/// </summary>
	public int uid = System.Int32.MinValue;
	// ユーザー名
	public string name;
	// ユーザが装備しているアイテムエフェクト情報
	public ItemEffectInfo[] used_item_effect_info = null;
	public int room_user_data_id = System.Int32.MinValue;
	public int room_user_data_no = System.Int32.MinValue;
	public UnitDataInfo[] deck_info = null; 
}

public class daBattleInfo : WebAPIResponseBase
{
	// 制限情報
	public string hint; //PHPのみ 複数基礎能力制限、単一基礎能力制限、組み合わせ制限、人数

	// 設定情報
	public int goal_hp = System.Int32.MinValue; //PHPのみ
	public int initial_mana = System.Int32.MinValue;
	public int stamina = System.Int32.MinValue;
	public long stamina_updated = System.Int64.MinValue; //PHPのみ
	public int ex_ticket = System.Int32.MinValue;
	public long ex_ticket_updated = System.Int64.MinValue;
	public int gacha_point = System.Int32.MinValue; //PHPのみ

	public BattleUserInfo[] battle_user_info;
	public BattleUserInfo[] battle_cpu_info;
	
	public AreaClearInfo area_info = null;

	public override void AutoUpdate()
	{
		DataManager.battle = this;

		OverrideUserData();
	}
	// クリアしていない状態でバトルにいくのでスタミナやエリアはここで上書きしておく
	private void OverrideUserData()
	{
		//初回マルチクエストならLtv計測.
		QuestInfo questInfo = DataManager.field.GetQuestInfoByWorld(DataManager.room.quest_mst_id);
		// The first-multi-play measurement runs only for a multi quest that DataManager.user
		// reports as not yet played.
		if(questInfo != null && questInfo.is_multi)
		{
			if(DataManager.user.IsPlayedMultiQuest() == false)
			{
				AdLtv.FirstMultiPlayLtv();
			}
		}
		if(DataManager.user != null)
		{
			DataManager.user.stamina = this.stamina;
			DataManager.user.stamina_updated = this.stamina_updated;
			
			DataManager.user.ex_ticket = this.ex_ticket;
			DataManager.user.ex_ticket_updated = this.ex_ticket_updated;
			DataManager.user.gacha_point = this.gacha_point;

			// ユーザの滞在エリア情報を更新			
			if(DataManager.user.area_info == null)
			{		
				// With no area list yet, a one-element array holding this area's info is created.
				DataManager.user.area_info = new AreaClearInfo[1];
				DataManager.user.area_info[0] = this.area_info;
			}
			else if(DataManager.user.GetAreaClearInfo(this.area_info.area_mst_id) == null)
			{
				// If this area is not in the list yet, it is appended by copying the array into a
				// List and back into a new array.
				List<AreaClearInfo> list = new List<AreaClearInfo>();
				list.AddRange(DataManager.user.area_info);
				list.Add(this.area_info);
				DataManager.user.area_info = list.ToArray();
			}
			else
			for(int i = 0; i < DataManager.user.area_info.Length; i++)
			{
				
				// Otherwise, the entry whose id equals the room's area_mst_id is replaced by the
				// response's area info.
				if(DataManager.user.area_info[i].area_mst_id == DataManager.room.area_mst_id)
				{
					DataManager.user.area_info[i] = this.area_info;
				}
			}
		}
	}

	/// <summary>
	/// Searches the human decks before the CPU decks, skips null units, and returns the first unit
	/// with a matching id, or null if there is none.
	/// </summary>
	public UnitDataInfo GetUnitDataInfo(long unit_player_data_id)
	{
		foreach(BattleUserInfo battle_user_info in this.battle_user_info)
		{
			foreach(UnitDataInfo unit_info in battle_user_info.deck_info)
			{
				if(unit_info != null && unit_info.unit_player_data_id == unit_player_data_id)
				{
					return unit_info;
				}
			}
		}
		
		foreach(BattleUserInfo battle_cpu_info in this.battle_cpu_info)
		{
			foreach(UnitDataInfo unit_info in battle_cpu_info.deck_info)
			{
				if(unit_info != null && unit_info.unit_player_data_id == unit_player_data_id)
				{
					return unit_info;
				}
			}
		}
		
		return null;
	}

	/// <summary>
	/// Looks only at human participants and returns the first one with a matching
	/// room_user_data_no, or null.
	/// </summary>
	public BattleUserInfo GetBattleUserInfo(int room_user_data_no)
	{
		foreach(BattleUserInfo battleUserInfo in battle_user_info)
		{
			if(battleUserInfo.room_user_data_no == room_user_data_no)
			{
				return battleUserInfo;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Answers false only for battle_cpu_info and deck_info, whatever the label; every other field
	/// answers true.
	/// </summary>
	public override bool IsCheckField(string labelName, string fieldName)
	{
		if (fieldName == "battle_cpu_info") {
			return false;
		}

		if (fieldName.Equals("deck_info")) 
		{
			// unit_info
			return false;
		}
		return true;
	}
}
