/// <summary>
/// 定位置で正面を向いて待機. タップを受け付ける.
/// </summary>
public class HomeWait : HomeStateBase
{
	public HomeWait( StateMachine stateMachine ) : base( stateMachine ) { }

	public override void Enter( HomeCharacterController owner )
	{
		owner.stopMove();
		owner.setDirection( eHomeCharacterDirection.Front );
		owner.PlayMotion( eUnitMotion.WaitNormal, true );
		// Turns back on the taps that HomeJoy and HomeWaitRoop switched off.
		owner.m_Collider.enabled = true;
	}
}
