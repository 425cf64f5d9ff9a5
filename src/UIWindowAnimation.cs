/*
 * On Awake, adds a pop-in scale tween to m_Window and a fade tween to m_BgMask. Callers can then
 * play the window tween forward or backward with a matching sound, ask whether it is running and
 * register a finish receiver. The window starts at zero scale until the tween is played.
 */
using UnityEngine;


public class UIWindowAnimation : MonoBehaviour
{
	public GameObject m_Window;
	public GameObject m_BgMask;
	private TweenScale twScale;
	private TweenAlpha twAlpha;
	
	
	// Use this for initialization
	void Awake () {
		
		// The curve overshoots to about 1.18 at time 0.8 and settles at 1. ClampForever holds the
		// end values outside the 0 to 1 range.
		AnimationCurve	ac = new AnimationCurve();
		ac.preWrapMode = WrapMode.ClampForever;
		ac.postWrapMode = WrapMode.ClampForever;
		ac.AddKey(new Keyframe(0.0f, 0.0f, 2.659685f, 2.659685f));
		ac.AddKey(new Keyframe(0.8f, 1.1762912f, -0.033978526f, -0.033978526f));
		ac.AddKey(new Keyframe(1.0f, 1.0f, -1.6287693f, 1.6287693f));
		
		if (m_Window) {
			//TweenScaleコンポーネントを追加＆tweenをとる
			twScale = m_Window.AddComponent<TweenScale>();
			twScale.method 			= UITweener.Method.EaseOut;
			twScale.animationCurve	= ac;
			twScale.delay = 0.0f;
			// The window grows from 0.6 to full scale over 0.3 seconds.
			twScale.duration = 0.3f;
			twScale.from = new Vector3(0.6f, 0.6f, 1.0f);
			twScale.to = Vector3.one;
			
			//開始時は必ず縮小しておく
			m_Window.transform.localScale = Vector3.zero;
		}

		if (m_BgMask) {
			twAlpha = m_BgMask.AddComponent<TweenAlpha>();
			twAlpha.delay = 0.0f;
			twAlpha.duration = 0.2f;
			twAlpha.ignoreTimeScale = false;
			twAlpha.from = 0.0f;
			// The mask fades from 0 to 0.7 over 0.2 seconds.
			twAlpha.to = 0.7f;
			twAlpha.alpha = 0.7f;
		}
		
	}
	
	public bool IsPlaying(){
		bool isPlaying = false;
		// Without a window there is no tween, so this reports false.
		if(twScale){
			isPlaying = twScale.enabled;
		}
		return isPlaying;
	}
	
	public void Play(bool bPlay){
		// The sound plays even when there is no window tween to run.
		Singleton<SoundManager>.GetInstance().PlaySE((bPlay)?(eSound.WINDOW_OPEN01):(eSound.WINDOW_CLOSE));
		if (twScale) {
			twScale.Play(bPlay);
		}
	}
	
	/// <summary>
	/// Without a window tween, nothing is registered.
	/// </summary>
	public void setOnFinished(GameObject obj, string func){
		if (twScale) {
			twScale.eventReceiver = obj;
		}

		if (twScale) {
			twScale.callWhenFinished = func;
		}		
	}
}
