/*
 * Drives an orthographic battle camera through a per-frame mode state machine. It also runs timed
 * zoom and shake, clamps drags to a play area, and converts points between the main, 2D GUI and
 * front cameras. Each Update first runs CommonUpdate, which advances shake and zoom and writes
 * camPosition plus the shake offset to the transform; the handler for the current mode runs after
 * that. SetZoom only records start and goal values, and CommonUpdate interpolates camPosition and
 * camOrthographicSizeY between them. Initialize sets the area size and the zoom limit, and it uses
 * the camera transform that Awake sets up.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraManager : MonoBehaviour
{
	public enum eMode
	{
		ReadyView,
		GateView,
		BattleView,
		Skill,
		Boss,
	};

	public GameObject cameraObj;
	public Camera cameraMain;
	public Camera camera2D;
	public Camera cameraFront3D;
	public Camera cameraFront2D;

	eMode		camMode;
	eMode		camPreMode;
	int			camSubMode;
	int			camCounterI;
	float		camCounter;
	const float orthoYPinchMin = 3.5f;
	const float orthoYPinchMax = 8.0f;
	float orthoYDefault = 8;
	float orthoYMax = 6.5f;
	const float orthoYMin = 1.5f;
	public readonly float orthoYGoal = 3.5f;
	public readonly float orthoYDrag = 5.5f;
	public readonly float orthoYDefCnst = 4.5f;
	const float orthoYBG = 4.5f;	// 背景スケール適用時の基準値
	public float m_DebugShakeTime = 1.0f;
	public float m_DebugShakeScale = 1.0f;
	public float m_DebugZoomOrthoY = 4.5f;

	Transform	camTransform;
	Vector3		camPosition;
	float camOrthographicSizeX;
	float camOrthographicSizeY;
	float moveScreenX;
	float moveScreenY;

	bool	shakeFlag;
	float	shakeCountMax = 1.0f;
	float	shakeCount;
	float	shakeScale = 1.0f;
	float shakePower = 0.2f;
	float shakeCycle1 = 5000.0f;
	float shakeCycle2 = 13000.0f;
	float shakeCycle2Scale = 0.1f;

	bool zoomFlag;
	Vector3 zoomCenter;
	Vector3 zoomPreCenter;
	float zoomOrthoY;
	float zoomPreOrthoY;
	eZoomType zoomType;
	float zoomCount;
	float zoomCountMax;

	UnitController targetUnit = null;

	float fWAITGATETIME = 2.0f;
	float m_fWaitGateCount;
	Vector3 gatePreCenter;

	Vector3 firstWaveLastPos = new Vector3();
	List<GateController> sectionGateList;

	public bool m_DebugShakeFlag;
	public bool m_DebugZoom;

	static CameraManager _inst = null;
	public static CameraManager Get()
	{
		return _inst;
	}

	void Awake()
	{
		// Only the first instance is registered for Get, but every instance still runs the setup
		// below.
		if( _inst == null )
		{
			_inst = this;
		}

		SetCamMode (eMode.BattleView);
		camTransform = cameraObj.transform;
		camPosition = camTransform.position;

		SetOrthographisSize (orthoYDefault);

		shakeFlag = false;
		zoomFlag = false;
		// The zoom goal starts at the current size, so GetZoom reports the default before any zoom
		// runs.
		zoomOrthoY = camOrthographicSizeY;
	}

	// ゲームシーン初期化時に要請
	public void Initialize(float screenx, float screeny, bool zoomMax)
	{
		moveScreenX = screenx;
		moveScreenY = screeny;

		// orthoYMax is the half-height that shows the whole area, with half-width turned into
		// half-height by 1136/640. For a 20 by 12 area that is max(6, 10 × 1.775) = 17.75.
		orthoYMax = Mathf.Max( moveScreenY * 0.5f, moveScreenX * 0.5f * 1136f / 640f );
		if( zoomMax )
		{
			SetOrthographisSize (orthoYMax);
		}
		else
		{
			SetOrthographisSize (orthoYDefault);
		}

		// カメラの座標再調整
		Vector3 delta = Vector3.zero;
		// A zero-delta Move pulls the camera back inside the new area, as long as no zoom is
		// running.
		Move (ref delta);
	}

	void Update()
	{
		// Zooms that a mode handler starts with a nonzero time begin moving on the next frame,
		// because CommonUpdate has already run.
		CommonUpdate ();

		switch (camMode)
		{
		case eMode.GateView:
			UpdateGateView ();
			break;
		case eMode.BattleView:
			UpdateBattleView ();
			break;
		case eMode.Skill:
			UpdateSkill ();
			break;
		case eMode.Boss:
			UpdateBoss ();
			break;
		}

		// These inspector flags fire once and then clear themselves.
		if (m_DebugShakeFlag) {
			SetShake (m_DebugShakeTime, m_DebugShakeScale);
			m_DebugShakeFlag = false;
		}

		if (m_DebugZoom) {
			SetZoom (m_DebugZoomOrthoY);
			m_DebugZoom = false;
		}
	}

	void CommonUpdate()
	{
		Vector3 shakeDelta = Vector3.zero;
		if( shakeFlag )
		{
			shakeCount -= Time.deltaTime;
			if( shakeCount > 0.0f )
			{
				// Amplitude fades linearly to zero. Two sines at 5000 and 13000 degrees per second
				// are added, the second at a tenth of the strength. At the start with scale 1 the
				// peak y offset is 0.2 × 1.1 = 0.22.
				float scale = shakeCount / shakeCountMax;
				shakeDelta.y += shakePower * scale * Mathf.Sin ((shakeCycle1 * Mathf.Deg2Rad) * shakeCount) * shakeScale;
				shakeDelta.y += shakePower * scale * shakeCycle2Scale * Mathf.Sin ((shakeCycle2 * Mathf.Deg2Rad) * shakeCount) * shakeScale;
			}
			else
			{
				shakeFlag = false;
			}
		}

		if( zoomFlag )
		{
			zoomCount -= Time.deltaTime;
			if( zoomCount > 0.0f )
			{
				// scale runs from 1 down to 0 and is the weight of the start value. With
				// FirstStart, halfway gives 0.5³ = 0.125, so 87.5% of the change is already done.
				// With SlowStart, halfway gives 0.5, with easing at both ends. Extra ignores scale
				// and closes 10% of the remaining gap each frame.
				float scale = zoomCount / zoomCountMax;

				switch( zoomType )
				{
				case eZoomType.FirstStart:
					// 3次上げ
					scale *= scale * scale;

					camOrthographicSizeY = zoomPreOrthoY * scale + zoomOrthoY * ( 1.0f - scale );
					camPosition = zoomPreCenter * scale + zoomCenter * ( 1.0f - scale );
					break;
				case eZoomType.SlowStart:
					scale = ( 1.0f - Mathf.Cos(scale * Mathf.PI) ) * 0.5f;
					camOrthographicSizeY = zoomPreOrthoY * scale + zoomOrthoY * ( 1.0f - scale );
					camPosition = zoomPreCenter * scale + zoomCenter * ( 1.0f - scale );
					break;
				case eZoomType.Extra:
					camOrthographicSizeY += ( zoomOrthoY - camOrthographicSizeY ) * 0.1f;
					camPosition += ( zoomCenter - camPosition ) * 0.1f;
					break;
				}
			}
			else
			{
				// At the end the size snaps to the goal. The position snaps too, except for Extra,
				// which keeps wherever its last step left it.
				zoomFlag = false;
				camOrthographicSizeY = zoomOrthoY;
				if( zoomType != eZoomType.Extra )
				{
					camPosition = zoomCenter;
				}
			}
			SetOrthographisSize (camOrthographicSizeY);
		}

		// The shake offset is added only to the transform and never stored in camPosition, so the
		// camera settles back once shaking stops.
		camTransform.position = camPosition + shakeDelta;
	}

	void UpdateGateView()
	{
		// This counter uses the battle delta time, while sub-mode 3 below uses Time.deltaTime.
		camCounter += BattleManager.Get ().GetDeltaTime ();

		switch (camSubMode)
		{
			// Init
		case 0:
			// On the first frame of GateView, this saves the center to return to later and orders
			// the section gates by ascending pattern id.
			gatePreCenter = camPosition;
			camSubMode = 1;
			
			// 1章ゲートを選ぶ
			sectionGateList = EnemyManager.Get ().GetSectionGateControllerList();
			
			// 表示順に並び替える
			sectionGateList.Sort((GateController a, GateController b) =>
			                     {
				return a.getPatternId() - b.getPatternId();
			});
			
			GateController firstGate = EnemyManager.Get ().GetSectionGateControllerFirst();
			if( firstGate != null )
			{
				firstWaveLastPos = firstGate.GetPosition();
			}
			else
			{
				firstWaveLastPos = camPosition;
			}
			break;
		case 1:
			// ゲートドロップ
			if( camCounterI < sectionGateList.Count )
			{
				// In a tutorial, each gate appears and gets a 1-second zoom, and sub-mode 2 waits
				// 2 seconds before the next index. Otherwise the camera zooms out and sub-mode 3
				// shows all gates at once.
				if( Singleton<TutorialManager>.GetInstance().IsTutorial() )
				{
					GateController gate = sectionGateList[camCounterI];
					gate.AppearGate();
					SetZoom (orthoYGoal, gate.GetPosition(), 1.0f, eZoomType.SlowStart, true);
					camSubMode = 2;
				}
				else
				{
					// チュートリアルでないの場合はもう全部見せる
					SetZoomMax( 1.0f, CameraManager.eZoomType.FirstStart );
					m_fWaitGateCount = 0.0f;
					camSubMode = 3;
				}
			}
			else
			{	// 次のモードへ移行
				// When no gates remain, the view zooms to the goal if the section count is 0, or
				// back to the saved center otherwise. The mode change does not cancel that zoom.
				bool isFirstGate = EnemyManager.Get ().GetSectionCnt() == 0;
				GoalController goal = StageManager.Get().GetGoalController();
				Vector3 firstPos = new Vector3( goal.point.posx, goal.point.posy, 0);
				
				SetZoom( orthoYDefault, isFirstGate ? firstPos : gatePreCenter, 1.0f, eZoomType.SlowStart, true );
				SetCamMode( eMode.BattleView );
			}
			break;
		case 2:
			if( camCounter >= 2.0f )
			{
				// Subtracting 2 rather than zeroing carries leftover time over into the next
				// gate's wait.
				camCounter -= 2.0f;
				camSubMode = 1;
				camCounterI++;
			}
			break;
	
		case 3:
			// 連続ゲート出現からのズームアウト
			m_fWaitGateCount += Time.deltaTime;
			if( m_fWaitGateCount >= fWAITGATETIME)
			{
				for (int i = 0; i < sectionGateList.Count; i++)
				{
					GateController gate = sectionGateList[i];
					gate.AppearGate();
				}
				// 次のステップ：ゲートカウンターをリセットしてwaitより再開
				m_fWaitGateCount = 0.0f;
				camCounter = 0.0f;
				// Moving the index past the end of the list means sub-mode 1 takes the exit branch
				// on its next pass.
				camCounterI += sectionGateList.Count;
				camSubMode = 2;
			}
			break;
		}
	}

	void UpdateBattleView()
	{
	}

	void UpdateSkill()
	{
		// Skill mode ends as soon as the target is gone or leaves the Special state.
		if( targetUnit == null || targetUnit.GetState() != eUnitState.Special )
		{
			CancelSkillMode ();
		}
	}

	void UpdateBoss()
	{
	}

	public void SetOrthographisSize(float size_y)
	{
		camOrthographicSizeY = size_y;
		// The half-width uses a fixed 640:1136 aspect, so a half-height of 8 gives about 4.51.
		camOrthographicSizeX = camOrthographicSizeY * 640.0f / 1136.0f;
		cameraMain.orthographicSize = camOrthographicSizeY;

		// 背景を大きくする対策
		if( StageManager.Get() != null )
		{
			// The background is scaled relative to 4.5, so a size of 6.5 gives a far scale of
			// about 1.44.
			StageManager.Get().SetFarScale( camOrthographicSizeY / orthoYBG );
		}
	}

	// カメラ調整につかう, fitCenter は同値に指定する処理が通るかどうか
	void AdjustScreen(ref Vector3 center, float orthoX, float orthoY, bool fitCenter = true)
	{
		// X方向
		if( orthoX*2.0f < moveScreenX )
		{
			// When the view is narrower than the area, the center is clamped so both edges stay
			// inside it. For a width of 20 and orthoX 4.5, x is limited to 4.5 through 15.5.
			center.x = Mathf.Clamp (center.x, orthoX, moveScreenX - orthoX);

			if( !fitCenter )
			{
				// ポジションは前回値に向かって制限する
				float ortho = orthoX * 0.5f;
				// With fitCenter false, a target more than half of orthoX from the current camera
				// is pulled that far toward it. With orthoX 4, camera x 10 and target 5, the
				// target becomes 7.
				if( center.x + ortho < camPosition.x)
				{
					center.x = center.x + ortho;
				}
				if( center.x - ortho > camPosition.x)
				{
					center.x = center.x - ortho;
				}
			}
		}
		else
		{
			// If the view covers the whole width, the camera is simply centered on the area.
			center.x = moveScreenX * 0.5f;
		}

		// Y方向
		if( orthoY*2.0f < moveScreenY )
		{
			center.y = Mathf.Clamp (center.y, orthoY, moveScreenY - orthoY);

			if( !fitCenter )
			{
				// ポジションは前回値に向かって制限する
				float ortho = orthoY * 0.5f;
				if( center.y + ortho < camPosition.y)
				{
					center.y = center.y + ortho;
				}
				if( center.y - ortho > camPosition.y)
				{
					center.y = center.y - ortho;
				}
			}
		}
		else
		{
			center.y = moveScreenY * 0.5f;
		}
	}

	public void SetCamMode(eMode mode)
	{
		if( StageManager.Get() != null )
		{
			StageManager.Get().ReqFade (StageManager.eFadeType.Skill, 1.0f);
		}

		// The previous mode is kept for CanMoveInZoom. Sub-mode, counters and target are reset, so
		// callers must set a target after this call.
		camPreMode = camMode;
		camMode = mode;
		camSubMode = 0;
		camCounter = 0.0f;
		camCounterI = 0;
		targetUnit = null;
	}

	public void SetSkillMode(UnitController unit)
	{
		SetCamMode (eMode.Skill);
		targetUnit = unit;

		StageManager.Get().ReqFade (StageManager.eFadeType.Skill, 0.3f);
	}

	public void CancelSkillMode()
	{
		targetUnit = null;

		StageManager.Get().ReqFade (StageManager.eFadeType.Skill, 1.0f);

		// バトルスタートの処理
		SetCamMode( eMode.BattleView );
		// Because camPreMode is now Skill, CanMoveInZoom is true, so drags keep moving the camera
		// and its zoom targets during this return zoom.
		SetZoom( orthoYDefault, camPosition, 1.0f, eZoomType.FirstStart, true);
	}

	public void SetBossMode( UnitController unit )
	{
		SetCamMode (eMode.Boss);
		targetUnit = unit;

		// The boss zoom is a fixed half-height of 3.8. SetZoom stores the current camPosition in
		// zoomPreCenter for EndBossMode.
		SetZoom (3.8f, targetUnit.myTransform.position, 1.0f, eZoomType.FirstStart, true);
	}

	public void EndBossMode()
	{
		if( targetUnit != null )
		{
			targetUnit = null;
		}

		SetCamMode (eMode.BattleView);
		// zoomPreCenter holds the position from before the boss zoom, or the latest position if
		// Move ran after that zoom ended.
		SetZoom (orthoYDefault, zoomPreCenter, 1.0f, eZoomType.FirstStart, true);
	}

	public void Move(ref Vector3 delta)
	{
		Vector3 nextPosition = camPosition;
		if( !zoomFlag || CanMoveInZoom() )
		{
			// delta is both input and output. On return it holds the movement actually applied
			// after clamping, or zero if movement is blocked during a zoom.
			nextPosition = camPosition + delta;
			AdjustScreen (ref nextPosition, camOrthographicSizeX, camOrthographicSizeY, true);
			delta = nextPosition - camPosition;
			camTransform.position += delta;
			camPosition = nextPosition;
		}
		else
		{
			delta = Vector3.zero;
		}

		if( zoomFlag ) {
			// During a zoom, the start center (and the goal, when allowed) shifts with the drag so
			// the interpolation follows it. Without a zoom, zoomPreCenter tracks the current
			// position.
			zoomPreCenter += delta;
			AdjustScreen (ref zoomPreCenter, camOrthographicSizeX, camOrthographicSizeY, true);
			if( CanMoveInZoom() )
			{
				zoomCenter += delta;
				AdjustScreen (ref zoomCenter, camOrthographicSizeX, camOrthographicSizeY, true);
			}
		} else {
			zoomPreCenter = nextPosition;
		}
	}

    public bool CanMoveInZoom()
    {
        // This is true only in a BattleView entered directly from Skill mode.
        return ( camMode == eMode.BattleView && camPreMode == eMode.Skill );
    }

	public void SetShake(float time, float scale)
	{
		// A running shake is replaced only by one of equal or greater scale; a weaker request is
		// dropped, including its time.
		if( shakeFlag && shakeScale > scale )
		{
			// ショックの強さが違うときは、強いほうを尊重する
			return;
		}

		shakeFlag = true;
		shakeCountMax = shakeCount = time;

		shakeScale = scale;
	}

	public void SetZoom(float size, Vector3 center, float time = 1.0f, eZoomType type = eZoomType.FirstStart, bool fitCenter = true)
	{
		zoomFlag = true;
		zoomPreOrthoY = camOrthographicSizeY;
		// The goal is clamped to the range 1.5 through orthoYMax, so a request of 0.5 becomes 1.5.
		zoomOrthoY = Mathf.Clamp( size, orthoYMin, orthoYMax );
		zoomCenter = center;
		zoomPreCenter = camPosition;
		zoomCenter.z = 0.0f;
		zoomType = type;
		zoomCount = zoomCountMax = time;

		// ある特定の時は補正がかからない
		float orthoX = zoomOrthoY * 640.0f / 1136.0f;
		// The center is fitted using the goal size, not the current size.
		AdjustScreen (ref zoomCenter, orthoX, zoomOrthoY, fitCenter);

		// A time of zero or less applies the zoom at once; any other time is interpolated by
		// CommonUpdate.
		if( time <= 0.0f )
		{	// 時間が０は、即時
			zoomFlag = false;
			camOrthographicSizeY = zoomOrthoY;
			camPosition = zoomCenter;
			SetOrthographisSize (camOrthographicSizeY);
		}
	}

	public void SetZoom(float size)
	{
		SetZoom (size, camPosition);
	}

	public	void SetZoomMax(float time = 1.0f, eZoomType type = eZoomType.FirstStart)
	{
		SetZoom (orthoYMax, camPosition, time, type);
	}

    public	void ResetZoom(float time = 1.0f, eZoomType type = eZoomType.FirstStart, bool resetPosition = true )
    {
        // This argument is evaluated before SetZoom overwrites zoomPreCenter, so it returns to the
        // center from before the last zoom.
        SetZoom( orthoYDefault, resetPosition ? zoomPreCenter : camPosition, time, type );
    }

	public void SetZoomPinch(float size)
	{
		// Pinch sizes are limited to the range 3.5 through the smaller of 8 and orthoYMax. The
		// result becomes the new default for later resets and is applied immediately.
		float orthoYMaxPinch = Mathf.Min( orthoYPinchMax, orthoYMax );
		size = Mathf.Clamp (size, orthoYPinchMin, orthoYMaxPinch);
		orthoYDefault = size;
		SetZoom (size, camPosition, 0.0f);
	}

	public void SetZoomDrag()
	{
		SetZoom (orthoYDrag, camPosition, 0.2f);
	}

	public void ZoomByUnitSize( UnitController pTarget, float fMultiplier = 1.0f )
	{
		if( pTarget == null )
		{
			return;
		}
		float unitRadius = 0;
		UnitCollision[] collisions = pTarget.parameter.collision_list;
		for( int i = 0; i < collisions.Length; ++i )
		{
			// The largest collision radius is doubled and used as the half-height. Radii 0.5 and
			// 1.2 give 2.4, and an empty list gives 0, which SetZoom raises to 1.5.
			if( unitRadius < collisions[ i ].data.rad )unitRadius = collisions[ i ].data.rad;
		}
		unitRadius = unitRadius * 2.0f;
		SetZoom( unitRadius * fMultiplier, pTarget.myTransform.position );
	}

	public Vector3 ScreenToWorld(Vector3 screenPos)
	{
		return cameraMain.ScreenToWorldPoint (screenPos);
	}

	public Vector3 ScreenToGUI(Vector3 screenPos)
	{
		return camera2D.ScreenToWorldPoint (screenPos);
	}

	public Vector3 WorldToGUI(Vector3 worldPos)
	{
		Vector3 screenPos = cameraMain.WorldToScreenPoint (worldPos);
		// Screen z is zeroed so only the x and y pixel position carry over to the other camera.
		screenPos.z = 0.0f;
		return camera2D.ScreenToWorldPoint (screenPos);
	}

	public Vector3 GUIToWorld(Vector3 guiPos)
	{
		Vector3 screenPos = camera2D.WorldToScreenPoint (guiPos);
		screenPos.z = 0.0f;
		return cameraMain.ScreenToWorldPoint (screenPos);
	}

	public Vector3 GUIToWorldFront(Vector3 guiPos)
	{
		Vector3 screenPos = camera2D.WorldToScreenPoint (guiPos);
		screenPos.z = 0.0f;
		return cameraFront3D.ScreenToWorldPoint (screenPos);
	}

	public Vector3 WorldToWorldFront(Vector3 pos)
	{
		Vector3 screenPos = cameraMain.WorldToScreenPoint (pos);
		screenPos.z = 0.0f;
		Vector3 worldPos = cameraFront3D.ScreenToWorldPoint (screenPos);
		worldPos.z = 0.0f;

		return worldPos;
	}

	public Vector3 WorldFrontToWorld(Vector3 pos)
	{
		Vector3 screenPos = cameraFront3D.WorldToScreenPoint (pos);
		screenPos.z = 0.0f;
		Vector3 worldPos = cameraMain.ScreenToWorldPoint (screenPos);
		worldPos.z = 0.0f;
		
		return worldPos;
	}

	public eMode GetCamMode()
	{
		return camMode;
	}

	public Camera GetCameraMain()
	{
		return cameraMain;
	}

	public Camera GetCameraFront3D()
	{
		return cameraFront3D;
	}

	public Camera GetCameraFront2D()
	{
		return cameraFront2D;
	}

	public Camera GetCamera2D()
	{
		return camera2D;
	}

	public Transform GetCameraTransform()
	{
		return camTransform;
	}

	public Vector3 GetCameraPosition()
	{
		// This includes the shake offset, unlike the internal camPosition.
		return camTransform.position;
	}

	public float GetZoom()
	{
		// This returns the zoom goal, not the size reached so far in the interpolation.
		return zoomOrthoY;
	}

	public float GetDefaultZoom()
	{
		return orthoYDefault;
	}

	public Vector3 GetZoomCenter()
	{
		return zoomCenter;
	}

	public bool IsZoom()
	{
		return zoomFlag;
	}

	public UnitController GetTargetUnit()
	{
		return targetUnit;
	}

    public enum eSubMode
    {
        INIT_CAMPOS,
        DROPGATE,
        ITERATE_NEXT,
        WAIT_DROPGATE
    };

    public enum eZoomType
    {
        FirstStart,
        SlowStart,
        Extra
    };
};
