/*
 * Bending line bullet. Phase 0 follows MathUtil.Bezier2 through the start, a side point 1.3 toward
 * the target's side and line_y up, and an anchor line_y above the start. Phase 1 then flies
 * horizontally at bullet_speed toward that side.
 */
using UnityEngine;



public class BulletLine : Bullet
{
	
	private const float m_line_start_offset_y = 1.3f;

	int mSeqNo = 0;

	private Vector3 m_move_vec;
	private Vector3 m_point1_pos;
	private Vector3 m_anchor_pos;

	private bool m_move_right = true;

	public override void Initialize(BulletInfo info, UnitController parent, AttackDesc desc, UnitController unit, 
		Vector3 pos, bool multi, ActiveSkillInfo skill, int combo) {
		base.Initialize( info, parent, desc, unit, pos, multi, skill, combo);


		float xoffset = 0;
		float yoffset = info.line_y;

		// Only the horizontal side matters, and a target straight above counts as right.
		if ((targetPos - startPos).x >= 0) {
			m_move_right = true;
			m_move_vec = new Vector3 (1f, 0f, 0f);
			xoffset = m_line_start_offset_y;
		} else {
			m_move_right = false;
			m_move_vec = new Vector3 (-1f, 0f, 0f);
			xoffset = -m_line_start_offset_y;
		}

		m_anchor_pos = new Vector3 (startPos.x, startPos.y + yoffset, startPos.z);
		m_point1_pos = new Vector3 (startPos.x + xoffset, startPos.y + yoffset, startPos.z);
		m_point1_pos.z = startPos.z;


	}

	public override void UpdatePosition() {

		// The bend lasts 1.3 / bullet_speed. For example, speed 2.6 gives 0.5 seconds, so moveCnt
		// 0.25 gives a rate of 0.5.
		float flytimeRate = moveCnt / (m_line_start_offset_y / mstInfo.bullet_speed);


		switch (mSeqNo) {
		case 0:	//曲がるベジェ

			BeziePosInfo beInfo = MathUtil.Bezier2 (startPos, m_point1_pos, m_anchor_pos, flytimeRate);

			myTransform.position = beInfo.m_pos;

			// Resetting moveCnt also restarts the base class's fly_time countdown for the straight
			// phase.
			if (flytimeRate >= 1f) {
			
				mSeqNo = 1;
				moveCnt = 0f;
			}

			UpdateRotation (beInfo.m_vec);

			break;

		case 1: //直線

			float flyspeed = mstInfo.bullet_speed;

			// Left-moving bullets negate the speed.
			if (!m_move_right) {
			
				flyspeed *= -1f;
			}

			Vector3 pos = new Vector3 (myTransform.position.x + flyspeed * BattleManager.Get ().GetDeltaTime (),
				                         myTransform.position.y, myTransform.position.z);

			myTransform.position = pos;

			UpdateRotation (m_move_vec);

			break;

	
		default:
			break;
		}


	}
}
