// Stand-in for NGUI: UICamera, the UI event camera; only the static touch state scripts read (the player sends OnClick etc. itself).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>
	/// One touch (or the mouse).
	/// </summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	/// <summary>
	/// The camera that sent the current event.
	/// </summary>
	static public Camera currentCamera = null;

	/// <summary>
	/// The touch of the current event.
	/// </summary>
	static public MouseOrTouch currentTouch = new MouseOrTouch();

	/// <summary>
	/// The object under the touch.
	/// </summary>
	static public GameObject hoveredObject;

	/// <summary>
	/// Where the last touch was.
	/// </summary>
	static public Vector2 lastTouchPosition = Vector2.zero;
}
