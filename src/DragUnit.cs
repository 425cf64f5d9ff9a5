/*
 * Shows the enlarged model of a dragged unit on the front 3D layer and eases it toward a target
 * each fixed step. Initialize builds the model and enters PickUp, where DragMarker's SetPosition
 * calls move the target. ReturnSlot or ReturnPosition switches to Return, which shrinks the model
 * and slides it back over 0.5 seconds, then destroys the object. While it exists, the source
 * unit's model flashes; on destroy the flash is cleared and a returned-to slot goes back to
 * InSlotAlive.
 */
using UnityEngine;

public class DragUnit : MonoBehaviour {
	private enum eMode {
		PickUp,
		Waiting,
		Return
	}
	public Transform myTransform;
	public Transform modelTransform;
	public Animation modelAnimation;
	public Material modelMaterial;

	/// <summary>
	/// FixedUpdate animates only PickUp and Return; any other mode leaves the object where it is.
	/// </summary>
	private eMode mode;
	private UnitController targetUnit;
	private PanelSlotInfo targetSlot;
	private float moveRate;
	private Vector3 tgtPos;
	private Vector3 tmpPos;
	private float curScale;
	private float curRotZ;
	private float spdRotZ;
	private float counter;
	private bool isLockOn;

	private readonly float dragScale = 2f;
	private readonly float dragOffsetY = -0.15f;
	private readonly float lockOffsetY = -0.15f;

	void Awake() {
		myTransform	= this.transform;
		targetUnit	= null;
		targetSlot	= null;
	}

	// unit_player_mst_id に対するユニットを生成して orgUnit からドラッグ引力する
	public void Initialize(int unit_player_mst_id, Vector3 pos, UnitController orgUnit) {
		mode = eMode.PickUp;
		eUnitMotion[] mot = new eUnitMotion[2] { eUnitMotion.Hold, eUnitMotion.Lose };
		modelTransform = UnitFactory.CreatePickUnit(eUnitType.Player, unit_player_mst_id, mot, LayerMask.NameToLayer("Front3D"));
		modelTransform.parent = myTransform;
		modelTransform.localPosition = new Vector3(0, dragOffsetY, 0);
		modelAnimation	= modelTransform.gameObject.GetComponent<Animation>();
		Renderer renderer	= modelTransform.gameObject.GetComponentInChildren<Renderer>();
		modelMaterial	= renderer.material;
		targetUnit	= orgUnit;
		// With no source unit the model grows from zero scale at pos. With one, it starts at full
		// scale on the unit, raised by 0.15 to cancel the model's -0.15 local offset.
		if (targetUnit == null) {
			pos = CameraManager.Get().WorldToWorldFront(pos);
			myTransform.position = tgtPos = pos;
			myTransform.localScale = Vector3.zero;
			curScale = 0f;
		}
		else {
			Vector3 pos0 = orgUnit.myTransform.position;
			pos0 = CameraManager.Get().WorldToWorldFront(pos0);
			pos0.y -= dragOffsetY;
			myTransform.position = tgtPos = pos0;
			myTransform.localScale = Vector3.one;
			curScale = 1f;
			targetUnit.model.SetFlashEffect(true, Color.white);
		}
		myTransform.localRotation = Quaternion.Euler(0, 180f, 0);
		curRotZ = 0f;
		spdRotZ = 0f;
		// Starts small so the first pickup steps move slowly; UpdatePickUp ramps it up.
		moveRate = 0.01f;
		isLockOn = false;
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.POITTO_CATCH);
	}

	void OnDestroy() {
		if (targetUnit != null) {
			targetUnit.model.SetFlashEffect(false, Color.black);
		}
		if (targetSlot != null) {
			targetSlot.SetStatus(PanelSlotInfo.eStatus.InSlotAlive);
		}
	}

	void FixedUpdate() {
		switch (mode) {
		case eMode.PickUp:
			UpdatePickUp();
			break;
		case eMode.Return:
			UpdateReturn();
			break;
		}
	}
	void UpdatePickUp() {
		// Closes 30% of the gap to dragScale per step: 0 becomes 0.6, then 1.02, then about 1.31.
		curScale	+= (dragScale - curScale) * 0.3f;
		myTransform.localScale = new Vector3(curScale, curScale, curScale);
		// Rises by 0.05 per step from 0.01 and reaches the 0.4 cap on the eighth step.
		moveRate	= Mathf.Min(0.4f, moveRate + 0.05f);
		var diff  = tgtPos - myTransform.position;
		Vector3 pos0 = myTransform.position + diff * moveRate;
		myTransform.position = pos0;
		Vector3 pos1 = modelTransform.localPosition;
		// Eases the model's local y 20% per step toward the offset for the current lock state.
		pos1.y += ((isLockOn ? lockOffsetY : dragOffsetY) - pos1.y) * 0.2f;
		modelTransform.localPosition = pos1;
	}
	void UpdateReturn() {
		counter -= Time.fixedDeltaTime;
		curScale	+= (0.5f - curScale) * 0.1f;
		myTransform.localScale = new Vector3(curScale, curScale, curScale);
		// rate falls from 1 to 0 over 0.5 s. At counter 0.25 the model is halfway back and the
		// source unit flashes mid grey.
		float rate	= counter / 0.5f;
		myTransform.position = tmpPos * rate + tgtPos * (1f - rate);
		modelTransform.localPosition = modelTransform.localPosition * 0.9f;
		if (targetUnit != null) {
			targetUnit.model.SetFlashEffect(true, new Color(rate, rate, rate));
		}
		if (counter <= 0f) {
			Destroy(gameObject);
		}
	}

	// ドラッグ中のモデルの座標
	public Vector3 GetModelPosition() {
		return CameraManager.Get().WorldFrontToWorld(myTransform.position);
	}
	public void SetPosition(Vector3 pos) {
		tgtPos = CameraManager.Get().WorldToWorldFront(pos);
	}
	public void SetLockOn(bool enable) {
		isLockOn = enable;
	}

	public void SetMotion(eUnitMotion mot) {
		modelAnimation.Play(mot.ToString());
	}

	public void SetBlendColor(Color col) {
		modelMaterial.color = col;
	}

	// 処理が終わった時点でDestroyされる
	public void ReturnSlot(PanelSlotInfo slot) {
		targetSlot = slot;
		targetSlot.SetStatus(PanelSlotInfo.eStatus.InSlotWaiting);
		// The slot sits in GUI space, so its position is converted to world first.
		ReturnPosition(CameraManager.Get().GUIToWorld(targetSlot.transform.position));
	}
	public void ReturnPosition(Vector3 pos) {
		mode = eMode.Return;
		tgtPos = CameraManager.Get().WorldToWorldFront(pos);
		// z is forced to 0 after the front-layer conversion.
		tgtPos.z = 0;
		tmpPos = myTransform.position;
		counter = 0.5f;
	}

	public UnitController getTargetUnit(){ return targetUnit; }

} // end of class
