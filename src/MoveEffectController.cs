/*
 * Moves an effect each frame with battle time, either along a fixed velocity or toward a target
 * point over a set time. Awake records the start position, so the component must be added after
 * the object is placed, as EffectManager does.
 */
using UnityEngine;

/// <summary>
/// エフェクト移動器
/// </summary>
public class MoveEffectController : MonoBehaviour {

	//=========================================================================
	// クラス定義
	//=========================================================================
	public enum eMoveType {
		Linear = 0,
		Target,
	};

	//=========================================================================
	// メンバ変数
	//=========================================================================
	private Transform	myTransform;

	// 直線エフェクト用
	private Vector3		startPos;
	private eMoveType	moveType;
	private Vector3		linearVec;
	// 目標エフェクト用
	private Vector3		targetPos;
	private float		counter;
	private float		max;

	//=========================================================================
	// Unity定義
	//=========================================================================
	private void Awake() {
		myTransform = transform;
		startPos = myTransform.position;
	}

	//=========================================================================
	// メンバー関数
	//=========================================================================

	public void InitLinear( Vector3 vec ) {
		moveType = eMoveType.Linear;
		linearVec = vec;
	}

	public void InitTarget( Vector3 target, float time ) {
		moveType = eMoveType.Target;
		targetPos = target;
		// Both ends are put at z zero, so a targeted effect leaves the depth it was spawned at.
		startPos.z = targetPos.z = 0f;
		counter = max = time;
	}

	// Update is called once per frame
	private void Update() {
		switch( moveType ) {
		case eMoveType.Linear:
			{
				Vector3 pos = myTransform.position;
				// Velocity in units per second of battle time.
				pos += linearVec * BattleManager.Get().GetDeltaTime();
				myTransform.position = pos;
			}
			break;
		case eMoveType.Target:
			{
				counter -= BattleManager.Get().GetDeltaTime();
				// Rate falls from 1 to 0 and is squared, so the effect moves fast at first and
				// slows near the target: halfway through the time it is 75 percent of the way
				// there. After the time runs out, rate stays 0 and the effect rests on the target.
				float rate = counter / max;
				rate = UnityEngine.Mathf.Max( rate, 0f );
				rate = rate * rate;	// 速度調整
				myTransform.position = startPos * rate + targetPos * ( 1f - rate );
			}
			break;
		}
	}
};
