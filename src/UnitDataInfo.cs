/*
 * An owned unit: stats, level, experience, price, protect flag and plus values. Bonus attack and
 * HP come from looking up the unit's master through DataManager.unit: EX units (is_ex 1) use
 * UnitExMulRate and round down, others use UnitPlusRate and round up. plused_attack and plused_hp
 * add that bonus to the base value.
 */
using UnityEngine;

public class UnitDataInfo {
	// データ．
	public long unit_player_data_id = long.MinValue;
	public int unit_player_mst_id = int.MinValue;
	public int attack = int.MinValue;
	public int hp = int.MinValue;
	public int happiness = int.MinValue;
	public int level = int.MinValue;
	public int skill_level = int.MinValue;
	public int exp = int.MinValue;	
	public int levelup_exp = int.MinValue;
	public int price = int.MinValue;
	public int plus_attack = int.MinValue;	
	public int plus_hp = int.MinValue;
	public int protect = int.MinValue;	
	public int memory_stone_by_exchange = int.MinValue;
	
	public int plused_attack {	// 装備加算によるパラメータ補正（％）
		get {
			return attack + plus_attack_value;
		}
	}
	public int plused_hp {	// 装備加算によるパラメータ補正（％）
		get {			
			return hp + plus_hp_value;
		}
	}
	
	public int plus_attack_value {
		get {
			// Needs the master for unit_player_mst_id to be loaded, since the lookup result is
			// used at once. With a rate of 0.01, attack 1000 and plus_attack 5 give 1000*0.05=50.
			if( DataManager.unit.GetPlayerUnit( unit_player_mst_id ).is_ex == 1 ) {
				return (int)Mathf.Floor( attack * ( UnitDefine.UnitExMulRate * plus_attack ) );
			}
			return (int)Mathf.Ceil( attack * ( UnitDefine.UnitPlusRate * plus_attack ) );
		}
	}
	
	public int plus_hp_value {
		get {
			if( DataManager.unit.GetPlayerUnit( unit_player_mst_id ).is_ex == 1  ) {
				return (int)Mathf.Floor( hp * ( UnitDefine.UnitExMulRate * plus_hp ) );
			}
			// Rounds up, so a fraction like 12.1 becomes 13 for non-EX units.
			return (int)Mathf.Ceil( hp * ( UnitDefine.UnitPlusRate * plus_hp ) );
		}
	}
	
	public int is_ex() {
		PlayerMstUnit playerMstUnit = DataManager.unit.GetPlayerUnit( unit_player_mst_id );
		return playerMstUnit.is_ex;
	}

	// 装備しているかどうかを取得
	public bool IsPlus() {
		return plus_attack > 0 || plus_hp > 0;
	}
}
