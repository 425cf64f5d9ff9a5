/// <summary>
/// タップされて喜ぶ: 声を出して正面で喜びのモーションを一回, 終わったら待機.
/// </summary>
public class HomeJoy : HomeStateBase
{
	public HomeJoy( StateMachine stateMachine ) : base( stateMachine ) { }

	public override void Enter( HomeCharacterController owner )
	{
		owner.stopMove();
		// The collider stays off through the whole celebration; HomeWait turns it back on.
		owner.m_Collider.enabled = false;
		owner.setDirection( eHomeCharacterDirection.Front );
		owner.PlayVoice();
		owner.PlayMotion( eUnitMotion.Rise );
	}

	public override void Execute( HomeCharacterController owner )
	{
		// Polled every Execute; once Rise stops playing, the character goes back to waiting.
		if( !owner.IsPlayMotion( eUnitMotion.Rise ) ) {
			m_StateMachine.ChangeState( new HomeWait( m_StateMachine ) );
		}
	}
}
