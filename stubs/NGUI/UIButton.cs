// Stand-in for NGUI: UIButton, a UIButtonColor that can be disabled (its collider off, its target tinted disabledColor).
using UnityEngine;

public class UIButton : UIButtonColor
{
	public Color disabledColor = Color.grey;

	bool mEnabled = true;

	/// <summary>
	/// Whether the button takes touches: its collider's enabled flag (its own flag without a collider).
	/// Changing it tints the target.
	/// </summary>
	public bool isEnabled
	{
		get
		{
			Collider col = FindCollider();
			return (col != null) ? col.enabled : mEnabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = FindCollider();
			if (col != null) col.enabled = value;
			mEnabled = value;
			UpdateColor(value, false);
		}
	}

	// (GetComponents, as GetComponent would give a blank placeholder object a collider)
	Collider FindCollider()
	{
		Collider[] cols = GetComponents<Collider>();
		return (cols.Length > 0) ? cols[0] : null;
	}

	public override void OnPress(bool isPressed)
	{
		if (isEnabled) base.OnPress(isPressed);
	}

	/// <summary>
	/// Tints the target to its default color or to disabledColor, over 0.15 s or at once.
	/// </summary>
	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		if (!mStarted)
		{
			mStarted = true;
			Init();
		}

		if (tweenTarget != null)
		{
			Color c = shouldBeEnabled ? defaultColor : disabledColor;
			TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);

			if (immediate)
			{
				tc.color = c;
				tc.enabled = false;
			}
		}
	}
}
