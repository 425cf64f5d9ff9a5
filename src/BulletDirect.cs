/*
 * Straight bullet. The direction is fixed at initialization from start to target, and each frame
 * the bullet moves along it at bullet_speed times battle delta time, without re-aiming.
 */
using System;
using UnityEngine;

//bullet_type 0
public class BulletDirect : Bullet {

	private Vector3 m_move_vec;

	public override void Initialize(BulletInfo info, UnitController parent, AttackDesc desc, UnitController unit, 
		Vector3 pos, bool multi, ActiveSkillInfo skill, int combo) {
		base.Initialize( info, parent, desc, unit, pos, multi, skill, combo);
		m_move_vec = targetPos - startPos;
		m_move_vec.z = 0f;
		// If start and target coincide, normalizing gives no direction, so the bullet flies left
		// or right at random.
		if( Mathf.Abs( m_move_vec.x ) <= 0.00001f && Mathf.Abs( m_move_vec.y ) <= 0.00001f  ){
			//攻撃対象とまったく重なり合っていると位置がnanで移動できないと怒られるので、
			//もうどうしようもない。でもunitがまったく重なり合うことはない。たまに起こる。
			float addx = UnityEngine.Random.Range(0,2)<= 0 ? -1f : 1f;
			m_move_vec.x = addx;
		}
		m_move_vec = m_move_vec.normalized;
	}

	public override void UpdatePosition() {
		float flyspeed = mstInfo.bullet_speed;
		myTransform.position += m_move_vec * flyspeed * BattleManager.Get().GetDeltaTime();

		UpdateRotation(m_move_vec);
	}

}
