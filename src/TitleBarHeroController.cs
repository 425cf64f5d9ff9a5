/*
 * Shows a title bar with the scene name that slides in and out, with a return button. A state
 * machine of idle, slide-out and slide-in drives one TweenPosition. Slide-in writes the pending
 * name to the labels and plays forward until the tween factor reaches 1; slide-out plays backward
 * until it reaches 0. PlayAndChangeName chains slide-out into slide-in, so the name changes while
 * the bar is hidden. Init must run before the play methods, since it creates the state machine.
 */
using UnityEngine;

public class TitleBarHeroController : MonoBehaviour
{
	const string ST_Idle = "idle";
	const string ST_Slideout = "slideout";
	const string ST_Slidein = "slidein";

	[SerializeField] protected UILabel m_labelScene;
	[SerializeField] protected UILabel m_labelSceneShadow;
	public TweenPosition m_tweenPos;

	System.Action m_OnClickCallback = null;
	StateFuncs m_StateFuncs;
	string m_szNextSceneName;
	bool m_bPingPong;

	public static TitleBarHeroController Create( GameObject goParent )
	{
		var cRes = WidgetUtil.Res.Instantiate( "2D/Prefab/Unit/TitleBarHero" );
		WidgetUtil.Set.Parent( cRes, goParent, new Vector3( -318f, 500f, 0f ) );
		var cCtr = cRes.GetComponent<TitleBarHeroController>();
		return cCtr;
	}

	public void PlayForward()
	{
		m_bPingPong = false;
		m_StateFuncs.SetState( ST_Slidein );
	}

	public void PlayBack()
	{
		m_bPingPong = false;
		m_StateFuncs.SetState( ST_Slideout );
	}

	public void PlayAndChangeName( string szSceneName )
	{
		// Asking for the name already pending does nothing, so two calls with the same name run
		// one slide cycle.
		if( m_szNextSceneName == szSceneName ) return;

		m_szNextSceneName = szSceneName;
		m_bPingPong = true;
		m_StateFuncs.SetState( ST_Slideout );
	}

	public void Init( string szSceneName, System.Action callback )
	{
		Debug.Log( "Init at TitleBarHeroController" );
	
		// Idle is set before slide-in, so the bar enters with the given name right after Init.
		m_StateFuncs = new StateFuncs();
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Idle, null, null, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Slideout, State_Slideout, State_Slideout_Init, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Slidein, State_Slidein, State_Slidein_Init, null ) );
		m_StateFuncs.SetState( ST_Idle );

		m_szNextSceneName = szSceneName;
		m_OnClickCallback = callback;
		m_StateFuncs.SetState( ST_Slidein );
	}

	void Update()
	{
		if( m_StateFuncs != null )	m_StateFuncs.Update();
	}

	void State_Slideout_Init()
	{
		if( m_tweenPos != null )	m_tweenPos.Play( false );
	}
	void State_Slideout()
	{
		// A factor of 0 means fully slid out; with ping-pong set, the bar slides back in showing
		// m_szNextSceneName.
		if( m_tweenPos != null && 0 >= m_tweenPos.tweenFactor )
		{
			if( m_bPingPong ) 	m_StateFuncs.SetState( ST_Slidein );
			else				m_StateFuncs.SetState( ST_Idle );
			return;
		}
	}

	void State_Slidein_Init()
	{
		m_labelScene.text = m_szNextSceneName;
		if( m_labelSceneShadow != null ) m_labelSceneShadow.text = m_szNextSceneName;
		if( m_tweenPos != null )	m_tweenPos.Play( true );
	}
	void State_Slidein()
	{
		if( m_tweenPos != null && 1 <= m_tweenPos.tweenFactor )
		{
			m_StateFuncs.SetState( ST_Idle );
			return;
		}
	}

	void OnClickReturn()
	{
		if( DLEF.Verbose ) Debug.Log( "戻る" );

		Singleton<SoundManager>.GetInstance().PlaySE( eSound.BUTTON_6 );

		// Without a callback, the button falls back to asking the scene manager for the Return
		// scene; the sound plays either way.
		if ( m_OnClickCallback != null )
		{
			m_OnClickCallback();
		}
		else
		{
			Singleton<SceneManager>.GetInstance().ChangeScene( "Return" );
		}
	}
}
