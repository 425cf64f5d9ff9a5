/*
 * Builds and animates one character on the home screen. createInstance makes the object and starts
 * asynchronous loads of the model, voice and motion clips; Update polls them, instantiates the
 * model once ready, adds each clip as it arrives, and after all are in creates an info object with
 * a shadow and starts the StateMachine. From then on each frame updates the state machine and
 * eases rotation, position and throw scale toward targets set by public methods such as Seek,
 * Throw and setDirection. The info root is static and shared by every instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HomeCharacterController:MonoBehaviour
{
	private List<ResourceData> m_MotionData = new List<ResourceData>();
	/// <summary>
	/// Parallel to m_MotionData and m_MotionName: one index describes one clip's load, its name and
	/// whether it has been added.
	/// </summary>
	private List<bool> m_IsSetMotion = new List<bool>();
	private List<string> m_MotionName = new List<string>();
	
	/// <summary>
	/// Static, so every instance parents its info object under the last non-null root passed to
	/// createInstance.
	/// </summary>
	private static Transform m_CharacterInfoRoot;
	private Transform m_CharacterInfo;
	public BoxCollider m_Collider;
	public UISprite m_EmotionMarker;
	
	private ResourceData m_ModelData;
	private bool m_IsSetModel = false;
	private GameObject m_Model;
	public int m_CreateID;
	private int m_UnitMstID;
	public HomeController.eUnit m_PositionType;
	private Animation m_CharacterAnimation;
	private Transform m_CharacterTransform;
	private StateMachine m_StateMachine;
	private bool m_IsSetStateMachine = false;
	
	private eHomeCharacterDirection m_Direction = eHomeCharacterDirection.Front;
	private float m_Rotation = 0.0f;
	
	private float m_TargetPosition = 0.0f;
	private float m_MoveSpeed = 1.0f;
	private bool	m_IsMove = false;
	
	private float m_TargetScale = 0.0f;
	private float m_TargetBaseScale = 0.0f;
	
	private float m_TargetThrowScale = 0.0f;
	private Vector3 m_TargetThrowPos;
	private bool	m_IsThrow = false;
	
	private float m_ThrowCnt = 0.0f;

	/// <summary>
	/// True only once both the model and the state machine are set.
	/// </summary>
	public bool IsSetModel()
	{
		if( m_IsSetModel == true )
		{
			return m_IsSetStateMachine;
		}
		return m_IsSetModel;
	}

	public GameObject m_shadow;

	void Update()
	{
		if( m_ModelData != null && m_ModelData.m_is_ready == true && m_IsSetModel == false )
		{
			setUnitModel();
			m_IsSetModel = true;
		}
		
		// If no motion entries were queued, this block never runs, so the state machine and the
		// per-frame updates never start.
		if( m_IsSetModel == true && m_MotionData.Count > 0 && m_IsSetStateMachine == false )
		{
			var ac = m_Model.GetComponent<Animation>();
			for( int i = 0; i < m_MotionData.Count; i ++ )
			{
				ResourceData data = m_MotionData[i];
				if( data != null && data.m_is_ready == true && m_IsSetMotion[i] == false )
				{
					AnimationClip clip = (AnimationClip)data.m_data;
					ac.cullingType = AnimationCullingType.AlwaysAnimate;
					clip.wrapMode = WrapMode.Loop;
					ac.AddClip( clip, m_MotionName[i] );
					m_IsSetMotion[i] = true;
					// The first queued clip, which is the wait clip when it exists, starts looping
					// as soon as it is added.
					if( i == 0 )
					{
						ac.Play ( m_MotionName[i] );
					}
				}
			}
			
			int count = 0;
			for( int i = 0; i < m_IsSetMotion.Count; i ++ )
			{
				if( m_IsSetMotion[i] == true )
				{
					count ++;
				}
			}
			
			// Completion is recounted each frame; only when every queued clip has been added does
			// the setup below run, and only once, because m_IsSetStateMachine then blocks the
			// enclosing block.
			if( count == m_IsSetMotion.Count )
			{
				m_StateMachine = new StateMachine();
				GameObject newObject = new GameObject();
				newObject.name = m_CreateID.ToString();
				m_CharacterInfo = newObject.transform;
				m_CharacterInfo.parent = m_CharacterInfoRoot;
				m_CharacterInfo.localPosition = new Vector3( 0, 0, 0);
				m_CharacterInfo.localScale = new Vector3( 1, 1, 1 );

				// Shadowの生成
				GameObject w_ShadowObject = (GameObject)UnityEngine.Object.Instantiate( Resources.Load( "2D/Prefab/Home/HomeCharactorShadow" ) );
				w_ShadowObject.transform.parent = m_CharacterInfo;
				w_ShadowObject.transform.localPosition = new Vector3( 0, -2, 0);
				w_ShadowObject.transform.localScale = new Vector3( 100, 15, 0);

				m_shadow = w_ShadowObject;
				
				m_StateMachine.Initialize(this);
				m_IsSetStateMachine = true;
				LocationPosition();
			}
		}
		
		// Runs only after setup; the easing methods below use m_CharacterTransform, which exists
		// from the model step on.
		if( m_StateMachine != null )
		{
			m_StateMachine.Update();
			UpdateDirection();
			UpdatePosition();
			UpdateScale();
		}
	}

	public static GameObject createInstance( GameObject infoRoot, GameObject collider , int unitMstID, int createID, long dataID = 0)
	{
		// ゲームオブジェクトを生成して、コンポーネントを追加する。
		GameObject gameObject = new GameObject();
		gameObject.name = createID.ToString();
		
		if( infoRoot != null )
		{
			m_CharacterInfoRoot = infoRoot.transform;
		}
		
		HomeCharacterController component = gameObject.AddComponent<HomeCharacterController>();
		component.createCharacter( unitMstID, createID, dataID, collider.GetComponent<BoxCollider>() );
		
		return gameObject;
	}
	
	private void createCharacter( int unitMstID, int createID, long dataID, BoxCollider collider )
	{
		m_UnitMstID = unitMstID;
		m_CreateID = createID;
		m_Collider = collider;
		m_Collider.name = dataID.ToString();
		// createID doubles as the position slot; the same number indexes the UnitCreatePosition
		// tables and picks offsets in UpdateScale and bounds in IsOutOfScreen.
		m_PositionType = (HomeController.eUnit)createID;
		
		PlayerMstUnit unitData = DataManager.unit.GetPlayerUnit( unitMstID);
		UnitMstInfo unitMstInfo = unitData.unit_info;
		ResourceManager rm = Singleton<ResourceManager>.GetInstance();
		string modelName = unitData.GetModelName();
		m_ModelData = rm.LoadAssetbundle( modelName, null, eResourceTag.None, true);

		if (string.IsNullOrEmpty(unitData.GetVoiceSpName()) == false) 
		{
			rm.ReqLoadAssetbundle( unitData.GetVoiceSpName(), null, eResourceTag.None, true) ;
		}
		
		MotionInfo data = DataManager.unit.GetMotionInfo( unitMstInfo.motion_mst_id );
		if( data != null )
		{
			// Each present motion field adds one entry to all three lists, named after its
			// eUnitMotion value so PlayMotion can find the clip by that name.
			string motionName = "Motion/"+data.bone_name+"_";
			if( data.wait_normal != null )
			{
				m_MotionData.Add( rm.LoadAssetbundle( motionName+data.wait_normal, null, eResourceTag.None, true) );
				m_MotionName.Add(eUnitMotion.WaitNormal.ToString());
				m_IsSetMotion.Add( false );
			}
			if( data.move != null )
			{
				m_MotionData.Add( rm.LoadAssetbundle( motionName+data.move, null, eResourceTag.None, true) );
				m_MotionName.Add(eUnitMotion.Move.ToString());
				m_IsSetMotion.Add( false );
			}
			if( data.atk_normal != null )
			{
				m_MotionData.Add( rm.LoadAssetbundle( motionName+data.atk_normal, null, eResourceTag.None, true) );
				m_MotionName.Add(eUnitMotion.AttackNormal.ToString());
				m_IsSetMotion.Add( false );
			}
			if( data.rise != null )
			{
				m_MotionData.Add( rm.LoadAssetbundle( motionName+data.rise, null, eResourceTag.None, true) );
				m_MotionName.Add(eUnitMotion.Rise.ToString());
				m_IsSetMotion.Add( false );
			}
			if( data.atk_normal != null )
			{
				m_MotionData.Add( rm.LoadAssetbundle( motionName+data.atk_normal, null, eResourceTag.None, true) );
				m_MotionName.Add(eUnitMotion.AttackNormal.ToString());
				m_IsSetMotion.Add( false );
			}
			if( data.hold != null )
			{
				m_MotionData.Add( rm.LoadAssetbundle( motionName+data.hold, null, eResourceTag.None, true) );
				m_MotionName.Add(eUnitMotion.Hold.ToString());
				m_IsSetMotion.Add( false );
			}
			if( data.ready != null )
			{
				m_MotionData.Add( rm.LoadAssetbundle( motionName+data.ready, null, eResourceTag.None, true) );
				m_MotionName.Add(eUnitMotion.Ready.ToString());
				m_IsSetMotion.Add( false );
			}

		}
		// The model is turned 180 degrees, which matches the Front target used by UpdateDirection.
		m_Rotation = 180;
	}
	
	private void setUnitModel()
	{
		UnitMstInfo unitInfo = DataManager.unit.GetUnit( eUnitType.Player, m_UnitMstID );
		m_Model = (GameObject)GameObject.Instantiate( m_ModelData.m_data);
		m_CharacterTransform = m_Model.gameObject.transform;
		m_CharacterTransform.parent = transform;
		m_CharacterTransform.Rotate( new Vector3( 0, m_Rotation, 0) );
		m_CharacterTransform.localPosition = HomeCharacterDefine.UnitCreatePosition[(int)m_PositionType];
		m_CharacterTransform.localScale = new Vector3( unitInfo.scale, unitInfo.scale, unitInfo.scale );
		// Only the LeftUnit slot gets the looping particle effect.
		if( IsMyPartyUnit() == false )
		{
			setEffect();
		}
		m_CharacterAnimation = m_Model.GetComponent<Animation>();
		m_TargetBaseScale = unitInfo.scale;
	}
	
	public void PlayMotion( eUnitMotion motion , bool isLoop = false)
	{
		if( m_CharacterAnimation != null )
		{
			// Cross-fades over 0.3 seconds to the clip registered under the motion's name; the
			// wrap mode is set after the fade starts.
			m_CharacterAnimation.CrossFade(motion.ToString(), 0.3f);
			if( isLoop == true )
			{
				m_CharacterAnimation[motion.ToString()].wrapMode = WrapMode.Loop;
			}
			else
			{
				m_CharacterAnimation[motion.ToString()].wrapMode = WrapMode.Once;
			}
		}
	}
	
	public bool IsPlayMotion(eUnitMotion motion)
	{
		if( m_CharacterAnimation != null )
		{
			return m_CharacterAnimation.IsPlaying(motion.ToString());
		}
		return false;
	}

	public void PlayVoice() 
	{
		PlayerMstUnit unitData = DataManager.unit.GetPlayerUnit( m_UnitMstID );
		if (string.IsNullOrEmpty(unitData.GetVoiceSpName()) == false) 
		{
			// The position slot's name is passed along with the voice name.
			Singleton<SoundManager>.GetInstance().PlayCV( unitData.GetVoiceSpName(), m_PositionType.ToString() );
		}
	}
	
	public void setDirection( eHomeCharacterDirection direction )
	{
		m_Direction = direction;
	}
	
	public eHomeCharacterDirection getDirection()
	{
		return m_Direction;
	}
	
	private void UpdateDirection()
	{
		// Targets: Front 180, Right 150, Left 210, and Back 30, since Back is not Right and so
		// also gets the added 30.
		float target = 180;
		if( m_Direction == eHomeCharacterDirection.Back )
		{
			target = 0;
		}
		if( m_Direction != eHomeCharacterDirection.Front )
		{
			target += 30 * (m_Direction == eHomeCharacterDirection.Right ? -1.0f : 1.0f );
		}
		// Eases by 10% of the remaining angle per frame: from 180 toward 150 the first frame gives
		// 177, the next 174.3.
		m_Rotation += ( target - m_Rotation ) * 0.1f;
		m_CharacterTransform.localRotation = Quaternion.Euler( 0, m_Rotation ,0 );
	}
	
	public bool NearEqualDirection()
	{
		float target = 180;
		if( m_Direction == eHomeCharacterDirection.Back )
		{
			target = 0;
		}
		if( m_Direction != eHomeCharacterDirection.Front )
		{
			target += 30 * (m_Direction == eHomeCharacterDirection.Right ? -1.0f : 1.0f );
		}

		// Same targets as UpdateDirection; true once the eased angle is within one degree.
		float directionDistance = Mathf.Abs(target - m_Rotation);
		const float NEAR_DIRECTION = 1.0f;
		return directionDistance < NEAR_DIRECTION;
	}
	
	private void UpdatePosition()
	{
		if( m_IsMove == true )
		{
			float distance = ( m_TargetPosition - m_CharacterTransform.localPosition.x );
			
			// Moves at m_MoveSpeed units per second and stops when the remaining gap is under one
			// frame's step, without snapping: at speed 2 and 0.02 s per frame the step is 0.04, so
			// a 0.03 gap is left as is.
			if( Mathf.Abs( distance ) >= m_MoveSpeed * Time.deltaTime )
			{
				Vector3 position = m_CharacterTransform.localPosition;
				float posX = position.x + m_MoveSpeed * Time.deltaTime * Mathf.Sign( distance );
				
				UpdateCharacterPosition( posX, position.y, position.z );
			}
			else
			{
				m_IsMove = false;
			}
		}
	}
	
	private void UpdateScale()
	{
		// The counter runs every frame; Throw resets it to zero so the arc is timed from the
		// throw.
		m_ThrowCnt += Time.deltaTime;
		
		if( m_IsThrow == true )
		{
			if( m_TargetBaseScale < m_TargetScale )
			{
				// 値の範囲を0から1にする
				float durationNum = 5.0f;
				// t falls from 1 to 0 over 0.5 seconds; scale blends from the throw scale at t = 1
				// to the base scale at t = 0.
				float t = 1.0f - Mathf.Min( m_ThrowCnt/(durationNum*0.1f), 1.0f );
				// 値の範囲を-1から1にする
				float x = t*2.0f-1;
				
				m_TargetScale = (m_TargetBaseScale * (1.0f-t)  + m_TargetThrowScale * t);

				Vector3 pos = getCharacterPosition();

				float addY = 0.0f;
				if( m_CreateID == 5 )
				{
					addY = 0.6f;
				}
				else if( m_CreateID == 6 || m_CreateID == 8 )
				{
					addY = -0.05f;
				}
				else if( m_CreateID == 7 || m_CreateID == 9 )
				{
					addY = 0.2f;
				}
				else
				{
					addY = HomeCharacterDefine.DisplayUnitPositionY[m_CreateID%2];
				}

				// With x = 2t - 1, (1 - x*x) * 2 is 0 at both ends and peaks at 2 when t = 0.5,
				// 0.25 s after the throw; the throw's own height fades out as t falls, and addY
				// gives the slot's final height.
				pos.y = m_TargetThrowPos.y * t + (1.0f-x*x) * 2.0f + addY;

				UpdateCharacterPosition( pos );
				UpdateCharacterScale( m_TargetScale, m_TargetScale, m_TargetScale );
			}
			else
			{
				// Once t reaches 0 the scale equals the base, so the comparison above fails on the
				// next frame and the throw ends at base scale; a throw scale not above the base
				// ends it on the first frame.
				m_IsThrow = false;
				UpdateCharacterScale( m_TargetBaseScale, m_TargetBaseScale, m_TargetBaseScale );
			}
		}
	}
	
	
	
	private void UpdateCharacterPosition( Vector3 pos )
	{
		UpdateCharacterPosition( pos.x, pos.y, pos.z );
	}
	
	private void UpdateCharacterPosition( float x, float y, float z )
	{
		m_CharacterTransform.localPosition = new Vector3( x, y , z );
		
		// The info object follows the model: its world position is set to the model's local
		// position with z flattened to 0.
		Vector3 pos = m_CharacterTransform.localPosition;
		pos.z = 0;
		if( m_CharacterInfo )
		{
			m_CharacterInfo.position = pos;
		}
	}
	private void UpdateCharacterScale( float x, float y, float z )
	{
		m_CharacterTransform.localScale = new Vector3( x, y, z );
	}
	
	public void Seek( float targetPosition, float speed )
	{
		m_TargetPosition = targetPosition;
		m_MoveSpeed = speed;
		
		float distance = ( m_TargetPosition - m_CharacterTransform.localPosition.x );
		// A target equal to the current x counts as Left. Starting a move also disables the unit's
		// collider.
		setDirection(distance > 0 ? eHomeCharacterDirection.Right : eHomeCharacterDirection.Left);
		
		m_IsMove = true;
		m_Collider.enabled = false;
	}
	
	public void Throw( Vector3 pos, float targetScale )
	{
		// The unit is placed at pos and set to the throw scale at once; UpdateScale then eases
		// both toward the slot over the next half second.
		m_TargetScale = m_TargetThrowScale = targetScale;
		m_ThrowCnt = 0;
		m_IsThrow = true;
		m_Collider.enabled = false;
		
		UpdateCharacterPosition( pos );
		UpdateCharacterScale( m_TargetScale, m_TargetScale, m_TargetScale );
	}
	
	public Vector3 getCharacterPosition()
	{
		return m_CharacterTransform.localPosition;
	}
	
	public bool IsMove()
	{
		return m_IsMove;
	}
	
	public bool IsOutOfScreen()
	{
		// With no model yet the unit counts as off screen.
		if( m_CharacterTransform == null )
		{
			return true;
		}
		
		const float SAFETY_VALUE = 0.1f;
		float position = m_CharacterTransform.localPosition.x;
		
		// Slots 6 to 9 are checked against entries 2 and 3 of DisplayOutPositionX, the rest
		// against entries 0 and 1; on screen means at least 0.1 inside both bounds.
		if( m_CreateID == 6 || m_CreateID == 7 || m_CreateID == 8 || m_CreateID == 9)
		{
			if ( HomeCharacterDefine.DisplayOutPositionX[2] <= position - SAFETY_VALUE &&
				position + SAFETY_VALUE <= HomeCharacterDefine.DisplayOutPositionX[3] )
			{
				return false;
			}
		}
		else
		{
			if ( HomeCharacterDefine.DisplayOutPositionX[0] <= position - SAFETY_VALUE &&
				position + SAFETY_VALUE <= HomeCharacterDefine.DisplayOutPositionX[1] )
			{
				return false;
			}
		}
		return true;
	}
	
	public bool IsThrow()
	{
		return m_IsThrow;
	}

	public void playMove()
	{
		m_IsMove = true;
		m_Collider.enabled = false;
	}
	
	public void stopMove()
	{
		m_IsMove = false;
	}
	
	public bool IsMotionPlay()
	{
		// Requires the model to be set, since m_CharacterAnimation is assigned only in
		// setUnitModel.
		return m_CharacterAnimation.isPlaying;
	}
	
	public bool IsWait()
	{
		return IsPlayMotion(eUnitMotion.WaitNormal);
	}
	
	public void SetEmotion( eHomeCharacterEmotion emotion )
	{
	}
	
	public void DisplayOut()
	{
		if( m_StateMachine != null )
		{
			// RelocationPosition already requests HomeWalkCenter; the HomeWaitRoop request follows
			// it.
			RelocationPosition();
			m_StateMachine.ChangeState( new HomeWaitRoop( m_StateMachine ) );
		}
	}
	
	public void DisplayQutDequeue()
	{	
		if( m_StateMachine != null )
		{
			m_StateMachine.ChangeState( new HomeWalkCenter( m_StateMachine ) );
		}
	}
	
	public void LocationPosition()
	{
		Vector3 pos = HomeCharacterDefine.UnitCreatePosition2[(int)m_PositionType];
		// The start x is forced to 10 whatever the table holds; during the tutorial the throw-in
		// starts right away.
		pos.x = 10;
		UpdateCharacterPosition( pos );
		if(Singleton<TutorialManager>.GetInstance().IsTutorial()){
			UnitChangeIn();
		}
	}
	
	public void RelocationPosition()
	{
		// Any entry of DisplayOutPositionX and of HightPosition may be picked, since integer Range
		// excludes only the upper bound.
		int xIndex = UnityEngine.Random.Range( 0, HomeCharacterDefine.DisplayOutPositionX.Length );
		int yIndex = UnityEngine.Random.Range( 0, HomeCharacterDefine.HightPosition.Length );
		
		Vector3 pos = m_CharacterTransform.localPosition;
		float posX = HomeCharacterDefine.DisplayOutPositionX[xIndex];
		float posY = HomeCharacterDefine.HightPosition[yIndex];
		
		UpdateCharacterPosition( posX, posY, pos.z );
		
		m_StateMachine.ChangeState( new HomeWalkCenter( m_StateMachine ));
	}
	
	public void Reposition()
	{
		Vector3 pos = m_CharacterTransform.localPosition;
		// Snaps to the slot's set x, keeps y and z, and stops any move before returning to
		// HomeWait.
		float posX = HomeCharacterDefine.GetCharaSetPositionX( m_PositionType );

		UpdateCharacterPosition( posX, pos.y, pos.z );
		
		stopMove();
		
		m_StateMachine.ChangeState( new HomeWait( m_StateMachine ));
	}
	
	private void OnClickUnit(GameObject sender)
	{
		PickUp();
	}
	
	public void PickUp()
	{
		if( m_StateMachine != null )
		{
			m_StateMachine.ChangeState( new HomeJoy( m_StateMachine ) );
		}
	}
	
	public void UnitWait()
	{
		if( m_StateMachine != null )
		{
			m_StateMachine.ChangeState( new HomeWait( m_StateMachine ) );
		}
	}
	
	public void UnitChangeIn()
	{
		if( m_StateMachine != null )
		{
			m_StateMachine.ChangeState( new HomeThrow( m_StateMachine ) );
		}
	}
	
	public void UnitChangeOut()
	{
		if( m_StateMachine != null )
		{
			m_StateMachine.ChangeState( new HomeWalkAway( m_StateMachine ) );
		}
	}
	
	public bool IsMyPartyUnit()
	{
		// Only the LeftUnit slot counts as outside the party.
		if( m_PositionType == HomeController.eUnit.LeftUnit )
		{
			return false;
		}
		return true;
	}
	
	private void setEffect()
	{
		GameObject effectData = (GameObject)GameObject.Instantiate( Resources.Load( "Effect/Prefabs/CmnEff_stage_quartz_kirari") );
		ParticleSystem particle = effectData.GetComponentInChildren<ParticleSystem>();
		// The particle is set to loop and parented to the model at its origin, so it follows the
		// unit.
		particle.loop = true;
		effectData.transform.parent = m_CharacterTransform;
		effectData.transform.localPosition = Vector3.zero;
	}
}
