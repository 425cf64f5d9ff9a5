/*
 * Follows the touch point during a drag: it moves this marker in GUI space, keeps a matching world
 * position, adds up drag distance and time, and tracks the flag or unit under the pointer. The
 * caller creates it, then calls SetUnit, SetVoice or SetEffect and SetTarget to choose the mode.
 * Each Update moves the pointer, raycasts for a target, snaps the carried DragUnit onto that
 * target and fades stage layers by mana and skill availability. SetLockMarker draws or clears the
 * "AreaMarker" range and the mana cost preview. On destroy it removes the DragUnit unless
 * TransfarDragUnit already handed it off, and it restores every fade.
 */
using UnityEngine;

public class DragMarker : MonoBehaviour {
	/// <summary>
	/// Drag mode chosen through SetTarget; with None, UpdateTarget returns at once, so no flag or
	/// unit is ever marked.
	/// </summary>
	public enum eTarget {
		None = 0,
		SetUnit,	//移動or設置するユニットを選択中
		SetVoice,	//ボイスを配置する付箋を選択中
		MoveUnit,	//移動中のユニットを選択中
	}

	private Transform	myTransform;
	private Vector3		dragPos;
	private Vector3		dragPos2d;
	private Vector3		dragLocal;
	/// <summary>
	/// True until the first UpdatePosition. That frame only records the start position, so it adds
	/// no distance.
	/// </summary>
	private bool		isFirst;
	/// <summary>
	/// Total local-space distance moved, summed over frames, not a per-second speed; callers can
	/// divide it by GetDragTime.
	/// </summary>
	private float		dragVel;
	private float		dragTime;
	/// <summary>
	/// Seconds spent with a flag or unit marked; reset to zero whenever the marked flag or unit
	/// changes.
	/// </summary>
	private float		markTime;
	private eTarget		targetType;
	private bool		enableTargetOwn;
	private FlagController		markFlag;
	private UnitController		markUnit;
	private bool		markUnset;
	private PlayerMstUnit	myPlayerUnit;
	private PanelSlotInfo	targetSlot;
	/// <summary>
	/// Set by SetTarget: the slot's mana cost for SetUnit, the unit's move_cost for MoveUnit.
	/// </summary>
	private int				targetCost;		// コスト
	private DragUnit		dragUnit;
	private VoiceMessage	dragVoice;
	private Transform		dragEffect;
	/// <summary>
	/// -1 means no limit; a non-negative id makes UpdateTarget drop any unit or flag whose id
	/// differs.
	/// </summary>
	private int			permissionUnitId;
	private int			permissionFlagId;

	public static readonly float velocityThreshold = 20f;	// ここより移動速度が小さくなったら移動終了（ピクセル）

	void Awake() {
		myTransform = this.transform;
		targetType = eTarget.None;
		enableTargetOwn = false;
		markFlag = null;
		markUnit = null;
		markUnset = false;
		dragPos2d = CameraManager.Get().ScreenToGUI(InputController.GetTouchPosition());
		// dragPos itself stays at its default until the first Update, so a SetUnit call made
		// before then passes Vector3.zero to DragUnit.Initialize.
		dragPos2d.z = dragPos.z = 0f;
		isFirst = true;
		dragVel = 0f;
		dragTime = 0f;
		markTime = 0f;
		myTransform.position = dragPos2d;
		permissionUnitId = -1;
		permissionFlagId = -1;
	}

	/// <summary>
	/// Needs a slot with unit data. The DragUnit starts on the slot's existing unit controller when
	/// there is one, and the tutorial UNIT_DRAG trigger fires.
	/// </summary>
	public void SetUnit(PanelSlotInfo slot) {
		targetSlot	= slot;
		myPlayerUnit	= DataManager.unit.GetPlayerUnit(targetSlot.GetUnitDataInfo().unit_player_mst_id);
		GameObject obj = new GameObject("DragUnit");
		dragUnit = obj.AddComponent<DragUnit>();
		dragUnit.gameObject.transform.parent = BattleManager.Get().PlayerRoot.transform;
		dragUnit.Initialize (targetSlot.GetUnitDataInfo().unit_player_mst_id, dragPos, targetSlot.GetUnitController());
		dragUnit.tag = "DragUnit";
		BattleManager.Get().battleTutorial.CallBattleTrigger(BattleTutorial.eTriggerId.UNIT_DRAG);
	}

