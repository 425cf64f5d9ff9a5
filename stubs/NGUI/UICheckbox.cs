// Stand-in for NGUI: UICheckbox, keeps its checked state (radio groups under radioButtonRoot) and reports changes to onStateChange and eventReceiver.functionName.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	/// <summary>
	/// The checkbox whose change is being reported.
	/// </summary>
	static public UICheckbox current;

	public delegate void OnStateChange(bool state);

	/// <summary>
	/// Shown (alpha 1) when checked, hidden when not.
	/// </summary>
	public UISprite checkSprite;
	public bool startsChecked = true;

	/// <summary>
	/// Checkboxes sharing this root form a radio group: checking one unchecks the others.
	/// </summary>
	public Transform radioButtonRoot;

	/// <summary>
	/// Whether the checked box of a radio group may be unchecked by a click.
	/// </summary>
	public bool optionCanBeNone = false;

	/// <summary>
	/// Receives functionName with the new state (this object when unset).
	/// </summary>
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public OnStateChange onStateChange;

	bool mChecked = true;
	bool mStarted = false;

	/// <summary>
	/// In a radio group a checked box only unchecks by a click when optionCanBeNone.
	/// </summary>
	public bool isChecked
	{
		get { return mChecked; }
		set { if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value); }
	}

	void Awake()
	{
		if (checkSprite != null) checkSprite.alpha = startsChecked ? 1f : 0f;
	}

	void Start()
	{
		if (eventReceiver == null) eventReceiver = gameObject;
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}

	void Set(bool state)
	{
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
			if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
		}
		else if (mChecked != state)
		{
			if (radioButtonRoot != null && state)
			{
				UICheckbox[] cbs = radioButtonRoot.GetComponentsInChildren<UICheckbox>(true);

				for (int i = 0, imax = cbs.Length; i < imax; ++i)
				{
					UICheckbox cb = cbs[i];
					if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
				}
			}

			mChecked = state;

			if (checkSprite != null) TweenAlpha.Begin(checkSprite.gameObject, 0.15f, mChecked ? 1f : 0f);

			current = this;
			if (onStateChange != null) onStateChange(mChecked);

			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
			current = null;
		}
	}
}
