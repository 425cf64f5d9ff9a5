/*
 * Collision shape master: offset from a bone, radius, HP, near and far defense defaulting to 1.0,
 * and effect bone, motion and node names. Clone copies another instance field by field into this
 * one.
 */
using UnityEngine;

// コリジョンマスタ情報．
public class UnitCollisionMst {
	// データ．
	public float posx = float.MinValue;			// boneからのオフセット位置X
	public float posy = float.MinValue;			// boneからのオフセット位置Y
	public float rad = float.MinValue;			// 半径
	public int hp;								// HP
	public float def_near = 1.0f;					// 物理攻撃防御力．
	public float def_far = 1.0f;					// 魔法攻撃防御力．
	public string node;							// エフェクトカウンターボーン
	public string motion;						// エフェクトモーション
	public string eff_node;						// エフェクトノード


	public UnitCollisionMst() {
	}
	
	// コピー

	public void Clone( UnitCollisionMst pCopy ) {
		posx = pCopy.posx;
		posy = pCopy.posy;
		rad = pCopy.rad;
		hp = pCopy.hp;
		def_near = pCopy.def_near;
		def_far = pCopy.def_far;
		node = pCopy.node;
		motion = pCopy.motion;
		eff_node = pCopy.eff_node;
	}

}
