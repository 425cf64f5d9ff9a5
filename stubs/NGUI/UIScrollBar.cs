// Stand-in for NGUI: UIScrollBar, keeps its bar size and scroll value (0..1).
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	[HideInInspector][SerializeField] float mSize = 1f;
	[HideInInspector][SerializeField] float mScroll = 0f;

	public float barSize
	{
		get { return mSize; }
		set { mSize = Mathf.Clamp01(value); }
	}

	public float scrollValue
	{
		get { return mScroll; }
		set { mScroll = Mathf.Clamp01(value); }
	}
}
