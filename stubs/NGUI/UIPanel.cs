// Stand-in for NGUI: UIPanel, the container that would draw its widgets; keeps alpha and clipping (kind, range, softness).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[HideInInspector][SerializeField] float mAlpha = 1f;
	[HideInInspector][SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[HideInInspector][SerializeField] Vector4 mClipRange = Vector4.zero;
	[HideInInspector][SerializeField] Vector2 mClipSoftness = new Vector2(40f, 40f);

	Transform mTrans;
	GameObject mGo;

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	public GameObject cachedGameObject { get { if (mGo == null) mGo = gameObject; return mGo; } }

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	/// <summary>
	/// Clipping rectangle in the panel's local space: x, y are the center, z, w the width and height.
	/// </summary>
	public Vector4 clipRange
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipSoftness
	{
		get { return mClipSoftness; }
		set { mClipSoftness = value; }
	}

	/// <summary>
	/// Whether a world position lies inside the clipping rectangle (always, without clipping).
	/// </summary>
	public bool IsVisible(Vector3 worldPos)
	{
		if (mClipping == UIDrawCall.Clipping.None || mClipRange.z <= 0f || mClipRange.w <= 0f) return true;
		Vector3 pos = cachedTransform.InverseTransformPoint(worldPos);
		float hx = mClipRange.z * 0.5f;
		float hy = mClipRange.w * 0.5f;
		return pos.x >= mClipRange.x - hx && pos.x <= mClipRange.x + hx && pos.y >= mClipRange.y - hy && pos.y <= mClipRange.y + hy;
	}

	/// <summary>
	/// How far content spanning min..max must move to fill the clipping rectangle (softness taken off).
	/// </summary>
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		float offsetX = mClipRange.z * 0.5f;
		float offsetY = mClipRange.w * 0.5f;

		Vector2 minRect = new Vector2(min.x, min.y);
		Vector2 maxRect = new Vector2(max.x, max.y);
		Vector2 minArea = new Vector2(mClipRange.x - offsetX, mClipRange.y - offsetY);
		Vector2 maxArea = new Vector2(mClipRange.x + offsetX, mClipRange.y + offsetY);

		if (mClipping == UIDrawCall.Clipping.SoftClip)
		{
			minArea.x += mClipSoftness.x;
			minArea.y += mClipSoftness.y;
			maxArea.x -= mClipSoftness.x;
			maxArea.y -= mClipSoftness.y;
		}
		return NGUIMath.ConstrainRect(minRect, maxRect, minArea, maxArea);
	}
}