	public void SetPermissoin(int unitId, int flagId) {
		permissionUnitId = unitId;
		permissionFlagId = flagId;
	}

	public void SetVoice(VoiceMessage voice) {
		dragVoice	= voice;
	}

	public void SetEffect(string effName) {
		Transform trans  = EffectManager.Get().Create3DEffect(new EffectDesc("Effect/Prefabs/" + effName, Vector3.zero));
		dragEffect = trans;
	}

	/// <summary>
	/// For SetUnit and MoveUnit this reads targetSlot, so SetUnit must run first; MoveUnit also
	/// needs the slot's unit controller to be non-null.
	/// </summary>
	public void SetTarget(eTarget type) {
		targetType	= type;
		if (targetType == eTarget.SetUnit) {
			targetCost	= targetSlot.GetManaCost();
			StageManager.Get().ReqFade (StageManager.eFadeType.DragBG, 0.3f);
		}
		else if (targetType == eTarget.MoveUnit) {
			UnitController unit	= targetSlot.GetUnitController();
			targetCost	= unit.parameter.move_cost ;
			StageManager.Get().ReqFade (StageManager.eFadeType.DragBG, 0.3f);
		}
	}
	public void EnableTargetOwn(bool flag) {
		enableTargetOwn = flag;
	}

	/// <summary>
	/// dragUnit is null here after TransfarDragUnit, so a handed-off unit survives; area marker and
	/// cost preview are cleared only for unit modes.
	/// </summary>
	void OnDestroy() {
		if (dragUnit != null) {
			Destroy(dragUnit.gameObject);
		}
		if (targetType == eTarget.SetUnit || targetType == eTarget.MoveUnit) {
			PanelUnitMarker.DestroyArea ("AreaMarker");
			InterfaceManager.Get().panelBattleInfo.SetManaCost(0, 0);
		}
		if (dragEffect != null) {
			Destroy(dragEffect.gameObject);
		}
		if (markFlag != null) {
			markFlag.SetApeal (false);
		}
		StageManager.Get ().ReqFade (StageManager.eFadeType.DragBG, 1f);
		StageManager.Get ().ReqFade (StageManager.eFadeType.DragFlag, 1f);
		StageManager.Get ().ReqFade (StageManager.eFadeType.DragPlayer, 1f);

	}

	/// <summary>
	/// Order matters: UpdateTarget may replace dragPos with a flag or unit position, and the
	/// DragUnit is moved only after that, so it snaps onto the locked target.
	/// </summary>
	void Update() {
		UpdatePosition();
		UpdateTarget();
		if (dragUnit != null) {
			dragUnit.SetPosition(dragPos);
		}


		// Example: with 3 mana and a cost of 4, flags fade to 0.3 to show they can't be used; the
		// player layer fades unless the slot can use its skill.
		if (targetType == eTarget.SetUnit) {
			StageManager.Get ().ReqFade (StageManager.eFadeType.DragFlag,targetCost <= PlayerManager.Get ().GetMana () ? 1f : 0.3f);
			StageManager.Get ().ReqFade (StageManager.eFadeType.DragPlayer,targetSlot.CanSkill() ? 1f : 0.3f);
		}
		if (targetType == eTarget.MoveUnit) {
			if (targetCost > PlayerManager.Get ().GetMana ()) {
				StageManager.Get ().ReqFade (StageManager.eFadeType.DragFlag, 0.3f);
			}else {
				StageManager.Get ().ReqFade (StageManager.eFadeType.DragFlag, 1f);
			}
			StageManager.Get ().ReqFade (StageManager.eFadeType.DragPlayer,targetSlot.CanSkill() ? 1f : 0.3f);
		}
	}

