/*
 * Flies a looping 2D mana effect from start to target after a delay, then adds the mana and
 * destroys itself. Delay and 0.5-second flight advance by BattleManager.GetDeltaTime, not
 * Time.deltaTime.
 */
using UnityEngine;

public class ManaEffect : MonoBehaviour {
	private Transform effTransform;
	private Vector3 startPos;
	private Vector3 targetPos;

	private int addMana;
	private float counter;
	private float max;
	private float sleepTime;

	void Awake() {
	
	}

	public void Initialize(int mana, Vector3 start, Vector3 target, float sleep) {
		EffectDesc2d eff	= new EffectDesc2d("Effect/Prefabs/BtlEff2d_mana3", start);
		eff.loop	= true;
		effTransform = EffectManager.Get().Create2DEffect(eff);
		addMana		= mana;
		startPos	= start;
		targetPos	= target;
		// Both ends share the target z minus 0.1, so the flight moves only in x and y.
		startPos.z = targetPos.z = targetPos.z - 0.1f;
		counter		= max =  0.5f;
		sleepTime	= sleep;
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.MANA_FLY);
	}

	void Update() {
		if (sleepTime > 0f) {
			sleepTime -= BattleManager.Get().GetDeltaTime();
		} else {
			counter -= BattleManager.Get().GetDeltaTime();
			if (counter >= 0f) {
				float rate = Mathf.Max(counter / max, 0f);
				// Squaring eases the motion: halfway through the time, rate is 0.25, so the effect
				// is already 75% of the way.
				rate *= rate;
				effTransform.position = startPos * rate + targetPos * (1f - rate);
			} else {
				Dismiss();
			}
		}
	}

	private void Dismiss() {
		// Zero or negative amounts add nothing but still clear the effect.
		if (addMana > 0) {
			PlayerManager.Get().AddMana(addMana, false, Vector3.zero);
		}
		Destroy(effTransform.gameObject);
		Destroy(gameObject);
	}

}
