/*
 * Builds a button's press animation in code. Awake adds an NGUI UIButtonTween that fires on press,
 * plus two TweenScale components, one on this object and one on the serialized m_Inner object.
 * Both scale tweens use tween group 0, the group the button tween plays, and start disabled so
 * they wait for a press. Each lasts 0.4 seconds, ignores time scale and follows a curve that
 * overshoots its end value before settling.
 */
using UnityEngine;

/// <summary>
/// 共通ボタンのトゥイーン
/// </summary>
public class UIButtonCmnTween : MonoBehaviour
{
	void Awake()
	{
        m_Tween = gameObject.AddComponent<UIButtonTween>();
        m_Tween.tweenGroup = 0;
        // OnPressTrue plays the tweens when the button is pressed down, and resetOnPlay restarts
        // them from the beginning on each press.
        m_Tween.trigger = AnimationOrTween.Trigger.OnPressTrue;
        m_Tween.playDirection = AnimationOrTween.Direction.Forward;
        m_Tween.resetOnPlay = true;
        m_Tween.ifDisabledOnPlay = AnimationOrTween.EnableCondition.DoNothing;
        m_Tween.disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;
        // includeChildren lets the button tween gather tweens from child objects, which is how
        // m_Inner's tween is reached when m_Inner is a child.
        m_Tween.includeChildren = true;
        m_Tween.eventReceiver = null;
        m_Tween.callWhenFinished = System.String.Empty;

        m_twScale = gameObject.AddComponent<TweenScale>();
        m_twScale.method = UITweener.Method.EaseOut;
        m_twScale.style = UITweener.Style.Once;
        var animCurve = new AnimationCurve();
        animCurve.preWrapMode = WrapMode.ClampForever;
        animCurve.postWrapMode = WrapMode.ClampForever;
        // The curve climbs to about 1.21 a third of the way in, dips to about 0.71 and ends at 1.
        // With from (1.4,1.2,1) and to 1, the width goes from 1.4 down to about 0.92, back to
        // about 1.12, and settles at 1.
        animCurve.AddKey(new Keyframe(0.0005379915f, -0.0053298436f, 0.037312113f, 0.037312113f));
        animCurve.AddKey(new Keyframe(0.3528091f, 1.2093357f, 0.02871254f, 0.02871254f));
        animCurve.AddKey(new Keyframe(0.7504427f, 0.70547605f, 0.10754616f, 0.10754616f));
        animCurve.AddKey(new Keyframe(1.0010978f, 1.0f, 2.1942563f, 2.1942563f));
        m_twScale.animationCurve = animCurve;
        m_twScale.ignoreTimeScale = true;
        m_twScale.delay = 0.0f;
        m_twScale.duration = 0.4f;
        m_twScale.steeperCurves = false;
        m_twScale.tweenGroup = 0;
        m_twScale.eventReceiver = null;
        m_twScale.callWhenFinished = System.String.Empty;
        m_twScale.from = new Vector3(1.4f, 1.2f, 1.0f);
        m_twScale.to = new Vector3(1.0f, 1.0f, 1.0f);
        m_twScale.updateTable = false;
        m_twScale.enabled = false;

        // m_Inner must be assigned in the Inspector, since AddComponent is called on it directly.
        m_twScaleInner = m_Inner.AddComponent<TweenScale>();
        m_twScaleInner.method = UITweener.Method.EaseOut;
        m_twScaleInner.style = UITweener.Style.Once;
        animCurve = new AnimationCurve();
        animCurve.preWrapMode = WrapMode.ClampForever;
        animCurve.postWrapMode = WrapMode.ClampForever;
        // This curve starts at 0, peaks near 2 and dips near 0.5. The inner height therefore goes
        // from 0.7 to about 1.3, down to about 0.85 and then to 1, while x and z stay at 1.
        animCurve.AddKey(new Keyframe(0.0f, 0.0f, 6.585341f, 6.585341f));
        animCurve.AddKey(new Keyframe(0.30295068f, 1.9950335f, 1.6194583f, 1.6194583f));
        animCurve.AddKey(new Keyframe(0.75030875f, 0.49798357f, -0.66793776f, -0.66793776f));
        animCurve.AddKey(new Keyframe(1.0f, 1.0f, 2.0105488f, 2.0105488f));
        m_twScaleInner.animationCurve = animCurve;
        m_twScaleInner.ignoreTimeScale = true;
        m_twScaleInner.delay = 0.0f;
        m_twScaleInner.duration = 0.4f;
        m_twScaleInner.steeperCurves = false;
        m_twScaleInner.tweenGroup = 0;
        m_twScaleInner.eventReceiver = null;
        m_twScaleInner.callWhenFinished = System.String.Empty;
        m_twScaleInner.from = new Vector3(1.0f, 0.7f, 1.0f);
        m_twScaleInner.to = new Vector3(1.0f, 1.0f, 1.0f);
        m_twScaleInner.updateTable = false;
        m_twScaleInner.enabled = false;
    }

    [SerializeField]
    GameObject m_Inner;
    UIButtonTween m_Tween;
    TweenScale m_twScale;
    TweenScale m_twScaleInner;
}