	private void UpdatePosition() {

		// The world position drives raycasts, the DragUnit and the effect; the GUI position moves
		// this marker.
		Vector3 pos = CameraManager.Get().ScreenToWorld(InputController.GetTouchPosition());
		Vector3 pos2d = CameraManager.Get().ScreenToGUI(InputController.GetTouchPosition());
		pos2d.z = pos.z = 0f;
		this.dragPos  = pos;
		this.dragPos2d	= pos2d;
		// Keeps the marker's own z so only x and y follow the touch.
		dragPos2d.z	 = myTransform.position.z;	// もともとのz値
		myTransform.position = dragPos2d;

		// ドラッグ速度
		if (isFirst) {
			dragLocal = myTransform.localPosition;
			isFirst = false;
		}
		else {
			// Example: a move from (0,0) to (3,4) in local space adds 5 to dragVel.
			Vector3 loc = myTransform.localPosition;
			var	diff = dragLocal - loc;
			dragVel += diff.magnitude;
			dragTime	+= Time.deltaTime;
			if (markUnit != null || markFlag != null) {
				markTime += Time.deltaTime;
			}
			dragLocal	 = loc;
		}

		if (dragVoice != null) {
			dragVoice.myTransform.position = new Vector3(dragPos2d.x, dragPos2d.y, dragVoice.myTransform.position.z);
		}
		if (dragEffect != null) {
			dragEffect.position = new Vector3(dragPos.x,dragPos.y, StageManager.Get().OffsetZEffect);
		}
	}

