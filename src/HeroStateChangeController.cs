/*
 * Moves its object with a TweenPosition through three states: idle, tween and end. Set configures
 * a 0.2 second ease-in move. Play enters the tween state, which restarts the tween, and Update
 * polls until the tween's finish callback raises a flag; the state then moves to end, which IsEnd
 * reports. Awake must run before Set, since it fetches the tween.
 */
using UnityEngine;
public class HeroStateChangeController : MonoBehaviour
{
	public class ChangeDesc
	{
		public Vector3 m_From;
		public Vector3 m_To;
	}

	const string ST_Idle = "idle";
	const string ST_Tween = "tween";
	const string ST_End = "end";


	TweenPosition m_TweenPos = null;
	/// <summary>
	/// Raised by OnFinishTween and read on a later Update; cleared when a tween starts so an
	/// earlier finish does not end the new run.
	/// </summary>
	bool m_bOnFinishTween = false;
	StateFuncs m_StateFuncs = null;

	// replace component's member.
	GameObject mGo;
	public GameObject _cachedGameObject { get { if ( mGo == null ) mGo = gameObject; return mGo; } }
	Transform mTrans;
	public Transform _cachedTransform { get { if ( mTrans == null ) mTrans = transform; return mTrans; } }

	public void Set( ChangeDesc desc )
	{
		m_TweenPos.from = desc.m_From;
		m_TweenPos.to = desc.m_To;
		m_TweenPos.method = UITweener.Method.EaseIn;
		m_TweenPos.onFinished = OnFinishTween;
		m_TweenPos.duration = 0.2f;
	}

	public void Play()
	{
		m_StateFuncs.SetState( ST_Tween );
	}

	public void Stop()
	{
		Debug.LogError( "not implemented yet" );
	}

	public bool IsEnd()
	{
		return m_StateFuncs.GetCurrentStateName() == ST_End;
	}

	void Awake()
	{
		m_TweenPos = GetComponent<TweenPosition>();

		m_StateFuncs = new StateFuncs();
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Idle, null, null, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Tween, State_Tween, State_Tween_Init, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_End, null, null, null ) );
		m_StateFuncs.SetState( ST_Idle );
	}

	void Update()
	{
		m_StateFuncs.Update();
	}


	void ResetFlg()
	{
		m_bOnFinishTween = false;
	}

	void State_Tween_Init()
	{
		ResetFlg();

		// Reset and then Play(true) run the move forward from m_From each time Play is called.
		m_TweenPos.Reset();
		m_TweenPos.Play( true );
	}
		
	void State_Tween()
	{
		if( m_bOnFinishTween )
		{
			m_StateFuncs.SetState( ST_End );
		}
	}
		
	void OnFinishTween( UITweener tw )
	{
		m_bOnFinishTween = true;
	}
}
