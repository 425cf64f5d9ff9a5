/*
 * Fits this camera's viewport rectangle to the screen box spanned by two world-space transforms,
 * as seen through a source camera, each LateUpdate. It scales the orthographic size by the box's
 * height.
 */
using UnityEngine;

/// <summary>
/// Apply this script to any camera that will be used as a Viewport.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public float fullSize = 1.0f;
	public Transform topLeft;
	public Transform bottomRight;

	Camera mCam;

	void Start()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen y grows upward, so bottomRight gives the bottom edge: tl (100,400), br
			// (300,200) on a 1000x500 screen gives rect (0.1, 0.4, 0.2, 0.4).
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			float size = fullSize * rect.height;

			// Each value is assigned only when it differs from the current one.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
