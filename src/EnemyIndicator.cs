/*
 * Shows a looping hole effect at a fixed point for a short time. Initialize stores the point and
 * hides the object. Update hides it and destroys the effect once the timer runs out.
 */
using UnityEngine;

public class EnemyIndicator : MonoBehaviour {
	private float	count;
	private Vector3	position;

	private Transform effTransform;

	void Awake() {
	}

	public void Initialize(Vector3 pos) {
		position	= pos;
		gameObject.SetActive(false);
	}

	void Update() {
		if (count > 0f) {
			count -= Time.deltaTime;
			if (count <= 0f) {
				gameObject.SetActive(false);
				if (effTransform != null) {
					Destroy(effTransform.gameObject);
				}
			}
		}
	}

	public void SetActive(float time = 0.2f) {
		// The effect is rebuilt only when the timer has run out; a call while it is counting just
		// resets the timer, which keeps it alive.
		if (count <= 0f) {
			gameObject.SetActive(true);
			if (effTransform != null) {
				Destroy(effTransform.gameObject);
			}
			EffectDesc effDesc	= new EffectDesc("Effect/Prefabs/BtlEff_monster_hall", position);
			effDesc.loop = true;
			effDesc.depth = EffectDesc.eDepth.Flag;
			effTransform	= EffectManager.Get().Create3DEffect(effDesc);
		}
		count = time;
	}

	public Vector3 GetPosition() { return position; }

}
