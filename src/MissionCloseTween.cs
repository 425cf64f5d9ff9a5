/*
 * Slides its GameObject horizontally using a TweenPosition added in Awake. The Req methods only
 * record a requested state, and the next Update plays it once the request differs from the current
 * state. When the tween finishes it calls OnFinishTween by name. After a slide-out that destroys
 * the object; otherwise both states return to None, which IsSlideNone reports.
 */
using UnityEngine;

public class MissionCloseTween : MonoBehaviour {

	private 	TweenPosition			m_twPos;
	private		bool					m_bPlay;

	private		enum eState {
		None = 0,
		SlideIn,
		SlideOut,
		SlideDown,
	};

	private 	eState		m_State;
	private 	eState		m_ReqState;


	void 		Awake() 
	{
		m_twPos 			= this.gameObject.AddComponent<TweenPosition>();
		m_twPos.method  	= UITweener.Method.EaseInOut;
		m_twPos.duration 	= 0.5f;
		// Both ends start at the position held when the component is added. Slide-out targets x
		// 640, while slide-in and slide-down retarget x to 0.
		m_twPos.from        = this.transform.localPosition;
		m_twPos.to          = this.transform.localPosition;
		m_twPos.to.x 		= 640f;
		m_bPlay       		= false;
	}

	void 		Update()
	{
		// Play sets m_State to the request, so each request starts the tween only once.
		if( m_ReqState != m_State){
			Play(m_ReqState);
		}
	}

	/// <summary>
	/// Branches on m_ReqState, which Update passes in as state.
	/// </summary>
	void 		Play( eState state){
		m_twPos.eventReceiver   = this.gameObject;
		m_twPos.callWhenFinished= "OnFinishTween";

		if(m_ReqState == eState.SlideOut ){
			Singleton<SoundManager>.GetInstance().PlaySE( eSound.CUTIN_CHARA_OUT, null );
			m_twPos.Play(true);
			m_State = eState.SlideOut;
		}
		if(m_ReqState == eState.SlideDown ){
			m_twPos.to.x = 0f;
			m_twPos.Play(true);
			m_State = eState.SlideDown;
		}
		if( m_ReqState == eState.SlideIn ){
			Singleton<SoundManager>.GetInstance().PlaySE( eSound.GUARD, null );
			m_twPos.to.x = 0f;
			m_twPos.Play(true);
			m_State = eState.SlideIn;
		}
	}

	void 		OnFinishTween()
	{
		if( m_State == eState.SlideOut ){
			DestroyObject(this.gameObject);
		}else{
			m_ReqState = eState.None;
			m_State = eState.None;
		}
	}

	public 	void 			ReqSlideDown()
	{
		m_ReqState = eState.SlideDown;
	}
	public 	void 			ReqSlideOut()
	{
		m_ReqState = eState.SlideOut;
	}
	public 	void 			ReqSlideIn()
	{
		m_ReqState = eState.SlideIn;
	}
	public	bool			IsSlideNone()
	{
		if( m_ReqState == eState.None && m_State == eState.None){
			return true;
		}		
		return false;
	}
}
