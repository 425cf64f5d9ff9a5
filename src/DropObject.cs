/*
 * Animates a dropped treasure box, then flies it to its slot on the battle info panel. Init hides
 * the renderer, looks up the panel target for the box type and enters DropWait. Update then steps
 * through a delay scaled by box type, a per-type burst effect and sound, the drop animation with
 * one landing puff, a 0.8 second pause, and a curved flight. When the flight ends, the treasure is
 * added to PlayerManager, a 2D slot effect and camera shake play, and the object destroys itself.
 */
using UnityEngine;

/// <summary>
/// 宝箱の落下クラス
/// </summary>
public class DropObject : MonoBehaviour
{
	/// <summary>
	/// MoveEnd is set just before Destroy, and no Update case handles it.
	/// </summary>
	private enum eMode
	{
		DropWait,
		Drop,
		MoveWait,
		MoveIn,
		MoveEnd
	}

	// 動かす距離の大きさ
	public float moveHookVecTension = 0.29f;
	// 動かす時間
	public float moveTimeMax = 0.66f;

	/// <summary>
	/// Extra scale added at the middle of the flight, where the sine term peaks.
	/// </summary>
	public float addScaleRate = 0.7f;

	public Animation myAnim;
	public Renderer myRenderer;
	public Transform myTransform;

	private Vector3 startPos;
	private Vector3 endPos;
	private Vector3 randomVec;
	private float moveTime;

	eMode mode;
	Vector3 target;
	
	private eTreasureBoxType boxType;
	private float initScale;

	private bool landEffect = false;

