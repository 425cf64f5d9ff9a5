// Stand-in for NGUI: NGUIMath, the bits of NGUI's math the other stand-ins use (widget bounds, rectangle constraint, spring step).
using UnityEngine;

static public class NGUIMath
{
	/// <summary>
	/// Bounds of every widget under child, in the local space of root. A widget covers its relativeSize
	/// (in units of its scale) placed around its pivot.
	/// </summary>
	static public Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
	{
		UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);

		bool first = true;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);

		for (int i = 0, imax = widgets.Length; i < imax; ++i)
		{
			UIWidget w = widgets[i];
			Vector2 size = w.relativeSize;
			Vector2 offset = GetPivotOffset(w.pivot);
			Transform t = w.cachedTransform;

			float x0 = -offset.x * size.x;
			float y0 = -offset.y * size.y;
			float x1 = x0 + size.x;
			float y1 = y0 + size.y;

			Vector3[] corners = {
				new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };

			foreach (Vector3 c in corners)
			{
				Vector3 v = root.InverseTransformPoint(t.TransformPoint(c));
				if (first)
				{
					first = false;
					b = new Bounds(v, Vector3.zero);
				}
				else b.Encapsulate(v);
			}
		}
		return b;
	}

	/// <summary>
	/// Where the pivot sits inside a widget: 0..1 from left to right and from bottom to top.
	/// </summary>
	static public Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;

		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;

		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;

		return v;
	}

	/// <summary>
	/// Offset that moves the rectangle minRect..maxRect inside minArea..maxArea (a rectangle larger
	/// than the area is only kept from leaving a gap at either side).
	/// </summary>
	static public Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
	{
		Vector2 offset = Vector2.zero;

		float contentX = maxRect.x - minRect.x;
		float contentY = maxRect.y - minRect.y;

		float areaX = maxArea.x - minArea.x;
		float areaY = maxArea.y - minArea.y;

		if (contentX > areaX)
		{
			float diff = contentX - areaX;
			minArea.x -= diff;
			maxArea.x += diff;
		}

		if (contentY > areaY)
		{
			float diff = contentY - areaY;
			minArea.y -= diff;
			maxArea.y += diff;
		}

		if (minRect.x < minArea.x) offset.x += minArea.x - minRect.x;
		if (maxRect.x > maxArea.x) offset.x -= maxRect.x - maxArea.x;
		if (minRect.y < minArea.y) offset.y += minArea.y - minRect.y;
		if (maxRect.y > maxArea.y) offset.y -= maxRect.y - maxArea.y;

		return offset;
	}

	/// <summary>
	/// Fraction of the way a spring of this strength covers in deltaTime (each millisecond it closes
	/// strength/1000 of the gap left).
	/// </summary>
	static public float SpringLerp(float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		return 1f - Mathf.Pow(1f - Mathf.Clamp01(0.001f * strength), ms);
	}

	static public Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
	}
}
