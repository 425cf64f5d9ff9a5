// Stand-in for NGUI: TweenAlpha, tweens the alpha of the object's panel or, without one, of its first widget.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIWidget mWidget;
	UIPanel mPanel;

	void Find()
	{
		if (mPanel != null || mWidget != null) return;
		// (GetComponents: GetComponent would give a blank placeholder object a panel)
		UIPanel[] panels = GetComponents<UIPanel>();
		if (panels.Length > 0) mPanel = panels[0];
		else mWidget = GetComponentInChildren<UIWidget>();
	}

	public float alpha
	{
		get
		{
			Find();
			if (mWidget != null) return mWidget.alpha;
			if (mPanel != null) return mPanel.alpha;
			return 0f;
		}
		set
		{
			Find();
			if (mWidget != null) mWidget.alpha = value;
			else if (mPanel != null) mPanel.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { alpha = Mathf.Lerp(from, to, factor); }

	/// <summary>
	/// Tween the alpha of go from where it is to alpha over duration (at once when duration is 0 or less).
	/// </summary>
	static public TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

	/// <summary>
	/// Tween the alpha of every widget under go (go included) to alpha, each after delay.
	/// </summary>
	static public void BeginAll(GameObject go, float duration, float alpha, float delay)
	{
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
		{
			TweenAlpha comp = Begin(w.gameObject, duration, alpha);
			comp.delay = delay;
		}
	}
}
