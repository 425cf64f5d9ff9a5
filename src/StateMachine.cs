/// <summary>
/// ホームキャラクターの状態(HomeWait, HomeWalkCenter, HomeThrow ...)を切り替えて毎フレーム動かす.
/// </summary>
public class StateMachine
{
	private HomeCharacterController m_owner = null;
	private HomeStateBase m_state = null;

	/// <summary>
	/// 画面外で待つ状態(HomeWaitRoop)から始める. 呼び込まれるまでそのまま.
	/// </summary>
	public void Initialize( HomeCharacterController owner )
	{
		m_owner = owner;
		ChangeState( new HomeWaitRoop( this ) );
	}

	/// <summary>
	/// 今の状態の Exit、次の状態の Enter の順に呼ぶ.
	/// </summary>
	public void ChangeState( HomeStateBase next )
	{
		if( m_state != null )
		{
			m_state.Exit( m_owner );
		}
		m_state = next;
		m_state.Enter( m_owner );
	}

	public void Update()
	{
		if( m_state != null )
		{
			m_state.Execute( m_owner );
		}
	}
}