	// ドラッグ移動するキャラの着地地点を更新
	private void UpdateTarget() {
		if (targetType == eTarget.None) {
			return;
		}
		FlagController flag = null;
		UnitController unit = null;
		bool unset = false;

		// Ray from z = -100 straight along +z through the drag point, on the Default layer only; a
		// miss leaves flag and unit null, which clears any mark below.
		Ray ray = new Ray(new Vector3(dragPos.x, dragPos.y, -100), new Vector3(0, 0, 1));
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, float.MaxValue, 1 << LayerMask.NameToLayer("Default"))) {
			flag = hit.collider.GetComponent<FlagController>();
			unit = hit.collider.GetComponent<UnitController>();

			// 旗にユニットが配置されていたら、そのユニットを対象にする
			if (flag != null && flag.controller != null) {
				unit = flag.controller;
				// The flag is dropped so the unit branch handles the drop.
				flag = null;
			}

			// Unless EnableTargetOwn(true) was called, the dragged slot's own unit can't be its
			// target.
			if (!enableTargetOwn && targetSlot != null && unit == targetSlot.GetUnitController()) {
				unit = null;
			}
			if (unit != null && permissionUnitId >= 0 && permissionUnitId != unit.parameter.unitId) {
				unit = null;
			}
			if (flag != null && permissionFlagId >= 0 && permissionFlagId != flag.point.flag_mst_id) {
				flag = null;
			}

			// SetUnit and MoveUnit use the same rule: a flag needs enough mana, a unit needs the
			// slot's skill to be usable. Voice drags target nothing.
			switch (targetType) {
			case eTarget.MoveUnit:
				if (flag != null && targetCost > PlayerManager.Get().GetMana()) {
					flag = null;
				}
				if (unit != null && !targetSlot.CanSkill()) {
					unit = null;
				}
				break;
			case eTarget.SetUnit:
				if (flag != null && targetCost > PlayerManager.Get().GetMana()) {
					flag = null;
				}
				if (unit != null && !targetSlot.CanSkill()) {
					unit = null;
				}
				break;
			case eTarget.SetVoice:
				unit = null;
				flag = null;
				break;
			}
		}

		// マーカー処理
		if (flag != null) {
			dragPos = flag.transform.position;
			// The marker is rebuilt only when the target changes, not every frame.
			if (flag != markFlag) {
				SetLockMarker(true, dragPos, false);
				flag.SetApeal(true);
			}
		}
		else if (unit != null) {					// ユニットを指してる
			dragPos = unit.myTransform.position;
			if (unit != markUnit) {
				// A unit target shows the skill (special) range, a flag target the attack range.
				SetLockMarker(true, dragPos, true);
			}
		}
		else if (markFlag != null || markUnit != null) {		// 旗もユニットも指してない
			SetLockMarker(false, Vector3.zero, false);
		}

		// 時間リセット
		if (flag != markFlag) {
			// Leaving a flag stops its appeal effect.
			if (markFlag != null) {
				markFlag.SetApeal(false);
			}
			markTime = 0f;
		}
		if (unit != markUnit) {
			markTime = 0f;
		}

		markFlag	= flag;
		markUnit	= unit;
		markUnset	= unset;
	}
	/// <summary>
	/// disp true draws the AreaMarker at pos3d. isSpecial picks the red skill range with the skill
	/// cost preview; otherwise it draws the cyan attack range with the slot's mana cost, or 0 for
	/// MoveUnit. Each uses the slot's unit controller if present, else the player master unit. disp
	/// false clears all of it.
	/// </summary>
	private void SetLockMarker(bool disp, Vector3 pos3d, bool isSpecial) {
		if (disp) {
			if (isSpecial) {
				Color col = new Color(1f, 0f, 0f, 1f);
				if (targetSlot.GetUnitController() != null) {
					BattleManager.Get().battleTutorial.CallBattleTrigger(BattleTutorial.eTriggerId.UNIT_PRE_SPECIAL);
					UnitController unit = targetSlot.GetUnitController();
					PanelUnitMarker.CreateAreaMarkerSpecial(pos3d, unit, unit.parameter.atvSkillInfo, col, "AreaMarker", false);
				}
				else {
					PanelUnitMarker.CreateAreaMarkerSpecial(pos3d, myPlayerUnit, targetSlot.GetUnitDataInfo().skill_level, col, "AreaMarker", false);
				}
				InterfaceManager.Get().panelBattleInfo.SetManaCost(0, targetSlot.GetSkillCost());
			}
			else {
				Color col = new Color(0f, 1f, 1f, 1f);
				if (targetSlot.GetUnitController() != null) {
					PanelUnitMarker.CreateAreaMarkerAttack(pos3d, targetSlot.GetUnitController(), col, "AreaMarker", false);
				}
				else {
					PanelUnitMarker.CreateAreaMarkerAttack(pos3d, myPlayerUnit, col, "AreaMarker", false);
				}
				InterfaceManager.Get().panelBattleInfo.SetManaCost((targetType == eTarget.MoveUnit) ? 0 : targetSlot.GetManaCost(), 0);
			}
			if (dragUnit != null) {
				dragUnit.SetLockOn(true);
			}
		}
		else {
			PanelUnitMarker.DestroyArea("AreaMarker");
			if (dragUnit != null) {
				dragUnit.SetLockOn(false);
			}
			InterfaceManager.Get().panelBattleInfo.SetManaCost(0, 0);
		}
	}

	// Getter
	public eTarget GetTargetType() { return targetType; }
	public float GetDragVelocity() { return dragVel; }
	public float GetDragTime() { return dragTime; }
	public float GetMarkTime() { return markTime; }

	/// <summary>
	/// Local position of the marker in GUI space, not the world dragPos.
	/// </summary>
	public Vector3 GetDragPosition() { return myTransform.localPosition; }
	public FlagController GetMarkFlag() { return markFlag; }
	public UnitController GetMarkUnit() { return markUnit; }
	public bool GetMarkUnset() { return markUnset; }
	public string GetVoice() { return (dragVoice != null) ? dragVoice.message : null; }

	/// <summary>
	/// A second call returns null.
	/// </summary>
	public DragUnit TransfarDragUnit() {
		// 所有権移転。　DragMarkerのhandleされているDragUnitは抜け車、DragMarker側では所有権は放棄して
		// DragMarkerは削除させる。
		DragUnit ret = dragUnit;
		dragUnit = null;
		return ret;
	}

	/// <summary>
	/// Returns false with no unit marked and true at once for the player's own unit. Any other unit
	/// needs a StayTime of at least one second.
	/// </summary>
	public bool checkSkillToUnitStayTime(){
		float stayTIme =  1f;
		UnitController mark = GetMarkUnit();
		if(mark==null) return false;

		if (PlayerManager.Get().IsOwn(mark.parameter.userId)) {
			return true;
		}
		//見ていないと使えない場合の処理.
		if (mark.StayTime < stayTIme) {
			return false;
		}
		return true;
	}
}
