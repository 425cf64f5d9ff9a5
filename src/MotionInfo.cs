/*
 * Motion master: a motion id, a bone name and one animation name per unit state (wait, pinch wait,
 * move, hold, rise, ready, attack, damage, stun, death, win, lose); Clone copies another instance
 * into this one.
 */
using UnityEngine;

// モーション情報．
public class MotionInfo {
	// データ
	public int motion_mst_id = int.MinValue;
	public string	bone_name;
	public string	wait_normal;
	public string	wait_pinch;
	public string	move;
	public string	hold;
	public string	rise;
	public string   ready;
	public string	atk_normal;
	public string	damage;
	public string	stun;
	public string	dead;
	public string   win;
	public string   lose;

	/// <summary>
	/// Fills this existing object field by field; pCopy must be non-null.
	/// </summary>
	public void Clone( MotionInfo pCopy ) {
		motion_mst_id = pCopy.motion_mst_id;
		bone_name = pCopy.bone_name;
		wait_normal = pCopy.wait_normal;
		wait_pinch = pCopy.wait_pinch;
		move = pCopy.move;
		hold = pCopy.hold;
		rise = pCopy.rise;
		ready = pCopy.ready;
		atk_normal = pCopy.atk_normal;
		damage = pCopy.damage;
		stun = pCopy.stun;
		dead = pCopy.dead;
		win = pCopy.win;
		lose = pCopy.lose;
	}
}
