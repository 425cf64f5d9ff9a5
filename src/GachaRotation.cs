/*
 * Gives this object a random starting orientation on Awake, then turns colderObj by y degrees of
 * Euler Y each frame, so the speed depends on frame rate.
 */
using UnityEngine;

public class GachaRotation : MonoBehaviour {
	
	public GameObject colderObj;
	public float y = 5;	//Y 回転量
	
	void Awake () {
		// These are integer arguments, so each angle is a whole degree from 0 to 359.
		transform.localEulerAngles = new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
	}
	
	void Update () {
		
		colderObj.transform.localRotation = Quaternion.Euler(colderObj.transform.localEulerAngles.x,
															colderObj.transform.localEulerAngles.y + y,
															colderObj.transform.localEulerAngles.z);
		
	}
}
