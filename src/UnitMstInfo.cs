/*
 * Unit master stats shared by player and enemy records: names, resource name, scale, gauge height,
 * motion id, HP, attack, collision shapes, attack range and timing, move speed, auto heal, job,
 * tribe, weapon, bullet, skills, effect and attack sound. Clone copies another instance into this
 * one.
 */
using UnityEngine;

// ユニットマスタ情報．
public class UnitMstInfo {
	// データ．
	public string	name;
	public string	resource_name;
	public string	nickname;
	public string	comment;
	public float scale = float.MinValue;
	public float gauge_y = float.MinValue;
	public int motion_mst_id = int.MinValue;
	public int hp = int.MinValue;
	public int attack = int.MinValue;
	public UnitCollisionMst[]	collision_list;
	public int  attack_range_type = int.MinValue;
	public float attack_range0 = float.MinValue;
	public float attack_range1 = float.MinValue;
	public float attack_range_offset = float.MinValue;
	public float attack_time = float.MinValue;
	public float move_speed = float.MinValue;
	public float auto_heal = float.MinValue;
	public int job = int.MinValue;
	public int tribe = int.MinValue;
	public int weapon = int.MinValue;
	public int bullet_mst_id = int.MinValue;
	public float bullet_y = float.MinValue;
	public int[] psvskill_list;
	public int activeskill_set_id = int.MinValue;
	public int effect = int.MinValue;
	public string se_attack;
	
	public void Clone( UnitMstInfo pCopy ) {
		name = pCopy.name;
		resource_name = pCopy.resource_name;
		scale = pCopy.scale;
		gauge_y = pCopy.gauge_y;
		motion_mst_id = pCopy.motion_mst_id;
		nickname = pCopy.nickname;
		comment = pCopy.comment;
		hp = pCopy.hp;
		attack = pCopy.attack;
		// pCopy.collision_list must be non-null, as its Length is read; each entry becomes a new
		// UnitCollisionMst, so copies never share collision objects.
		collision_list = new UnitCollisionMst[ pCopy.collision_list.Length ];
		for( int i = 0; i < collision_list.Length; ++i ) {
			collision_list[i] = new UnitCollisionMst();
			collision_list[i].Clone( pCopy.collision_list[i] );
		}
		attack_range_type = pCopy.attack_range_type;
		attack_range0 = pCopy.attack_range0;
		attack_range1 = pCopy.attack_range1;
		attack_range_offset = pCopy.attack_range_offset;
		attack_time = pCopy.attack_time;
		move_speed = pCopy.move_speed;
		auto_heal = pCopy.auto_heal;
		job = pCopy.job;
		tribe = pCopy.tribe;
		weapon = pCopy.weapon;
		effect = pCopy.effect;
		bullet_mst_id = pCopy.bullet_mst_id;	
		bullet_y = pCopy.bullet_y;	
		// Assigned directly, so both instances share the same array.
		psvskill_list = pCopy.psvskill_list;
		activeskill_set_id = pCopy.activeskill_set_id;
		se_attack = pCopy.se_attack;
	}
}
