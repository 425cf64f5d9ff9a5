/// <summary>
/// ホームキャラの状態 (HomeWait, HomeWalkCenter ...) の基底. StateMachine が ChangeState で
/// 前の状態の Exit, 次の状態の Enter を呼び, Update 毎に今の状態の Execute を呼ぶ.
/// 状態は自分の StateMachine を持ち, 次の状態へはそれで移る.
/// </summary>
public abstract class HomeStateBase
{
	// 歩く速さ (毎秒)
	protected const float kWalkSpeed = 2.0f;

	protected readonly StateMachine m_StateMachine;

	protected HomeStateBase( StateMachine stateMachine )
	{
		m_StateMachine = stateMachine;
	}

	public abstract void Enter( HomeCharacterController owner );

	public virtual void Execute( HomeCharacterController owner )
	{
	}

	public virtual void Exit( HomeCharacterController owner )
	{
	}
}
