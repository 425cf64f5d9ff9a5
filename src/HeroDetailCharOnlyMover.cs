/*
 * Init resets every tween to run from the origin to kPosBtm over the default duration and puts
 * each transform back at the origin. PlayForward and PlayBack drive all the tweens together
 * through the base class.
 */
using UnityEngine;

/// <summary>
/// キャラだけ表示にする時に説明文を下へ退け, 戻す時に元へ戻す.
/// </summary>
public class HeroDetailCharOnlyMover : BaseUnitMover
{
	public TweenPosition[] m_Tweens;

	// 表示位置に戻しておく
	public void Init()
	{
		foreach( TweenPosition tw in m_Tweens ) {
			tw.from = Vector3.zero;
			tw.to = kPosBtm;
			tw.duration = kDefaultDurationSec;
			tw.enabled = false;
			tw.tweenFactor = 0f;
			tw.cachedTransform.localPosition = Vector3.zero;
		}
	}

	public void PlayForward()
	{
		PlayTween( m_Tweens, true );
	}

	public void PlayBack()
	{
		PlayTween( m_Tweens, false );
	}
}
