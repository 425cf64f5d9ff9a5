// Stand-in for NGUI: UIButtonScale, scales its target up while pressed and back on release.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
	/// <summary>
	/// Object that is scaled (this one when unset).
	/// </summary>
	public Transform tweenTarget;
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;

	Vector3 mScale;
	bool mStarted = false;

	void Start()
	{
		if (!mStarted)
		{
			mStarted = true;
			if (tweenTarget == null) tweenTarget = transform;
			mScale = tweenTarget.localScale;
		}
	}

	void OnDisable()
	{
		if (mStarted && tweenTarget != null)
		{
			foreach (TweenScale tc in tweenTarget.GetComponents<TweenScale>())
			{
				tc.scale = mScale;
				tc.enabled = false;
			}
		}
	}

	void OnPress(bool isPressed)
	{
		if (enabled)
		{
			Start();
			TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) : mScale).method = UITweener.Method.EaseInOut;
		}
	}
}
