/*
 * Arch movement. A base point slides along the straight start-to-target line at bullet_speed, and
 * a vertical offset of arch_y scaled by a parabola in the fraction travelled is added on top. The
 * bullet faces its actual per-frame displacement.
 */
using UnityEngine;

//bullet_type 2
public class BulletArch : Bullet {

	private Vector3 m_save_pos, m_move_vec, m_arch_y_vec;
	private float m_length;

	public override void Initialize(BulletInfo info, UnitController parent, AttackDesc desc, UnitController unit, 
		Vector3 pos, bool multi, ActiveSkillInfo skill, int combo) {
		base.Initialize( info, parent, desc, unit, pos, multi, skill, combo);
		m_save_pos = startPos;
		m_move_vec = targetPos - startPos;
		m_move_vec.z = 0f;
		m_move_vec = m_move_vec.normalized;

		m_arch_y_vec = new Vector3( 0f , 1f, 0f);

		Vector3 fVec;
		//Zを除いた座標軸で長さを求める。
		fVec = targetPos-startPos;
		fVec.z = 0f;
		m_length = fVec.magnitude;

		// A minimum length of 2 keeps the travelled fraction finite when start and target
		// coincide.
		if( m_length < 2f ){
			m_length = 2f;
		}

		// If start and target coincide, there is no direction to fly in, so a random x of -1 or 1
		// is used.
		if( Mathf.Abs( m_move_vec.x ) <= 0.00001f && Mathf.Abs( m_move_vec.y ) <= 0.00001f  ){
			//攻撃対象とまったく重なり合っていると位置がnanで移動できないと怒られるので、
			//もうどうしようもない。でもunitがまったく重なり合うことはない。たまに起こる。
			float addx = Random.Range(0,2)<= 0 ? -1f : 1f;
			m_move_vec.x = addx;
		}

		m_move_vec = m_move_vec.normalized;

	}

	public override void UpdatePosition() {
		float flyspeed = mstInfo.bullet_speed;
		Vector3 movedPos = myTransform.position;

		Vector3 offset = Vector3.one;
		// The offset factor is 0 at fractions 0 and 1, 1 at 0.5 and 0.75 at 0.25. Past the target,
		// the factor turns negative and the bullet dips below the line.
		float wariai = ((m_save_pos-startPos).magnitude/m_length);

		//移動量を計算します。
		float downpower = (1f - (((wariai - 0.5f)*2f)*((wariai - 0.5f)*2f)));
		offset = downpower * mstInfo.arch_y * m_arch_y_vec;

		m_save_pos += m_move_vec * flyspeed * BattleManager.Get().GetDeltaTime();
		myTransform.position = m_save_pos+offset;


		// The facing comes from the movement actually made this frame, including the arch.
		Vector3 vec = myTransform.position - movedPos;
		vec = vec.normalized;

		UpdateRotation(vec);

	}

}
