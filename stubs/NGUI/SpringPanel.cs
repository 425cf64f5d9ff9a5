// Stand-in for NGUI: SpringPanel, springs a clipped panel toward a target position over game time, moving its clip range the other way.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	public delegate void OnFinished();
	public OnFinished onFinished;

	UIPanel mPanel;
	UIDraggablePanel mDrag;
	float mThreshold = 0f;

	void Update()
	{
		// (GetComponents: GetComponent would give a blank placeholder object the component)
		if (mPanel == null) { UIPanel[] ps = GetComponents<UIPanel>(); if (ps.Length > 0) mPanel = ps[0]; }
		if (mDrag == null) { UIDraggablePanel[] ds = GetComponents<UIDraggablePanel>(); if (ds.Length > 0) mDrag = ds[0]; }
		Transform trans = transform;

		if (mThreshold == 0f)
		{
			mThreshold = (target - trans.localPosition).magnitude * 0.005f;
			mThreshold = Mathf.Max(mThreshold, 0.00001f);
		}

		bool trigger = false;
		Vector3 before = trans.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, Time.deltaTime);

		if (mThreshold >= (after - target).magnitude)
		{
			after = target;
			enabled = false;
			trigger = true;
		}
		trans.localPosition = after;

		Vector3 offset = after - before;
		if (mPanel != null)
		{
			Vector4 cr = mPanel.clipRange;
			cr.x -= offset.x;
			cr.y -= offset.y;
			mPanel.clipRange = cr;
		}

		if (mDrag != null) mDrag.UpdateScrollbars(false);
		if (trigger && onFinished != null) onFinished();
	}

	/// <summary>
	/// Start springing the panel of go toward pos (adds the component when missing).
	/// </summary>
	static public SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;

		if (!sp.enabled)
		{
			sp.mThreshold = 0f;
			sp.enabled = true;
		}
		return sp;
	}
}
