// Stand-in for NGUI: UIButtonTween, on its trigger plays the tweens of its group on the target (and its children), optionally resetting them first and disabling the target when they end.
using UnityEngine;
using AnimationOrTween;

public class UIButtonTween : MonoBehaviour
{
	/// <summary>
	/// Object whose tweens are played (this object when unset).
	/// </summary>
	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public Trigger trigger = Trigger.OnClick;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay = false;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public bool includeChildren = false;

	/// <summary>
	/// Handed on to the played tweens.
	/// </summary>
	public GameObject eventReceiver;
	public string callWhenFinished;
	public UITweener.OnFinished onFinished;

	UITweener[] mTweens;

	void Start()
	{
		if (tweenTarget == null) tweenTarget = gameObject;
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Play(true);
	}

	void OnPress(bool isPressed)
	{
		if (enabled)
		{
			if (trigger == Trigger.OnPress ||
				(trigger == Trigger.OnPressTrue && isPressed) ||
				(trigger == Trigger.OnPressFalse && !isPressed))
				Play(isPressed);
		}
	}

	/// <summary>
	/// Once every played tween has stopped, disables the target if they stopped in the direction
	/// disableWhenFinished names.
	/// </summary>
	void Update()
	{
		if (disableWhenFinished != DisableCondition.DoNotDisable && mTweens != null)
		{
			bool isFinished = true;
			bool properDirection = true;

			for (int i = 0, imax = mTweens.Length; i < imax; ++i)
			{
				UITweener tw = mTweens[i];
				if (tw.tweenGroup != tweenGroup) continue;

				if (tw.enabled)
				{
					isFinished = false;
					break;
				}
				else if ((int)tw.direction != (int)disableWhenFinished)
				{
					properDirection = false;
				}
			}

			if (isFinished)
			{
				if (properDirection) tweenTarget.SetActive(false);
				mTweens = null;
			}
		}
	}

	/// <summary>
	/// Plays the group's tweens forward (or backward; playDirection Reverse flips it, Toggle toggles).
	/// </summary>
	public void Play(bool forward)
	{
		GameObject go = (tweenTarget == null) ? gameObject : tweenTarget;

		if (!go.activeInHierarchy)
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
			go.SetActive(true);
		}

		mTweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();

		if (mTweens.Length == 0)
		{
			if (disableWhenFinished != DisableCondition.DoNotDisable) go.SetActive(false);
		}
		else
		{
			if (playDirection == Direction.Reverse) forward = !forward;

			for (int i = 0, imax = mTweens.Length; i < imax; ++i)
			{
				UITweener tw = mTweens[i];

				if (tw.tweenGroup == tweenGroup)
				{
					if (playDirection == Direction.Toggle) tw.Toggle();
					else tw.Play(forward);

					if (resetOnPlay) tw.Reset();

					tw.onFinished = onFinished;

					if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
					{
						tw.eventReceiver = eventReceiver;
						tw.callWhenFinished = callWhenFinished;
					}
				}
			}
		}
	}
}
