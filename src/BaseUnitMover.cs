/*
 * Helpers for NGUI TweenPosition slide animations. The presets set start, end, duration and delay
 * and snap the transform to the start. The array helpers play a group of tweens together and test
 * whether all of them have finished in either direction.
 */
using UnityEngine;

public class BaseUnitMover : MonoBehaviour {
	protected const float kDefaultDurationSec = 0.15f;	// 0.4 だと遅い. 0.1 だとゴツッとなる

	static readonly Vector3 kPosSortOut     = new Vector3 (0.0f,   200.0f, 0.0f);
	static readonly Vector3 kPosSortDefault = new Vector3 (0.0f,  0.0f   , 0.0f);
	protected static readonly  Vector3 kPosLeft      = new Vector3(-640.0f, 0.0f    , 0.0f);
	protected static readonly  Vector3 kPosRight     = new Vector3( 640.0f, 0.0f    , 0.0f);
	protected static readonly  Vector3 kPosBtm       = new Vector3 (   0.0f, -800.0f, 0.0f);

	/// <summary>
	/// Drops in from 200 units above the rest position. Snapping the transform to the start keeps a
	/// frame from being drawn at the old spot.
	/// </summary>
	protected void SetPresetSort(TweenPosition tw){
		tw.from = kPosSortOut;
		tw.to   = kPosSortDefault;
		tw.duration = kDefaultDurationSec;

		tw.cachedTransform.localPosition = kPosSortOut;
	}
	
	protected void SetTweenPosition(TweenPosition tw, float delaySec, Vector3 from){
		tw.from  = from;
		tw.to    = Vector3.zero;
		tw.duration = kDefaultDurationSec;
		tw.delay = delaySec;

		tw.cachedTransform.localPosition = from;
	}


	protected void PlayTween(TweenPosition[] arr, bool bForward){
		foreach( TweenPosition tw in arr ){
			tw.Play(bForward);
		}
	}
	
	/// <summary>
	/// Returns true only when every tween's factor has reached 1; an empty array returns true.
	/// </summary>
	protected bool IsTweenEndForward(TweenPosition[] arr){
		foreach( TweenPosition tw in arr ){
			if ( tw.tweenFactor<1.0f )
				return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Mirror of IsTweenEndForward: returns true only when every factor is at 0 or below.
	/// </summary>
	protected bool IsTweenEndBackward(TweenPosition[] arr){
		foreach( TweenPosition tw in arr ){
			if ( tw.tweenFactor>0.0f )
				return false;
		}
		
		return true;
	}
}
