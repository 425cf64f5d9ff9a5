/// <summary>
/// 定位置まで歩き, 着いたら待機.
/// </summary>
public class HomeWalkCenter : HomeStateBase
{
	public HomeWalkCenter( StateMachine stateMachine ) : base( stateMachine ) { }

	public override void Enter( HomeCharacterController owner )
	{
		// Walks back to the slot's x from UnitCreatePosition at kWalkSpeed.
		owner.Seek( HomeCharacterDefine.GetCharaSetPositionX( owner.m_PositionType ), kWalkSpeed );
		owner.PlayMotion( eUnitMotion.Move, true );
	}

	public override void Execute( HomeCharacterController owner )
	{
		// Arriving hands over to HomeWait, which faces front and re-enables taps.
		if( !owner.IsMove() ) {
			m_StateMachine.ChangeState( new HomeWait( m_StateMachine ) );
		}
	}
}
