/// <summary>
/// 近い方の画面端の外まで歩き, 出たら画面外で待機.
/// </summary>
public class HomeWalkAway : HomeStateBase
{
	// 画面外と判定される所まで出るための余り
	private const float kOutMargin = 0.5f;

	public HomeWalkAway( StateMachine stateMachine ) : base( stateMachine ) { }

	public override void Enter( HomeCharacterController owner )
	{
		// ロビー配置 (ID 6～9) は画面内範囲が [2][3]
		int idx = (owner.m_CreateID >= 6 && owner.m_CreateID <= 9) ? 2 : 0;
		float left = HomeCharacterDefine.DisplayOutPositionX[idx];
		float right = HomeCharacterDefine.DisplayOutPositionX[idx + 1];
		float x = owner.getCharacterPosition().x;
		// The nearer edge wins, and ties go right: with bounds -6 and 6 and x = 1, the left
		// distance is 7 and the right is 5, so the target is 6.5.
		float target = (x - left < right - x) ? left - kOutMargin : right + kOutMargin;

		owner.Seek( target, kWalkSpeed );
		owner.PlayMotion( eUnitMotion.Move, true );
	}

	public override void Execute( HomeCharacterController owner )
	{
		// When the seek ends, the character rests off screen in HomeWaitRoop.
		if( !owner.IsMove() ) {
			m_StateMachine.ChangeState( new HomeWaitRoop( m_StateMachine ) );
		}
	}
}
