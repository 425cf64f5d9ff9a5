/// <summary>
/// 画面外で待機し続ける (呼び戻されるまで).
/// </summary>
public class HomeWaitRoop : HomeStateBase
{
	public HomeWaitRoop( StateMachine stateMachine ) : base( stateMachine ) { }

	public override void Enter( HomeCharacterController owner )
	{
		owner.stopMove();
		// Taps are ignored off screen, and with no Execute the state holds until another state is
		// set.
		owner.m_Collider.enabled = false;
		owner.PlayMotion( eUnitMotion.WaitNormal, true );
	}
}
