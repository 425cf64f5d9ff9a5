/*
 * Turns mouse or touch input into battle actions through a state machine run in LateUpdate. From
 * Standby, a press either picks up a unit slot or voice icon from the GUI layer, or starts a map
 * drag. Map drags scroll and pinch-zoom the camera, or turn into a move drag when they start on an
 * own unit. Unit and move drags end on release by sending set, move or skill packets, or by
 * returning the dragged unit. A one-flag permission mask plus two master ids, set by
 * SetPermission, restricts which actions are allowed. SetMode resets the pinch state, and on
 * entering Standby it removes the drag marker and voice object.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputController : MonoBehaviour
{
	private enum eMode
	{
		Standby,
		DragMap,
		DragUnit,
		DragMove,
		DragVoice,
	}
	/// <summary>
	/// Values are bit positions in permissionValue, except AllEnable, which SetPermission stores as
	/// 0. For example, SetUnit sets bit 2, value 4.
	/// </summary>
	public enum ePermissionFlag
	{
		AllEnable   = -1,
		AllDisable  = 0,
		Scroll      = 1,	//スクロール操作(交戦領域外)
		SetUnit     = 2,	//ユニットを旗にぶつける
		MoveUnit    = 3,	//自ユニットを移動させる
		SpecialUnit = 4,	//特殊ユニットを移動させる

		Voice = 6,          //画面下部から作戦アイコンをドラッグ
	}

	eMode mode;
	Vector3 startPos;
	Vector3 pointPos;
	Vector3 speed;

	float dragVel = 0;
	float dragTime = 0;

	bool pinchFlag = false;
	float pinchLength = 0;
	DragMarker dragMarker = null;
	PanelSlotInfo dragSlot = null;
	VoiceMessage dragVoice = null;

	//操作制限
	int permissionValue = 0;
	int permissionId1 = 0;
	int permissionId2 = 0;
	/// <summary>
	/// AllEnable is true only while no restriction is set. Otherwise it shifts by -1, which C#
	/// masks to 31, and no flag sets that bit, so it is false. Every other flag tests its own bit.
	/// </summary>
	public bool IsPermission( ePermissionFlag flag ){
		if( flag == ePermissionFlag.AllEnable && permissionValue == 0 ){
			return true;
		}else{
			return ((permissionValue & (1 << (int)flag)) != 0);
		}
	}
	/// <summary>
	/// Each call replaces the mask, so only one restriction is active at a time. mstId1 and mstId2
	/// are later compared with the dragged unit's player master id and with the target flag or unit
	/// id, depending on the action.
	/// </summary>
	public void SetPermission( ePermissionFlag flag, int mstId1, int mstId2 ){
		permissionValue = (flag == ePermissionFlag.AllEnable) ? 0 : (1 << (int)flag);
		permissionId1 = mstId1;
		permissionId2 = mstId2;
	}
	public int GetPermissionID_01(){
		return permissionId1;
	}

	void Awake()
	{
		mode = eMode.Standby;
		SetPermission( ePermissionFlag.AllEnable, 0, 0 );
	}

	void OnDestroy() {}

	readonly float skillMarkTime = 0.2f;	//スキル発動最低時間

	void LateUpdate()
	{
		//手榴弾モード解除
		if( CameraManager.Get().GetCamMode() == CameraManager.eMode.Skill )
		{
			if( InputController.GetTouchDown(0) )
			{
				CameraManager.Get().CancelSkillMode();
			}
		}

		bool enableOp = true;
		// Input is blocked outside the battle sequence, outside the battle camera view, while
		// paused, or under AllDisable. Active drags are dropped to Standby, except a voice drag,
		// which keeps running with enableOp false so it can still finish.
		if( BattleManager.Get().GetSequence() != BattleManager.eSeq.Battle
		 || CameraManager.Get().GetCamMode() != CameraManager.eMode.BattleView
		 || InterfaceManager.Get().panelPause.IsPause()
		 || IsPermission( ePermissionFlag.AllDisable ) )
		{
			if( mode != eMode.Standby && mode != eMode.DragVoice ){
				InterfaceManager.Get().panelUnitMarker.SetUnitController(null);
				SetMode( eMode.Standby );
			}
			enableOp = false;
		}

		switch( mode )
		{
		case eMode.Standby:		UpdateStandby(enableOp);		break;
		case eMode.DragMap:		UpdateDragMap();		break;
		case eMode.DragUnit:	UpdateDragUnit();		break;
		case eMode.DragMove:	UpdateDragMove();		break;
		case eMode.DragVoice:	UpdateDragVoice(enableOp);		break;
		}
	}

	void UpdateStandby(bool enableOp ){
		// A press first ray-casts against the GUI layer through the 2D camera. A miss becomes a
		// map drag only when operation is enabled.
		if( InputController.GetTouchDown(0) )
		{
			Ray guiRay = CameraManager.Get().GetCamera2D().ScreenPointToRay( InputController.GetTouchPosition(0) );
			RaycastHit hit;
			if( Physics.Raycast( guiRay, out hit, float.MaxValue, 1<<LayerMask.NameToLayer("GUI") ) )
			{
				if( enableOp ){
					// A slot panel, or a unit info panel's selected slot, is picked up. Under a
					// restriction, it is kept only with SetUnit permission for the same player
					// unit master id.
					dragSlot = hit.collider.GetComponent<PanelSlotInfo>();
					if( dragSlot == null ){
						PanelUnitInfo info = hit.collider.GetComponent<PanelUnitInfo>();
						if( info) dragSlot = info.GetSelectSlot();
					}
					if( dragSlot != null && !IsPermission( ePermissionFlag.AllEnable ) ){
						if( !IsPermission( ePermissionFlag.SetUnit ) || dragSlot.GetUnitDataInfo().unit_player_mst_id != permissionId1 ){
							dragSlot = null;
						}
					}
				}

				// Slots with status Empty or InSlotWaiting cannot be dragged; the tap then falls
				// through to the voice check.
				if( dragSlot != null && dragSlot.GetStatus() != PanelSlotInfo.eStatus.Empty && dragSlot.GetStatus() != PanelSlotInfo.eStatus.InSlotWaiting ){
					SetMode(eMode.DragUnit);
					GameObject objMarker = NGUITools.AddChild( InterfaceManager.Get().panelIndicator, Resources.Load("2D/Battle/Prefab/BattleDragMarker") as GameObject );
					dragMarker = objMarker.GetComponent<DragMarker>();
					InterfaceManager.Get().panelUnitMarker.SetUnitController(null);
					dragSlot.SetSelect();
				}else if( hit.collider.name.IndexOf( "BattleVoice") == 0 ){
					if( IsPermission( ePermissionFlag.AllEnable ) || IsPermission( ePermissionFlag.Voice ) ){
						SetMode( eMode.DragVoice );
						dragVoice = hit.collider.GetComponent<VoiceMessage>();
						dragVoice.AnimPlay( "BattleVoicePickUp" );
						GameObject objMarker = NGUITools.AddChild( InterfaceManager.Get().panelIndicator, Resources.Load("2D/Battle/Prefab/BattleDragMarker") as GameObject );
						dragMarker = objMarker.GetComponent<DragMarker>();
						InterfaceManager.Get().panelUnitMarker.SetUnitController(null);
					}
				}
			}
			else if( enableOp )
			{
				SetMode(eMode.DragMap);
				// startPos stays fixed for the whole map drag. Each frame, the camera is moved by
				// startPos minus the world point now under the finger.
				pointPos = startPos = CameraManager.Get().ScreenToWorld( InputController.GetTouchPosition(0) );
				speed = Vector3.zero;
				dragVel = 0;
				dragTime = 0;
				dragSlot = null;

				//マーカーを上げるスロットを探す
				Vector2 pos2d = new Vector2(
					pointPos.x,
					pointPos.y );
				// Looks for player units within a 0.3 circle of the press point. Only the first
				// result is used, and only when it belongs to the local player.
				List<UnitSearch> list = BattleManager.Get().FindNearUnitList( eUnitType.Player, eUnitType.Player, pos2d, eAttackRangeType.Circle, 0.3f, 0.3f, false, true, true );
				if( list.Count>0 ){
					if( PlayerManager.Get().IsOwn( list[0].unit.parameter.userId ) )
					{
						dragSlot = PlayerManager.Get().GetSlotInfoByDataId( list[0].unit.parameter.dataId );
						dragSlot.SetSelect();
					}else{
						PanelSlotInfo.SetUnselectAll(null);
					}
				}else{
					PanelSlotInfo.SetUnselectAll(null);
				}

				//操作説明UI
				GameObject objMarker = NGUITools.AddChild( InterfaceManager.Get().panelIndicator, Resources.Load("2D/Battle/Prefab/BattleDragMarker") as GameObject );
				dragMarker = objMarker.GetComponent<DragMarker>();

				//ユニット情報の取得が優先
				if( dragSlot == null || InterfaceManager.Get().panelUnitMarker.GetUnitController() != dragSlot.GetUnitController() ){
					InterfaceManager.Get().panelUnitMarker.SetUnitController(null);
				}
			}
		}
		else
		{
			// With no new press, scroll inertia decays by 8% per frame. For example, a speed of 1
			// falls to about 0.47 after 9 frames.
			speed *= 0.92f;
			if( enableOp )CameraManager.Get().Move(ref speed);
		}
	}

	void UpdateDragMap(){
		if( InputController.GetTouch(0) )
		{
			if( dragSlot != null )
			{
				//ユニットを動かす
				if( dragMarker.GetDragVelocity() >= DragMarker.velocityThreshold )
				{
					if( dragSlot.CanMove(false) )
					{
						if( IsPermission( ePermissionFlag.AllEnable ) ||
							( IsPermission( ePermissionFlag.MoveUnit ) && permissionId1 == dragSlot.GetUnitDataInfo().unit_player_mst_id ) ||
							( IsPermission( ePermissionFlag.SpecialUnit ) && permissionId1 == dragSlot.GetUnitDataInfo().unit_player_mst_id )
						){
							InterfaceManager.Get().panelUnitInfo.SetUnit(null);
							InterfaceManager.Get().panelUnitMarker.SetUnitController(null);
							dragMarker.SetUnit(dragSlot);
							dragMarker.SetTarget(DragMarker.eTarget.MoveUnit);
							if( IsPermission( ePermissionFlag.MoveUnit ) ) dragMarker.SetPermissoin( 0, permissionId2 );
							if( IsPermission( ePermissionFlag.SpecialUnit ) ) dragMarker.SetPermissoin( permissionId2, 0 );
							SetMode(eMode.DragMove);
						}
						
					}
				}
			}
			else if( dragSlot == null )
			{
				//操作の介入があればここでブロック
				if( IsPermission( ePermissionFlag.AllEnable ) ||
					IsPermission( ePermissionFlag.Scroll ) )
				{

					pointPos = CameraManager.Get().ScreenToWorld( InputController.GetTouchPosition(0) );
	
					//ピンチズーム
					if( InputController.GetTouch(1) ){
						pinchFlag = true;
					}
					if( pinchFlag )
					{
						if( !InputController.GetTouch(1) ){
							SetMode( eMode.Standby );
							return;
						}
						Vector3 pinchPos2 = CameraManager.Get().ScreenToWorld( InputController.GetTouchPosition(1) );
						float len = (pinchPos2 - pointPos).magnitude;
						// On the first pinch frame pinchLength is 0, so prevLen equals len and the
						// zoom is unchanged. After that, zoom grows by how much the fingers closed
						// in; for example, going from 3 to 2.5 units apart adds 0.5.
						float prevLen = pinchLength<=0 ? len : pinchLength;
						float zoomTo = CameraManager.Get().GetZoom() + (prevLen-len);
						CameraManager.Get().SetZoomPinch( zoomTo );
						pinchLength = len;
						// Both points are read again after zooming because the same screen points
						// map to new world points, so pinchLength holds the post-zoom distance.
						pointPos = CameraManager.Get().ScreenToWorld( InputController.GetTouchPosition(0) );
						pinchPos2 = CameraManager.Get().ScreenToWorld( InputController.GetTouchPosition(1) );
						pinchLength = (pinchPos2 - pointPos).magnitude;
					}
	
					//スクロール
					Vector3 tmpSpeed = startPos - pointPos;
					// len2 is measured before Move, which takes tmpSpeed by reference. speed keeps
					// the larger offset, halved each frame, as the inertia Standby uses after
					// release.
					float len2 = tmpSpeed.sqrMagnitude;
					CameraManager.Get().Move(ref tmpSpeed);
					if( speed.sqrMagnitude < len2 )speed = tmpSpeed;
	
					dragVel += tmpSpeed.sqrMagnitude;
					dragTime += Time.deltaTime;
					speed *= 0.5f;
				}
			}
		}else{
			//ユニット詳細を表示(未選択旗の場合)
			if( dragSlot != null
			&& InterfaceManager.Get().panelUnitInfo.GetSelectSlot() == null
			&& IsPermission( ePermissionFlag.AllEnable )
			){
					InterfaceManager.Get().panelUnitMarker.SetUnitController(dragSlot.GetUnitController());
					dragSlot.SetApeal();
			}
			SetMode(eMode.Standby);
		}
	}

	void UpdateDragUnit(){
		if( InputController.GetTouch(0) )
		{
			// Once the drag is fast enough with no target yet, an alive slot becomes a deploy
			// drag, and a fielded unit that can move becomes a move drag. A unit that can do
			// neither returns to Standby.
			if( dragMarker.GetDragVelocity() >= DragMarker.velocityThreshold &&
				dragMarker.GetTargetType() == DragMarker.eTarget.None)
			{
				InterfaceManager.Get().panelUnitInfo.SetUnit(null);
				//配備
				if( dragSlot.GetStatus() == PanelSlotInfo.eStatus.InSlotAlive ){
					if( IsPermission( ePermissionFlag.AllEnable ) ||
						( IsPermission( ePermissionFlag.SetUnit ) && permissionId1 == dragSlot.GetUnitDataInfo().unit_player_mst_id ) 
					){
						dragMarker.SetUnit(dragSlot);
						dragMarker.SetTarget(DragMarker.eTarget.SetUnit);
						if( IsPermission( ePermissionFlag.SetUnit ) ) dragMarker.SetPermissoin( 0, permissionId2 );
					}
				}else{
					if( dragSlot.CanMove(false) )
					{
						if( IsPermission( ePermissionFlag.AllEnable ) ||
							( IsPermission( ePermissionFlag.MoveUnit ) && permissionId1 == dragSlot.GetUnitDataInfo().unit_player_mst_id )
						){
							dragMarker.SetUnit(dragSlot);
							dragMarker.SetTarget(DragMarker.eTarget.MoveUnit);
							dragMarker.EnableTargetOwn(true);
							SetMode(eMode.DragMove);
						}
					}else{
						SetMode(eMode.Standby);
					}
				}
			}else if( dragMarker.GetTargetType() == DragMarker.eTarget.SetUnit ){
				// During a deploy drag, the map scrolls when the finger nears the screen edge.
				DragScroll( dragMarker.GetDragPosition() );
			}else if(  dragMarker.GetDragTime() > 0.25f //ユニットを長押しして離すと情報表示
				&& InterfaceManager.Get().panelUnitInfo.GetSelectSlot() != dragSlot
				&& IsPermission( ePermissionFlag.AllEnable ) ){
				InterfaceManager.Get().panelUnitInfo.SetUnit(dragSlot);
				InterfaceManager.Get().panelUnitMarker.SetUnitController(dragSlot.GetUnitController());
			}
		}
		else
		{
			if( dragMarker.GetTargetType() != DragMarker.eTarget.None )
			{
				bool requestFinish = false;
				//リクエスト前処理
				FlagController flag = dragMarker.GetMarkFlag();
				// A settable flag under the marker sends a set packet. Otherwise, a marked unit
				// held for at least skillMarkTime sends a union packet for the skill.
				if( flag != null && flag.CanSet() && dragSlot.CanSet() ){
					if( IsPermission( ePermissionFlag.AllEnable ) ||
						( IsPermission( ePermissionFlag.SetUnit ) && permissionId2 == flag.point.flag_mst_id ) ){
						bool flighting = true;
						// In multiplayer, the request is skipped while more than one object is
						// tagged DragUnit.
						if( BattleManager.Get().IsMulti() )
						{
							GameObject[] objs = GameObject.FindGameObjectsWithTag("DragUnit");
							if( objs.Length > 1 ){
								//drag中のオブジェクトは複数存在してはならない
								flighting = false;
							}
						}
						if( flighting )
						{
							requestFinish = true;
							BattlePacketManager.Get().SendUnitSetPacket( flag, dragSlot, dragMarker.TransfarDragUnit() );
						}
					}
				//スキル発動
				}else
				{
					UnitController unit = dragMarker.GetMarkUnit();
					if( unit != null 
					&& dragMarker.checkSkillToUnitStayTime()
					&& dragSlot.CanSkill()
					&& dragMarker.GetMarkTime() >= skillMarkTime ){
						if( IsPermission( ePermissionFlag.AllEnable ) ||
							( IsPermission( ePermissionFlag.SpecialUnit ) && permissionId2 == unit.parameter.unitId ) ){

							bool flighting = true;
							if( BattleManager.Get().IsMulti() )
							{
								GameObject[] objs = GameObject.FindGameObjectsWithTag("DragUnit");
								if( objs.Length > 1 ){
									//drag中のオブジェクトは複数存在してはならない
									flighting = false;
								}
							}
							if( flighting )
							{
								requestFinish = true;
								BattlePacketManager.Get().SendUnitUnionPacket( unit, dragSlot, dragMarker.TransfarDragUnit() );
							}

						}
					}
				}
				// When no packet was sent, the dragged unit goes back to its slot.
				if( !requestFinish ){
					dragMarker.TransfarDragUnit().ReturnSlot(dragSlot);
				}
				PanelSlotInfo.SetUnselectAll(null);
			}
			SetMode(eMode.Standby);
		}
	}

	void UpdateDragMove(){
		// A move drag ends at once if the unit leaves the field or can neither use a skill nor
		// move.
		if( dragSlot.GetStatus() != PanelSlotInfo.eStatus.InField ||
			(!dragSlot.CanSkill()&&!dragSlot.CanMove(false))
		){
			SetMode(eMode.Standby);
			return;
		}
		if( InputController.GetTouch(0) )
		{
			DragScroll( dragMarker.GetDragPosition() );
		}else{
			bool requestFinish = false;
			//リクエスト前処理
			FlagController flag = dragMarker.GetMarkFlag();
			UnitController unit = dragMarker.GetMarkUnit();
			// A flag with no controller that the unit can move to starts a move from the unit's
			// current flag. Otherwise, a marked unit held long enough triggers a skill.
			if( flag != null && flag.controller==null && dragSlot.CanMove(true) ){
				//移動開始
				if( IsPermission( ePermissionFlag.AllEnable ) ||
					( IsPermission( ePermissionFlag.MoveUnit ) && permissionId1 == dragSlot.GetUnitDataInfo().unit_player_mst_id )
				){
					requestFinish = true;
					BattlePacketManager.Get().SendUnitMovePacket( dragSlot.GetUnitController().curFlag, flag, dragSlot, dragMarker.TransfarDragUnit() );
				}
			//スキル発動(ターゲット)
			}else if( unit != null
				&& dragMarker.checkSkillToUnitStayTime()
				&& dragSlot.CanSkill()
				&& dragMarker.GetMarkTime() >= skillMarkTime ){
				if( IsPermission( ePermissionFlag.AllEnable ) ||
					( IsPermission( ePermissionFlag.SpecialUnit ) && permissionId1 == dragSlot.GetUnitDataInfo().unit_player_mst_id )
				){
					requestFinish = true;
					BattlePacketManager.Get().SendUnitUnionPacket( unit, dragSlot, dragMarker.TransfarDragUnit() );
				}
			}
			if( !requestFinish ){
				// When no request was sent, the dragged unit goes back to the unit's map position.
				dragMarker.TransfarDragUnit().ReturnPosition(dragSlot.GetUnitController().myTransform.position);
			}
			PanelSlotInfo.SetUnselectAll(null);
			SetMode(eMode.Standby);
		}
	}
	
	void UpdateDragVoice(bool enableOp ){
		if( InputController.GetTouch(0) )
		{
			// The icon becomes a dragged voice once the drag is fast enough. The mission call is
			// skipped when no BattleManager exists.
			if( dragMarker.GetTargetType() == DragMarker.eTarget.None ){

				if( dragMarker.GetDragVelocity() >= DragMarker.velocityThreshold )
				{
					InterfaceManager.Get().StartVoiceDrag( dragVoice );

					dragVoice.AnimPlay( "BattleVoiceDrag" );
					dragMarker.SetVoice(dragVoice);
					dragMarker.SetTarget(DragMarker.eTarget.SetVoice);

					if( BattleManager.Get()!=null ) BattleManager.Get().MissionUpdatePoittoVoice();
				}
			}
			else if( enableOp )
			{
				DragScroll( dragMarker.GetDragPosition() );
			}
		}
		else
		{
			if( dragMarker.GetTargetType() == DragMarker.eTarget.None ){
				dragVoice.AnimPlay( "BattleVoiceBack" );
				// dragVoice is set to null first so that SetMode(Standby) does not destroy the
				// icon that is playing its return animation.
				dragVoice = null;
			}else{
				// Otherwise, the voice is requested at the world point under the mouse.
				Vector3 worldPos = CameraManager.Get().ScreenToWorld( Input.mousePosition );
				InterfaceManager.Get().RequestVoice( dragMarker.GetVoice(), worldPos );
			}
			SetMode(eMode.Standby);
		}
	}

	void SetMode( eMode next )
	{
		// Re-entering the current mode does nothing, so the Standby cleanup runs only on a real
		// change.
		if( mode==next )return;
		mode = next;
		pinchFlag = false;
		pinchLength = 0;

		if( mode == eMode.Standby ){
			InterfaceManager.Get().panelUnitInfo.SetUnit(null);
			if( dragMarker!=null )Destroy(dragMarker.gameObject);
			InterfaceManager.Get().RefreshVoiceList(); //ロックアイコンのリフレッシュ
			dragMarker = null;
			dragSlot = null;
			if( dragVoice != null ) Destroy(dragVoice.gameObject);
			dragVoice = null;
		}
	}

	void DragScroll( Vector3 pos2d )
	{
		// Edge scrolling works only with no restriction set. The edge box is 160 by 320 around a y
		// offset of 70. For example, x = 200 scrolls right at (200-160)/100*5 = 2 units per
		// second.
		if( !IsPermission( ePermissionFlag.AllEnable ) ) return;
		const float sideSpace = 60;
		Vector2 limit2d = new Vector2( 220-sideSpace, 380-sideSpace );
		const float scrollSpeed = 5f;
		Vector3 map2v = Vector3.zero;
		if( Mathf.Abs( pos2d.x) >= limit2d.x ){
			map2v.x = (Mathf.Abs(pos2d.x)-limit2d.x) / 100f * (pos2d.x>0 ? scrollSpeed : -scrollSpeed) * Time.deltaTime;
		}
		if( Mathf.Abs( pos2d.y - 70 ) >= limit2d.y ){
			map2v.y = (Mathf.Abs(pos2d.y-70)-limit2d.y) / 100f * (pos2d.y>0 ? scrollSpeed : -scrollSpeed) * Time.deltaTime;
		}
		CameraManager.Get().Move(ref map2v);
	}

	/// <summary>
	/// Touches are read as mouse buttons, so button 1 stands for the second finger in pinch checks.
	/// </summary>
	public static bool GetTouchDown( int btnIdx ){
		return Input.GetMouseButtonDown(btnIdx);
	}

	public static bool GetTouch( int btnIdx ){
		return Input.GetMouseButton(btnIdx);
	}

	/// <summary>
	/// Prefers the real touch at that index when there is one, and falls back to the mouse position
	/// otherwise.
	/// </summary>
	public static Vector3 GetTouchPosition( int btnIdx = 0 ){
		return 	 (btnIdx < Input.touchCount ? 
					(Vector3)Input.touches[btnIdx].position 
				: 	 Input.mousePosition );
	}

}
