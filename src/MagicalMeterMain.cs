using UnityEngine;

/// <summary>
/// マジカルゲージの最上位のやつ
/// </summary>
public class MagicalMeterMain : MonoBehaviour {

	public MagicalMeter magicalMeter;

	/// <summary>
	/// 表示非表示
	/// </summary>
	/// <param name="isVisible">If set to <c>true</c> is visible.</param>
	public void SetVisible(bool isVisible) {
		float time = 0.3f;
		float to = isVisible ? 1 : 0;
		UITweener tween = TweenAlpha.Begin(gameObject, time, to);
		tween.onFinished += (UITweener tween2) => {
			// The number particles switch only after the 0.3 second fade finishes.
			magicalMeter.SetNumbersParticleVisible(isVisible);
		};
	}
}
