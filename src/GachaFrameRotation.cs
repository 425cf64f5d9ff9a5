using UnityEngine;

public class GachaFrameRotation : MonoBehaviour
{
	public float y = 5f;
	
	// Update is called once per frame
	void Update()
	{
		// Adds y degrees about Z each frame, so the spin speed depends on frame rate: at 60 fps, y
		// = 5 gives 300 degrees per second.
		transform.localRotation = Quaternion.Euler(transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z + y);
	}
}
