/*
 * Describes the enemy set of a battle. daEneset holds sections, each a list of EnemyInfo entries
 * with relative appear times, plus a per-enemy-type mana table and HP and attack rates. Each
 * lookup scans linearly and returns the first match or null.
 */
using UnityEngine;

public class EnemyInfo
{
	// エネミーのユニットID
	public int unit_enemy_mst_id = System.Int32.MinValue;
	public long bs_enemy_info_mst_id = System.Int32.MinValue; //Section内での一意のシリアル番号

	public float appear_time = System.Single.MinValue; //絶対時間ではなく相対時間
	public int pattern_mst_id = System.Int32.MinValue; //Mstエネミー情報
	public int drop_treasure = System.Int32.MinValue;

	public int boss_type; //Mst エネミー情報
	public bool is_generate; //再生成しないユニットは１回のみ生成する
	
	public bool IsBoss()
	{
		return boss_type != 0;
	}
	
	/// <summary>
	/// boss_type 0 or 1 counts as appearing at the gate, so a boss_type of 1 is both a boss and a
	/// gate appearance; 2 and above are bosses that are not.
	/// </summary>
	public bool IsGateAppear()
	{
		return boss_type == 0 || boss_type == 1;
	}
}

public class BattleSection
{
	public EnemyInfo[] enemy_list;
	
	/// <summary>
	/// Returns the first enemy in this section with the given serial, or null.
	/// </summary>
	public EnemyInfo GetEnemyInfo(long bs_enemy_info_mst_id)
	{
		foreach(EnemyInfo enemyInfo in enemy_list)
		{
			if(enemyInfo.bs_enemy_info_mst_id == bs_enemy_info_mst_id) return enemyInfo;
		}
		
		return null;
	}
}

public class EnemyTypeInfo
{
	public int unit_enemy_mst_id = System.Int32.MinValue;
	public int mana = System.Int32.MinValue;
}

public class daEneset : WebAPIResponseBase
{
	// セクションデータ
	public BattleSection[] section_list;
	public EnemyTypeInfo[] enemy_type_list;
	
	public float hp_rate = System.Single.MinValue;
	public float atk_rate = System.Single.MinValue;
	
	public EnemyTypeInfo GetEnemyTypeInfo(int unit_enemy_mst_id)
	{
		foreach(EnemyTypeInfo enemy_type_info in enemy_type_list)
		{
			
			if(enemy_type_info.unit_enemy_mst_id == unit_enemy_mst_id)
			{
				return enemy_type_info;
			}
		}
		return null;
	}
}
