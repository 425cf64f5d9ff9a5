// Stand-in for NGUI: UIDraggablePanel, a clipped panel whose contents scroll; ResetPosition, SetDragAmount and MoveRelative move the transform and shift the clip range the other way.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public enum DragEffect
	{
		None,
		Momentum,
		MomentumAndSpring,
	}

	/// <summary>
	/// Whether the contents spring back inside the clip area after a drag.
	/// </summary>
	public bool restrictWithinPanel = true;

	/// <summary>
	/// Whether the contents stay put when they fit inside the clip area.
	/// </summary>
	public bool disableDragIfFits = false;

	public DragEffect dragEffect = DragEffect.MomentumAndSpring;

	/// <summary>
	/// How strongly a drag carries on after release (kept; there are no drags here).
	/// </summary>
	public float momentumAmount = 35f;

	/// <summary>
	/// Axes the contents move along (0 blocks an axis).
	/// </summary>
	public Vector3 scale = Vector3.one;

	/// <summary>
	/// Drag amount (0..1 on each axis) that ResetPosition goes to.
	/// </summary>
	public Vector2 relativePositionOnReset = Vector2.zero;

	/// <summary>
	/// Set by scripts after they moved the panel back to its origin.
	/// </summary>
	public bool repositionClipping = false;

	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected Vector3 mMomentum = Vector3.zero;
	protected Bounds mBounds;
	protected bool mCalculatedBounds = false;
	protected bool mShouldMove = false;
	protected bool mIgnoreCallbacks = false;

	protected Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	/// <summary>
	/// Bounds of the widgets under the panel, in its local space (calculated when first asked for
	/// after a change).
	/// </summary>
	public Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(cachedTransform, cachedTransform);
			}
			return mBounds;
		}
	}

	/// <summary>
	/// Whether the contents reach outside the clip area along an axis they may move on.
	/// </summary>
	protected virtual bool shouldMove
	{
		get
		{
			if (!disableDragIfFits) return true;
			if (panel == null) return false;

			Vector4 clip = panel.clipRange;
			Bounds b = bounds;

			float hx = (clip.z == 0f) ? Screen.width : clip.z * 0.5f;
			float hy = (clip.w == 0f) ? Screen.height : clip.w * 0.5f;

			if (!Mathf.Approximately(scale.x, 0f))
			{
				if (b.min.x < clip.x - hx) return true;
				if (b.max.x > clip.x + hx) return true;
			}

			if (!Mathf.Approximately(scale.y, 0f))
			{
				if (b.min.y < clip.y - hy) return true;
				if (b.max.y > clip.y + hy) return true;
			}
			return false;
		}
	}

	public Vector3 currentMomentum
	{
		get { return mMomentum; }
		set { mMomentum = value; }
	}

	/// <summary>
	/// Moves the contents back inside the clip area, at once or by springing.
	/// </summary>
	public bool RestrictWithinBounds(bool instant)
	{
		if (panel == null) return false;
		Bounds b = bounds;
		Vector3 constraint = panel.CalculateConstrainOffset(b.min, b.max);

		if (constraint.magnitude > 0.001f)
		{
			if (!instant && dragEffect == DragEffect.MomentumAndSpring)
			{
				SpringPanel.Begin(panel.gameObject, cachedTransform.localPosition + constraint, 13f);
			}
			else
			{
				MoveRelative(constraint);
				mMomentum = Vector3.zero;
			}
			return true;
		}
		return false;
	}

	public void DisableSpring()
	{
		foreach (SpringPanel sp in GetComponents<SpringPanel>()) sp.enabled = false;
	}

	/// <summary>
	/// Sets the scroll bars from the part of the contents the clip area shows.
	/// </summary>
	public virtual void UpdateScrollbars(bool recalculateBounds)
	{
		if (panel == null) return;

		if (horizontalScrollBar != null || verticalScrollBar != null)
		{
			if (recalculateBounds)
			{
				mCalculatedBounds = false;
				mShouldMove = shouldMove;
			}

			Bounds b = bounds;
			Vector2 bmin = b.min;
			Vector2 bmax = b.max;

			if (panel.clipping == UIDrawCall.Clipping.SoftClip)
			{
				Vector2 soft = panel.clipSoftness;
				bmin -= soft;
				bmax += soft;
			}

			if (horizontalScrollBar != null && bmax.x > bmin.x)
			{
				Vector4 clip = panel.clipRange;
				float extents = clip.z * 0.5f;
				float min = clip.x - extents - b.min.x;
				float max = b.max.x - extents - clip.x;
				float width = bmax.x - bmin.x;

				min = Mathf.Clamp01(min / width);
				max = Mathf.Clamp01(max / width);
				float sum = min + max;

				mIgnoreCallbacks = true;
				horizontalScrollBar.barSize = 1f - sum;
				horizontalScrollBar.scrollValue = (sum > 0.001f) ? min / sum : 0f;
				mIgnoreCallbacks = false;
			}

			if (verticalScrollBar != null && bmax.y > bmin.y)
			{
				Vector4 clip = panel.clipRange;
				float extents = clip.w * 0.5f;
				float min = clip.y - extents - bmin.y;
				float max = bmax.y - extents - clip.y;
				float height = bmax.y - bmin.y;

				min = Mathf.Clamp01(min / height);
				max = Mathf.Clamp01(max / height);
				float sum = min + max;

				mIgnoreCallbacks = true;
				verticalScrollBar.barSize = 1f - sum;
				verticalScrollBar.scrollValue = (sum > 0.001f) ? 1f - min / sum : 0f;
				mIgnoreCallbacks = false;
			}
		}
		else if (recalculateBounds)
		{
			mCalculatedBounds = false;
		}
	}

	/// <summary>
	/// Scrolls to a drag amount: 0..1 from left to right and from top to bottom of the contents.
	/// With updateScrollbars only the clip range and the bars change, else the transform moves too.
	/// </summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		if (panel == null) return;
		DisableSpring();

		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;
		Vector4 cr = panel.clipRange;

		float hx = cr.z * 0.5f;
		float hy = cr.w * 0.5f;
		float left = b.min.x + hx;
		float right = b.max.x - hx;
		float bottom = b.min.y + hy;
		float top = b.max.y - hy;

		if (panel.clipping == UIDrawCall.Clipping.SoftClip)
		{
			left -= panel.clipSoftness.x;
			right += panel.clipSoftness.x;
			bottom -= panel.clipSoftness.y;
			top += panel.clipSoftness.y;
		}

		float ox = Mathf.Lerp(left, right, x);
		float oy = Mathf.Lerp(top, bottom, y);

		if (!updateScrollbars)
		{
			Vector3 pos = cachedTransform.localPosition;
			if (scale.x != 0f) pos.x += cr.x - ox;
			if (scale.y != 0f) pos.y += cr.y - oy;
			cachedTransform.localPosition = pos;
		}

		cr.x = ox;
		cr.y = oy;
		panel.clipRange = cr;

		if (updateScrollbars) UpdateScrollbars(false);
	}

	/// <summary>
	/// Goes back to relativePositionOnReset with freshly calculated bounds.
	/// </summary>
	public void ResetPosition()
	{
		mCalculatedBounds = false;
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, false);
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, true);
	}

	/// <summary>
	/// Moves the contents by relative, the clip range the other way so the panel shows the same place
	/// on screen.
	/// </summary>
	public void MoveRelative(Vector3 relative)
	{
		cachedTransform.localPosition += relative;
		if (panel != null)
		{
			Vector4 cr = panel.clipRange;
			cr.x -= relative.x;
			cr.y -= relative.y;
			panel.clipRange = cr;
		}
		UpdateScrollbars(false);
	}

	/// <summary>
	/// A touch went down on or came up from the contents. Pressing stops momentum and springing;
	/// releasing springs the contents back inside the clip area.
	/// </summary>
	public void Press(bool pressed)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		mCalculatedBounds = false;
		mShouldMove = shouldMove;
		if (!mShouldMove) return;

		if (pressed)
		{
			mMomentum = Vector3.zero;
			DisableSpring();
		}
		else if (restrictWithinPanel && panel != null && panel.clipping != UIDrawCall.Clipping.None && dragEffect == DragEffect.MomentumAndSpring)
		{
			RestrictWithinBounds(false);
		}
	}
}
