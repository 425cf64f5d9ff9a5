// Stand-in for NGUI: UIButtonColor, tints its target widget while pressed and back to its own color on release.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	/// <summary>
	/// Object whose widget is tinted (this object when unset).
	/// </summary>
	public GameObject tweenTarget;
	public Color pressed = Color.grey;
	public float duration = 0.2f;

	protected Color mColor = Color.white;
	protected bool mStarted = false;

	/// <summary>
	/// The target's color when not pressed.
	/// </summary>
	public Color defaultColor
	{
		get { Start(); return mColor; }
		set { Start(); mColor = value; }
	}

	void Start()
	{
		if (!mStarted)
		{
			mStarted = true;
			Init();
		}
	}

	protected void Init()
	{
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget[] widgets = tweenTarget.GetComponents<UIWidget>();
		if (widgets.Length > 0) mColor = widgets[0].color;
	}

	public virtual void OnPress(bool isPressed)
	{
		if (enabled)
		{
			Start();
			TweenColor.Begin(tweenTarget, duration, isPressed ? pressed : mColor);
		}
	}
}
