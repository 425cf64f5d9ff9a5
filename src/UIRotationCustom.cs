using UnityEngine;

/// <summary>
/// Tween the object's rotation.
/// </summary>

[AddComponentMenu("NGUI/Tween/RotationCustom")]
public class UIRotationCustom : UITweener
{
	public Vector3 from;
	public Vector3 to;

	Transform mTrans;

	/// <summary>
	/// Cached version of 'transform', created when first accessed.
	/// </summary>

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	/// <summary>
	/// Property is present for compatibility reasons. Try to use "rotation" instead.
	/// </summary>

	public Quaternion rotation { get { return cachedTransform.localRotation; } set { cachedTransform.localRotation = value; } }

	/// <summary>
	/// Tween the value.
	/// </summary>

	protected override void OnUpdate (float factor, bool isFinished) { cachedTransform.localRotation = Quaternion.Euler(from * (1f - factor) + to * factor); }

	/// <summary>
	/// Start the tweening operation.
	/// </summary>

	static public UIRotationCustom Begin (GameObject go, float duration, Quaternion rot)
	{
		UIRotationCustom comp = UITweener.Begin<UIRotationCustom>(go, duration);
		comp.from = comp.rotation.eulerAngles;
		comp.to = rot.eulerAngles;

		// With zero duration the final rotation is applied at once and the tween is disabled.
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
