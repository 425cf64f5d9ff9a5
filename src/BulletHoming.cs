/*
 * Homing bullet. Each update, it re-reads the target through InitVec, takes the angle from the
 * start point to the target, turns the stored heading one fixed step toward that angle by the
 * shorter side, and then advances along the heading at bullet_speed.
 */
using UnityEngine;

//bullet_type 1
public class BulletHoming : Bullet {

	const float m_rot_per_frame = 0.017453292f;//約1度

	private Vector3 m_save_pos;

	// 初期化は暗黙で行ってくれないので、暗黙的に初期化してやる
	private Angle m_rot = new Angle();

	private Angle m_save_rot = new Angle();

	public override void Initialize(BulletInfo info, UnitController parent, AttackDesc desc, UnitController unit, 
		Vector3 pos, bool multi, ActiveSkillInfo skill, int combo) {
		base.Initialize( info, parent, desc, unit, pos, multi, skill, combo);
		m_save_pos = startPos;

		// The initial heading is 0 (right) or PI (left), from the target's horizontal side only.
		bool isRightDir = ( targetPos - startPos).x > 0 ? true : false;

		m_rot.Value = 0;
		if( isRightDir == false ){
			m_rot.Value = Mathf.PI;
		}

		m_save_rot.Value = m_rot.Value;
	}

	public override void UpdatePosition() {
		InitVec();

		//ターゲットの現在の場所を取得
		//ホーミングの角度を更新
		Vector3 dir = targetPos - startPos;

		dir = dir.normalized;

		// The angle is measured from startPos, not from the bullet's current position.
		Angle targetRot = new Angle();
		targetRot.Value = Mathf.Atan2(dir.y, dir.x);

		// The step is the same every update, whatever the delta time. For example, heading 0 and
		// target PI/2 differ by less than PI, so the heading grows by 0.01745. Equal angles leave
		// the heading unchanged.
		if( targetRot.Value > m_save_rot.Value ){
			if( targetRot.Value - m_save_rot.Value < 2*Mathf.PI * 0.5f ){ 	// 180度未満
				m_save_rot = m_save_rot + m_rot_per_frame;					// 反時計回りに回す
			}else{
				m_save_rot = m_save_rot - m_rot_per_frame;					// 時計回りに回す
			}
		}else if( targetRot.Value < m_save_rot.Value ){
			if( m_save_rot.Value - targetRot.Value < 2*Mathf.PI * 0.5f ){
				m_save_rot = m_save_rot - m_rot_per_frame;				// 時計回りに回す
			}else{
				m_save_rot = m_save_rot + m_rot_per_frame;				// 反時計回りに回す
			}
			
		}

		//角度から移動量を求め、座標に加算

		//移動量を計算します。
		float flyspeed = mstInfo.bullet_speed * BattleManager.Get().GetDeltaTime();
		// The heading's cosine and sine give the step direction, scaled by speed times delta time.
		m_save_pos += new Vector3( Mathf.Cos( m_save_rot.Value), Mathf.Sin( m_save_rot.Value)) * flyspeed;
		myTransform.position = m_save_pos;
	}
}
