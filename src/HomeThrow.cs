/*
 * Plays an arrival in three steps. Enter puts the character at its slot's x and starts the throw
 * at kThrowScale. Execute then waits for the landing, plays the attack motion, then the ready
 * motion, and finally switches to HomeWait.
 */
using UnityEngine;

/// <summary>
/// 定位置へ投げ込まれて登場: 大きく現れて縮みながら着地し, 攻撃・構えのモーションを見せてから待機.
/// </summary>
public class HomeThrow : HomeStateBase
{
	// 投げ込み開始時の大きさ (着地で元の大きさへ戻る)
	private const float kThrowScale = 3.0f;

	/// <summary>
	/// 0 means waiting for the landing, 1 means attack playing, and 2 or more means ready playing.
	/// </summary>
	private int m_iStep = 0;

	public HomeThrow( StateMachine stateMachine ) : base( stateMachine ) { }

	public override void Enter( HomeCharacterController owner )
	{
		m_iStep = 0;
		owner.stopMove();
		owner.setDirection( eHomeCharacterDirection.Front );
		Vector3 pos = owner.getCharacterPosition();
		pos.x = HomeCharacterDefine.GetCharaSetPositionX( owner.m_PositionType );
		owner.Throw( pos, kThrowScale );
		owner.PlayMotion( eUnitMotion.WaitNormal, true );
	}

	public override void Execute( HomeCharacterController owner )
	{
		// Each step only advances when the previous motion or throw has finished, so a step can
		// span many frames.
		switch( m_iStep ) {
		case 0:
			if( !owner.IsThrow() ) {
				owner.PlayMotion( eUnitMotion.AttackNormal );
				m_iStep++;
			}
			break;
		case 1:
			if( !owner.IsPlayMotion( eUnitMotion.AttackNormal ) ) {
				owner.PlayMotion( eUnitMotion.Ready );
				m_iStep++;
			}
			break;
		default:
			if( !owner.IsPlayMotion( eUnitMotion.Ready ) ) {
				m_StateMachine.ChangeState( new HomeWait( m_StateMachine ) );
			}
			break;
		}
	}
}
