/*
 * Spawns particle effects from Resources or asset bundles, places them at the depth a request
 * chooses, sizes and mirrors them, and schedules their destruction. Both creation methods take a
 * description and instantiate the prefab. When the effect does not loop, they take its lifetime
 * from the longest particle system, and they can attach a MoveEffectController for straight or
 * targeted motion. Effects with a start delay are created inactive and queued in effectList;
 * Update counts each delay down and activates the object when it runs out. Destroy is scheduled
 * for lifetime plus delay, so the visible life starts after activation.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// エフェクト管理
/// </summary>
public class EffectManager : MonoBehaviour {

	/// <summary>
	/// Pending delayed effects; each entry leaves the list in the frame its delay runs out, whether
	/// or not its object still exists.
	/// </summary>
	List<EffectElement>		effectList = new List<EffectElement>();

	//=========================================================================
	// クラス定義
	//=========================================================================
	private class EffectElement {
		public GameObject		effobject;
		/// <summary>
		/// Seconds left before the object is activated, counted down with Time.deltaTime in Update.
		/// </summary>
		public float			sleeptime;

		public EffectElement( GameObject obj, float time ) {
			effobject = obj;
			sleeptime = time;
		}
	}

	//=========================================================================
	// シングルトン対応
	//=========================================================================
	static private EffectManager _inst = null;
	static public EffectManager Get() { return _inst; }

	//=========================================================================
	// Unity定義
	//=========================================================================
	private void Awake() {
		// Only the first instance becomes the one Get returns; later instances leave it unchanged.
		if (_inst == null) {
			_inst = this;
		}
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Walks backwards so that removing the current entry does not shift entries not yet
		// visited.
		for ( int i = effectList.Count - 1; 0 <= i; --i ) {
			effectList[i].sleeptime -= Time.deltaTime;
			if ( effectList[i].sleeptime <= 0f ) {
				// The object may already have been destroyed, for example by the timer set in
				// Create3DEffect; activation is then skipped but the entry is still removed.
				if ( effectList[i].effobject != null ) {
					effectList[i].effobject.SetActive( true );
				}
				effectList.Remove( effectList[i] );
			}
		}
	}

	//=========================================================================
	// メンバー関数
	//=========================================================================


	/// <summary>
	/// AssetBundle用にエフェクトの必要情報を取得する
	/// </summary>
	public string FixEffectPath_AssetBundle( string pResourcePath ) {
		//置換する前の名前を取得する
		string effectFilename = System.IO.Path.GetFileNameWithoutExtension( pResourcePath );

		// Keeps only the file name, so a path such as Effect/Prefabs/btlHit.prefab maps to
		// Effect/btlHit.
		return "Effect/" + effectFilename;
	}

	/// <summary>
	/// エフェクトのロード
	/// </summary>
	public UnityEngine.Object LoadEffect( string pResourcePath ) {
		UnityEngine.Object ret = null;
		bool bUseAssetBundle = false;

		//エフェクトファイル名から大文字と小文字を検索とコンバートの時は無視するように変換
		//AssetBundle名は必ず小文字なので
		string effectFilename = System.IO.Path.GetFileNameWithoutExtension( pResourcePath );
		// Lower-cased so that the btl prefix test matches any letter case; only names starting
		// with btl go through asset bundles, and the name must have at least three characters for
		// this check.
		effectFilename = effectFilename.ToLower();
		if ( effectFilename[0] == 'b' && effectFilename[1] == 't' && effectFilename[2] == 'l' ) {
			bUseAssetBundle = true;
		}

		//エフェクトの取得用情報
		if (!bUseAssetBundle) {
			//Resources.Loadを使用する
			ret = Resources.Load( pResourcePath );
		} else {
			//AssetBundleを使用する、準備済みの場合のみ取得する
			ResourceData resourceObj = Singleton<ResourceManager>.GetInstance().OMNI_Load_Assetbundle_Async( FixEffectPath_AssetBundle( pResourcePath ), null, eResourceTag.None, true );
			// The bundle request is asynchronous; until it reports ready this returns null, which
			// Create3DEffect handles like a missing file.
			if (resourceObj != null && resourceObj.m_is_ready) {
				ret = resourceObj.m_data;
			}
		}

		return ret;
	}

		/// <summary>
	/// 3Dエフェクトを生成
	/// </summary>
	public Transform Create3DEffect( EffectDesc desc ) {
		//作成
		switch( desc.depth ) {
		// Replaces the z of the given position with the stage offset for the chosen depth; any
		// other depth value keeps desc.pos3d.z.
		case EffectDesc.eDepth.Map:
			desc.pos3d.z = StageManager.Get().OffsetZEffectMap;
			break;
		case EffectDesc.eDepth.Flag:
			desc.pos3d.z = StageManager.Get().OffsetZEffectFlag;
			break;
		case EffectDesc.eDepth.Front:
			desc.pos3d.z = StageManager.Get().OffsetZEffect;
			break;
		}

		UnityEngine.Object effObj = null;
		effObj = LoadEffect( desc.filename );
		DebugUtils.Assert( effObj != null, "Effect file not found: " + desc.filename );
		if ( effObj == null ) {
			return null;
		}

		GameObject newObject = Instantiate( effObj, desc.pos3d, Quaternion.identity ) as GameObject;
		Transform transform = newObject.transform;
		transform.localScale = new Vector3( desc.scale, desc.scale, desc.scale );
		// Left-facing effects are turned 180 degrees about the vertical axis; in the loop below,
		// each particle renderer's main texture is also scaled by (1, -1).
		if( desc.dir == eUnitDirection.Left ) {
			transform.Rotate( 0f, 180f, 0f );
		}
		transform.parent = desc.parent;

		//継続時間、エフェクト反転の設定
		ParticleSystem[] systems = newObject.GetComponentsInChildren<ParticleSystem>();
		for( int i = 0; i < systems.Length; ++i ) {
			if( !desc.loop ) {
				// Total length of one system, and desc.time ends as the largest total. For
				// example, duration 1, start lifetime 0.5 and delay 0.2 give 1.7, which replaces a
				// requested 1.0 but not a requested 2.0; a requested time of zero or less is
				// replaced by the first system's total.
				float time = systems[i].duration + systems[i].startLifetime + systems[i].startDelay;
				if( time > desc.time || desc.time <= 0f ) {
					desc.time = time;
				}
			}
			if( desc.dir == eUnitDirection.Left ) {
				// Renderer.material gives this renderer its own material instance, so the flip
				// does not change the shared asset.
				systems[i].GetComponent<Renderer>().material.SetTextureScale( "_MainTex", new Vector2( 1, -1 ) );
			}
			if( desc.scale != 1f ) {
				// Particle start size is multiplied on its own, apart from the transform scale set
				// above.
				systems[i].startSize *= desc.scale;
			}
		}
		//寿命を決める
		if( !desc.loop ) {
			// The delay is added so an effect held back by sleep still plays its full time once
			// active; looping effects get no timed Destroy here.
			Destroy( newObject, desc.time + desc.sleep );
		}

		//エフェクトの開始を遅くする場合の処理
		if ( desc.sleep > 0f ) {
			// Stays hidden until Update sees the delay run out; that delay runs on Time.deltaTime,
			// while MoveEffectController motion runs on the battle delta time.
			newObject.SetActive( false );
			effectList.Add( new EffectElement( newObject, desc.sleep ) );
		}

		//Lineare移動
		if( desc.is_move ) {
			// Linear motion wins when both flags are set; the controller's Awake records the spawn
			// position at this point.
			MoveEffectController con = newObject.AddComponent<MoveEffectController>();
			con.InitLinear( desc.move_vec );
		}
		//目標移動
		else if( desc.is_target ) {
			MoveEffectController con = newObject.AddComponent<MoveEffectController>();
			con.InitTarget( desc.target_pos, desc.target_time );
		}

		return transform;
	}

	/// <summary>
	/// 2Dエフェクトを生成
	/// </summary>
	public Transform Create2DEffect( EffectDesc2d desc ) {
		// Without a parent, the effect goes under the interface's indicator panel.
		if( desc.parent == null ) {
			desc.parent = InterfaceManager.Get().panelIndicator.transform;
		}
			
		// Loaded directly with Resources.Load, so the asset-bundle route of LoadEffect does not
		// apply to 2D effects.
		GameObject newObject = Instantiate( Resources.Load( desc.filename ), desc.pos2d, Quaternion.identity ) as GameObject;
		Transform transform = newObject.transform;
		transform.parent = desc.parent.transform;
		// Local scale is reset to one after parenting; 2D effects take no scale from the
		// description.
		transform.localScale = Vector3.one;

		//継続時間、エフェクト反転の設定
		if( !desc.loop ) {
			ParticleSystem[] systems = newObject.GetComponentsInChildren<ParticleSystem>();
			for( int i = 0; i < systems.Length; ++i ) {
				float time = systems[i].duration + systems[i].startLifetime + systems[i].startDelay;
				// Only a longer system total raises desc.time; with no particle systems, the
				// requested time is used as it is.
				if( time > desc.time ) {
					desc.time = time;
				}
			}
			Destroy( newObject, desc.time + desc.sleep );
		}

		//エフェクトの開始を遅くする場合の処理
		if ( desc.sleep > 0f ) {
			newObject.SetActive( false );
			effectList.Add( new EffectElement( newObject, desc.sleep ) );
		}

		//Lineare移動
		if( desc.is_move ) {
			MoveEffectController con = newObject.AddComponent<MoveEffectController>();
			con.InitLinear( desc.move_vec );
		}
		//目標移動
		else if( desc.is_target ) {
			MoveEffectController con = newObject.AddComponent<MoveEffectController>();
			con.InitTarget( desc.target_pos, desc.target_time );
		}

		return transform;
	}
};
