// Stand-in for NGUI: UIWidget, the base of every drawn element; keeps color, alpha, depth, pivot, material and texture in memory (nothing is drawn).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[HideInInspector][SerializeField] protected Material mMat;
	[HideInInspector][SerializeField] protected Texture mTex;
	[HideInInspector][SerializeField] Color mColor = Color.white;
	[HideInInspector][SerializeField] Pivot mPivot = Pivot.Center;
	[HideInInspector][SerializeField] int mDepth = 0;

	Transform mTrans;
	GameObject mGo;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	public GameObject cachedGameObject { get { if (mGo == null) mGo = gameObject; return mGo; } }

	public virtual Material material
	{
		get { return mMat; }
		set { mMat = value; }
	}

	public virtual Texture mainTexture
	{
		get { return (mMat != null && mMat.mainTexture != null) ? mMat.mainTexture : mTex; }
		set { mTex = value; if (mMat != null) mMat.mainTexture = value; }
	}

	/// <summary>
	/// Size of the widget in units of its transform's scale.
	/// </summary>
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	/// <summary>
	/// Scales the widget to the pixel size of what it shows (see the subclasses).
	/// </summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = cachedTransform.localPosition;
		pos.x = Mathf.RoundToInt(pos.x);
		pos.y = Mathf.RoundToInt(pos.y);
		cachedTransform.localPosition = pos;
	}

	protected virtual void Start()
	{
		OnStart();
	}

	protected virtual void OnStart() { }
}