	private float frameCounter = 0f;
	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="pos">Position.</param>
	public void Init( eTreasureBoxType type, Vector3 pos )//PVP
	{
		boxType = type;
		myRenderer.enabled = false;
		target = InterfaceManager.Get().panelBattleInfo.GetTreasurePosition( boxType );

		mode = eMode.DropWait;
		myTransform.position = pos;
	}
	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		switch( mode )
		{
		case eMode.DropWait://PVP
			frameCounter += Time.deltaTime;
			// The wait is 0.27 seconds times the type's integer value, so a type whose value is 2
			// appears after 0.54 seconds.
			if(frameCounter > 0.27f * (int)boxType)
			{
				switch(boxType)
				{
				case eTreasureBoxType.Bronze:
				{
					Vector3 pos = myTransform.localPosition;
					Transform trans = EffectManager.Get().Create3DEffect( new EffectDesc( "Effect/Prefabs/CmnEff_hanabi", new Vector3( pos.x, pos.y,pos.z )));
					trans.localPosition = new Vector3( pos.x, pos.y, pos.z - 10 );
					trans.localScale *= 2.0f;

					SoundManager.GetInstance().PlaySE(eSound.BOX_WOOD);
				}
					break;
				case eTreasureBoxType.Silver:
				{
					Vector3 pos = myTransform.localPosition;
					Transform trans = EffectManager.Get().Create3DEffect( new EffectDesc( "Effect/Prefabs/CmnEff_born", new Vector3( pos.x, pos.y, pos.z)));
					trans.localPosition = new Vector3( pos.x, pos.y, pos.z - 10 );
					trans.localScale *= 2.0f;

					SoundManager.GetInstance().PlaySE(eSound.BOX_SILVER);
				}
					break;
				case eTreasureBoxType.Gold:
				{
					Vector3 pos = myTransform.localPosition;
					
					Transform trans = EffectManager.Get().Create3DEffect( new EffectDesc( "Effect/Prefabs/BtlEff_skill_lightning2_ice", new Vector3(pos.x, pos.y, pos.z)));
					// The Gold effects are offset +10 on z, while the Bronze, Silver and smoke
					// effects use −10.
					trans.localPosition = new Vector3( pos.x, pos.y, pos.z + 10 );
					trans.localScale *= 2.0f;
					
					trans = EffectManager.Get().Create3DEffect( new EffectDesc( "Effect/Prefabs/BtlEff_skill_rise2_ice", new Vector3( pos.x, pos.y, pos.z)));
					trans.localPosition = new Vector3( pos.x, pos.y, pos.z + 10 );
					trans.localScale *= 2.0f;
					
					SoundManager.GetInstance().PlaySE(eSound.BOX_GOLD);
				}
					break;
				}
				myRenderer.enabled = true;
				myAnim.Play();
				mode = eMode.Drop;
				frameCounter = 0f;
			}
			break;

		case eMode.Drop:
			frameCounter += Time.deltaTime;
			float stopFrame = 0f;
			AnimationState animState = null;
			if ( boxType == eTreasureBoxType.Gold )
			{
				animState = myAnim["treasurebox_drop_special"];
				stopFrame = 23f;
			}
			else
			{
				animState = myAnim["treasurebox_drop_normal"];
				stopFrame = 16f;
			}
			// Frame is clip frameRate times play time; at 30 fps, 0.6 seconds gives frame 18, past
			// the normal stop of 16. landEffect keeps the smoke to one spawn.
			float nowFrame = animState.clip.frameRate * animState.time;

			if ( nowFrame >= stopFrame && !landEffect )
			{
				landEffect = true;

				Vector3 pos = myTransform.localPosition;
				Transform trans = EffectManager.Get().Create3DEffect( new EffectDesc( "Effect/Prefabs/CmnEff_smoke2", new Vector3( pos.x, pos.y, pos.z) ) );
				trans.localPosition = new Vector3( pos.x, pos.y, pos.z - 10 );
				trans.localScale *= 1.65f;
			}
			// The state leaves Drop when the animation stops or after 5 seconds, whichever comes
			// first.
			if(myAnim.isPlaying == false || frameCounter > 5f)
			{
				frameCounter = 0f;
				mode = eMode.MoveWait;
			}

			break;
		case eMode.MoveWait:
			frameCounter += Time.deltaTime;
			if(frameCounter > 0.8f)
			{
				InitMoveIn();
				mode = eMode.MoveIn;
			}
			break;
		case eMode.MoveIn:
			UpdateMoveIn();
			break;
		}
	}
	/// <summary>
	/// MoveInの初期化
	/// </summary>
	private void InitMoveIn()
	{
		WidgetUtil.Set.Layer( myTransform, "Front3D" );

		endPos = CameraManager.Get().GUIToWorldFront( target );
		startPos = CameraManager.Get().WorldToWorldFront( myTransform.position );
		// Both ends are in front-camera space with z flattened to 0, so the flight stays in one
		// plane.
		startPos.z = endPos.z = 0f;
		
		// Crossing with −Z gives a vector perpendicular to the path in the XY plane; its length is
		// the distance times moveHookVecTension.
		randomVec = Vector3.Cross( endPos - startPos, new Vector3( 0f, 0f, -1f ) ) * moveHookVecTension;
		myTransform.position = startPos;
		moveTime = moveTimeMax;
		initScale = myTransform.localScale.x;
	
		frameCounter = 0f;

		SoundManager.GetInstance().PlaySE(eSound.BOX_FLY);
	}

	/// <summary>
	/// MoveInの更新
	/// </summary>
	private void UpdateMoveIn()
	{
		moveTime -= Time.deltaTime;

		// rate climbs from 0 to 1 and is squared for ease-in. At half time, rate is 0.25:
		// sin(π/4)≈0.707 adds about 0.49 scale, and cos(π/8)≈0.924 keeps the box 92% of the way
		// toward startPos.
		float rate = 1f - moveTime / moveTimeMax;
		rate *= rate;

		float sinRate = Mathf.Sin( Mathf.PI * rate );
		float cosRate = Mathf.Cos( 0.5f * Mathf.PI * rate );
		Vector3 scale = Vector3.one * ( initScale + addScaleRate * sinRate );
		Vector3 pos = cosRate * startPos + ( 1f - cosRate ) * endPos + sinRate * randomVec;

		// On the last step the position is forced to endPos and the scale to one; Destroy takes
		// effect after this frame, so the assignments below still run.
		if( moveTime <= 0f )
		{
			SoundManager.GetInstance().PlaySE(eSound.BOX_SET);
			PlayerManager.Get().AddTreasure( boxType );

			// 着陸点が目標位置
			Vector3 effectPos = CameraManager.Get().WorldFrontToWorld( endPos );
			// The landing point is converted back to world space and then to GUI space for the 2D
			// effect.
			effectPos = CameraManager.Get().WorldToGUI( effectPos );
			effectPos.z = 0f;

			string effectName = "Effect/Prefabs/CmnEff2d_treasure4_on"; // Bronzeは宝箱枠のID
			if( boxType == eTreasureBoxType.Silver )
			{
				effectName = "Effect/Prefabs/CmnEff2d_treasure3_on";
			}
			else if( boxType == eTreasureBoxType.Gold )
			{
				effectName = "Effect/Prefabs/CmnEff2d_treasure2_on";
			}
			EffectManager.Get().Create2DEffect( new EffectDesc2d( effectName, effectPos, InterfaceManager.Get().panelMenu.transform) );

			pos = endPos;
			scale = Vector3.one;
			mode = eMode.MoveEnd;
			CameraManager.Get().SetShake( 0.2f, 0.5f );
			Destroy( gameObject );
		}

		myTransform.position = pos;
		myTransform.localScale = scale;
	}
}
