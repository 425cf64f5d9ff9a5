/*
 * Builds and runs the battle stage. RequestLoadStage asks for the map asset bundle. InitStage then
 * lays out map tiles under parallax roots, spawns flags, goals and gates from
 * DataManager.stageInfo, and sets up the camera, fog effect and starting tint. Each LateUpdate
 * eases per-cause fade factors toward their targets and mixes in colour blends and a red warning
 * pulse. When something changed, it writes the result into the shared tile materials and gates and
 * updates the player and enemy tints. It also hands out depth keys that become Z offsets, and
 * answers route, flag and gate lookups over the stage data.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageManager : MonoBehaviour
{
	#region -- 構造体 ----------------------------------------------------------------
	/// <summary>
	/// Each member indexes tgtFade and curFade, and Max is the array length, so a new cause must go
	/// before Max. UpdateColor multiplies several of these factors together, so 1 leaves a colour
	/// untouched and 0 blacks it out.
	/// </summary>
	public enum eFadeType
	{
		DragBG = 0,
		DragFlag,
		DragPlayer,
		Skill,
		Boss,
		Storm,
		Fog,
		FogBack,
		Max,
	};
	#endregion -- 構造体 ------------------------------------------------------------

	#region -- 変数 ------------------------------------------------------------------
	// 前景スケール基準
	private const float UnitOffsetBase = -10.0f;
	// ユニットオフセットキー最大値
	private const int UnitOffsetKeyMax = 50;
	// オフセットユニット間基底値
	private const float UnitOffset = 1.2f;

	// 前景
	private Transform rootFar = null;
	// 中景
	private Transform rootCenter = null;
	// 背景(エフェクト類)
	private Transform rootNear = null;
	// 画面スクロールサイズ
	private Vector2 screenSize;

	// マップ背景マテリアル
	private Material matBack = null;
	// 色調関係
	private Color blendColor;
	/// <summary>
	/// blendTime counts down from blendTimeMax, and their ratio weights blendColor against white in
	/// UpdateColor.
	/// </summary>
	private float blendTime, blendTimeMax;
	// キャラ色
	private Color playerColor, enemyColor;
	// 警告色
	private float warningTime = 0;

	// フィールドエフェクトTrans
	private Transform fieldEffect = null;

	// マップ配置物
	private List<FlagController> flagControllerList = new List<FlagController> ();
	// ゴールいっぱちゃん
	private List<GoalController> goalControllerList = new List<GoalController>();
	// ゲート管理
	private List<GateController> gateControllerList = new List<GateController>();

	// マップ情報設定済みマテリアル
	private List<Material> matList = new List<Material>();
	// 色調フェード参照先
	private float[] tgtFade = new float[(int)eFadeType.Max];
	// 色調フェード計算
	private float[] curFade = new float[(int)eFadeType.Max];
	#endregion -- 変数 --------------------------------------------------------------

	#region -- プロパティ ------------------------------------------------------------
	// マップ前景のオフセット管理
	public readonly int OffsetZKeySkillMin = 0;
	public readonly int OffsetZKeySkillMax = 5;
	// プレイヤー
	public readonly int OffsetZKeyPlayer = 7;
	// エネミー
	public readonly int OffsetZKeyEnemyMin = 10;
	public readonly int OffsetZKeyEnemyMax = 20;
	/// <summary>
	/// Enemy keys rotate from this starting value; see GenerateOffsetKey for the cycle.
	/// </summary>
	private int OffsetZKeyEnemyCue = 10;	// 順繰り出しカウンタ
	private int OffsetZKeySkillCue = 0;	// SE発生数カウンタ
	/// <summary>
	/// Seconds left before Update restores OffsetZKeySkillCue to OffsetZKeySkillMax;
	/// GenerateSkillOffsetKey restarts it at 5.
	/// </summary>
	private float OffsetZKeySkillTime = 0;	// SE発生数リセット

	// 後景
	public readonly float OffsetZFarBG = 20.0f;
	// 難易度：鬼レイド用ボス体
	public readonly float OffsetZBigBoss = 5.0f;
	// マップ前景用エフェクト
	public readonly float OffsetZEffectMap = -2.0f;
	// ユニットサークル
	public readonly float OffsetZUnitCircle = -5.0f;
	// ゲート・フラッグ
	public readonly float OffsetZFlag = -6.0f;
	// フラッグエフェクト
	public readonly float OffsetZEffectFlag = -8.0f;
	// ゲート・フラッグ
	public readonly float OffsetZUnitBase = -10.0f;
	// ゲート・フラッグ　- >キャラオフセット
	// キャラ
	// エフェクト
	public readonly float OffsetZEffect = -80.0f;
	// 前景
	public readonly float OffsetZFrontMap = -85.0f;
	// 仮置き結界
	public readonly float OffsetZArea = -90.0f;
	// 仮置きボス
	public readonly float OffsetZBoss = -95.0f;
	#endregion -- プロパティ -----------------------------------------------------------

	//-------------------------------------------------------------------------
	/// <summary>
	///  AABB.
	/// </summary>
	public Vector3 vMapAABB_Max = new Vector3();
	/// <summary>
	/// Both corners are reseeded to ±100000 in InitMapTip so the first tile sets them. They track
	/// tile pivot positions and layer Z, not rendered extents, and with no tiles they stay inverted
	/// (Min above Max).
	/// </summary>
	public Vector3 vMapAABB_Min = new Vector3();

	#region -- 初期化・更新処理・破棄 --------------------------------------------
	private static StageManager _inst = null;

	public static StageManager Get(){
		return _inst;
	}

	void Awake()
	{
		// Only the first StageManager to wake becomes the shared instance; later ones leave _inst
		// pointing at the first.
		if( _inst == null ) _inst = this;
	}

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		// 発生数制限リセット制御
		if( OffsetZKeySkillTime > 0.0f ) {
			// Counts down with the battle delta. Once it reaches zero the skill cue is restored,
			// and the check stays idle until GenerateSkillOffsetKey sets the timer again.
			OffsetZKeySkillTime -= BattleManager.Get().GetDeltaTime();
			if( OffsetZKeySkillTime <= 0.0f ){
				OffsetZKeySkillCue = OffsetZKeySkillMax;
			}
		}
	}

	void LateUpdate()
	{
		// Colours are updated before the parallax move, and UpdateColor only writes when a fade,
		// blend or warning is active.
		UpdateColor();

		if( CameraManager.Get() != null ){
			Vector3 cameraPos = CameraManager.Get().GetCameraPosition();
			// Parallax around the screen centre: with width 2000 and camera x 1400 the offset is
			// (1400-1000)*0.5=200, so rootNear sits at x 800 and rootFar at x 1200. Far follows
			// the camera at half speed while near drifts the other way, and both take the camera y
			// directly.
			if( rootNear != null ) rootNear.position = new Vector3( screenSize.x / 2.0f - (cameraPos.x - screenSize.x / 2.0f) * 0.5f, cameraPos.y, 0 );
			if( rootFar != null ) rootFar.position = new Vector3( screenSize.x / 2.0f + (cameraPos.x - screenSize.x / 2.0f) * 0.5f, cameraPos.y, 0 );
		}
	}
	#endregion -- 初期化・更新処理・破棄 ------------------------------------------

	//-------------------
	// リソース要求
	//-------------------
	public void RequestLoadStage()
	{
		ResourceManager rm = Singleton<ResourceManager>.GetInstance();

		daStageInfo info = DataManager.stageInfo;
		// InitMapTip later loads named textures from this same "Map/" bundle path.
		rm.ReqLoadAssetbundle( "Map/" + info.map_texture, null, eResourceTag.None, true );
	}

	#region -- マップチップ作成処理 ----------------------------------------------
	public void InitStage()
	{
		// InitMapTip must run first, because it creates the roots and resets the fade arrays that
		// the SetFade calls at the end build on.
		InitMapTip();
		InitFlag();
		InitGoal();

		daStageInfo info = DataManager.stageInfo;

		DebugUtils.Assert( info.route_list != null && info.route_list.Length > 0, "ルートパターン情報がない！" );
		// A gate is built only for route patterns that some enemy in any section uses with
		// IsGateAppear true.
		foreach( RoutePattern rp in info.route_list ){
			// ゲートが出現するかチェック
			bool isAppear = false;
			foreach( BattleSection section in DataManager.eneset.section_list ){
				foreach( EnemyInfo enemy in section.enemy_list ){
					if( enemy.pattern_mst_id == rp.pattern_mst_id && enemy.IsGateAppear() ){
						isAppear = true;
					}
				}
			}

			if( isAppear ){
				// まずルートからゲート配置場所を取得
				RoutePoint point = GetPoint( rp.connect_list[0].to_point_id );
				GateController gate = GetGateController( point );

				if( gate == null ){
					// ゲート生成
					gate = ((GameObject)GameObject.Instantiate( Resources.Load("Stage/Prefabs/GateObject")) ).GetComponent<GateController>();
					gate.gameObject.transform.parent = BattleManager.Get().ObjectRoot.transform;	// エネミーのレイヤーへ追加
					gate.Initialize( new Vector3( point.posx, point.posy, OffsetZFlag), rp.pattern_mst_id );
					gateControllerList.Add( gate );
				} else {
					// 既存のゲートにIDを追加
					gate.AddPattern( rp.pattern_mst_id );
				}
			}
		}
		
		// Runs after all gates exist so the depth stagger covers the whole set.
		FixGateZPos();
	
		//カメラにマップ情報を伝える
		CameraManager.Get().Initialize( info.map_screen_x, info.map_screen_y, true );

		//フィールドエフェクトを発動
		StartFieldEffect( "CmnEff_stage_fog" );
		
		// Starts the fog already dimmed. With the other factors at 1, tiles and gates get
		// 0.5*0.5=0.25 grey and the back material 0.3*0.5=0.15.
		SetFade( eFadeType.Fog, 0.5f );
		SetFade( eFadeType.FogBack, 0.3f );
		// SetFade leaves target and current equal, so UpdateColor would see no change on its own;
		// forcing it pushes these colours now.
		UpdateColor(true);
	}
	

	public void InitMapTip()
	{
		daStageInfo info = DataManager.stageInfo;
		ResourceManager rm = Singleton<ResourceManager> .GetInstance();

		// Inverted seeds, so any tile position replaces them on the first comparison.
		vMapAABB_Max = new Vector3(-100000.0f, -100000.0f, -100000.0f );
		vMapAABB_Min = new Vector3(100000.0f, 100000.0f, 100000.0f );

		screenSize = new Vector2( DataManager.stageInfo.map_screen_x, DataManager.stageInfo.map_screen_y );

		// エフェクト用
		rootFar = new GameObject("StageFar").transform;
		rootFar.parent = BattleManager.Get().StageRoot.transform;
		// 中間用
		rootCenter = new GameObject("StageCenter").transform;
		rootCenter.parent = BattleManager.Get().StageRoot.transform;
		// 普通用
		rootNear = new GameObject("StageNear").transform;
		rootNear.parent = BattleManager.Get().StageRoot.transform;

		// Far and near roots start at the screen centre, and LateUpdate then shifts them with the
		// camera.
		rootFar.position = new Vector3( screenSize.x / 2.0f, screenSize.y / 2.0f, 0 );
		rootNear.position = new Vector3( screenSize.x / 2.0f, screenSize.y / 2.0f, 0 );

		matBack = null;
		matList.Clear();

		// Caches Resources.Load per prefab path for the back list so repeated tile names load
		// once; the front list loads each time.
		Dictionary<string, Object> objDic = new Dictionary<string, Object>();

		// マップ背景系
		if( info.map_list_back != null ){
			foreach( MapTipInfo mapTipInfo in info.map_list_back ){
				string wkMapName = "Map/" + mapTipInfo.name;
				if( objDic.ContainsKey( wkMapName ) == false ) objDic[ wkMapName ] = Resources.Load( wkMapName );
				Object fab = objDic[wkMapName];
				// Far-layer tiles sit at z 20 behind everything. Other layers step toward negative
				// Z by 0.1 per layer, so layer 3 gives -0.3.
				float posz = ( mapTipInfo.layer == (int)ePointLayer.Far ) ? 20.0f : mapTipInfo.layer * -0.1f;
				GameObject go = (GameObject)GameObject.Instantiate( fab, new Vector3( mapTipInfo.posx, mapTipInfo.posy, posz ), Quaternion.identity);
				Transform tran = go.transform;
				// A negative scalex becomes a 180 degree turn about Y with positive scale,
				// mirroring the tile without a negative scale.
				tran.rotation = Quaternion.Euler(0, mapTipInfo.scalex < 0 ? 180.0f : 0, mapTipInfo.rot);
				tran.localScale = new Vector3( Mathf.Abs(mapTipInfo.scalex), Mathf.Abs(mapTipInfo.scaley), 1.0f );
				tran.parent = (mapTipInfo.layer == (int)ePointLayer.Far) ? rootFar : rootCenter;
				go.isStatic = true;
				
				// sharedMaterial is shared by every instance, so the texture and colour set below
				// apply to all tiles using it. matList holds each such material once so it is set
				// up only once.
				Material mat = go.GetComponent<Renderer>().sharedMaterial;
				// The "map_Back" material gets the "_Back" texture and is tinted separately
				// through matBack. Every other material takes "_B" when its tile name contains
				// "map_G", otherwise "_A".
				if( mapTipInfo.name == "map_Back" ){
					if( matBack != mat ){
						matBack = mat;
						ResourceData rd = rm.LoadAssetbundle( "Map/" + info.map_texture, info.map_texture + "_Back", eResourceTag.None );
						mat.mainTexture = (Texture)rd.m_data;
						// Starts at half grey, matching the 0.5 base that UpdateColor applies when
						// all fades are 1.
						mat.color = new Color(0.5f,0.5f,0.5f);
					}
				} else if(!matList.Contains( mat )){
					matList.Add(mat);
					string wkName = info.map_texture + (mapTipInfo.name.Contains("map_G") ? "_B" : "_A");
					ResourceData rd = rm.LoadAssetbundle( "Map/" + info.map_texture, wkName, eResourceTag.None );
					mat.mainTexture = (Texture)rd.m_data;
					mat.color = new Color(0.5f,0.5f,0.5f);
				}

				// AABB更新.
				if (vMapAABB_Max.x < mapTipInfo.posx) {
					vMapAABB_Max.x = mapTipInfo.posx;
				}

				if (vMapAABB_Max.y < mapTipInfo.posy) {
					vMapAABB_Max.y = mapTipInfo.posy;
				}

				if (vMapAABB_Max.z < posz) {
					vMapAABB_Max.z = posz;
				}

				if (vMapAABB_Min.x > mapTipInfo.posx) {
					vMapAABB_Min.x = mapTipInfo.posx;
				}

				if (vMapAABB_Min.y > mapTipInfo.posy) {
					vMapAABB_Min.y = mapTipInfo.posy;
				}

				if (vMapAABB_Min.z > posz) {
					vMapAABB_Min.z = posz;
				}
			}
		}

		// マップ前景
		if( info.map_list_front != null ){
			foreach( MapTipInfo mapTipInfo in info.map_list_front ){
				Object fab = Resources.Load( "Map/" + mapTipInfo.name );
				// Front tiles use z = -layer*0.1 with no far case. Layers at or above
				// ePointLayer.Front go under rootNear, the rest under rootCenter.
				GameObject go = (GameObject)GameObject.Instantiate( fab, new Vector3( mapTipInfo.posx, mapTipInfo.posy, -mapTipInfo.layer * 0.1f), Quaternion.identity);
				Transform tran = go.transform;
				tran.rotation = Quaternion.Euler(0, mapTipInfo.scalex < 0 ? 180.0f : 0, mapTipInfo.rot);
				tran.localScale = new Vector3( Mathf.Abs(mapTipInfo.scalex), Mathf.Abs(mapTipInfo.scaley), 1.0f );
				tran.parent = (mapTipInfo.layer >= (int)ePointLayer.Front) ? rootNear : rootCenter;
				go.isStatic = true;
				
				Material mat = go.GetComponent<Renderer>().sharedMaterial;
				if( !matList.Contains( mat ) ){
					matList.Add( mat );
					string wkName = info.map_texture + (mapTipInfo.name.Contains("map_G") ? "_B" : "_A");
					ResourceData rd = rm.LoadAssetbundle( "Map/" + info.map_texture, wkName, eResourceTag.None );
					mat.mainTexture = (Texture)rd.m_data;
					mat.color = new Color(0.5f,0.5f,0.5f);
				}


				// AABB更新.
				float posz = -mapTipInfo.layer * 0.1f;

				if (vMapAABB_Max.x < mapTipInfo.posx) {
					vMapAABB_Max.x = mapTipInfo.posx;
				}

				if (vMapAABB_Max.y < mapTipInfo.posy) {
					vMapAABB_Max.y = mapTipInfo.posy;
				}

				if (vMapAABB_Max.z < posz) {
					vMapAABB_Max.z = posz;
				}

				if (vMapAABB_Min.x > mapTipInfo.posx) {
					vMapAABB_Min.x = mapTipInfo.posx;
				}

				if (vMapAABB_Min.y > mapTipInfo.posy) {
					vMapAABB_Min.y = mapTipInfo.posy;
				}

				if (vMapAABB_Min.z > posz) {
					vMapAABB_Min.z = posz;
				}
			}
		}

		// 色調初期化
		for( int i = 0; i < (int)eFadeType.Max; ++i ) tgtFade[i] = curFade[i] = 1.0f;
		blendColor = Color.white;
		playerColor = Color.white;
		enemyColor = Color.white;
		blendTime = blendTimeMax = 0.0f;
	}
	
	public List<FlagController> InitFlag()
	{
		daStageInfo info = DataManager.stageInfo;
		
		Transform rootTran = new GameObject( "StageFlag" ).transform;
		rootTran.parent = BattleManager.Get().StageRoot.transform;
		
		// Each FlagPoint gets its own FlagObject under a new StageFlag root. Controllers are
		// appended to flagControllerList, which is also returned.
		foreach( FlagPoint point in info.flag_list ){
			GameObject go = (GameObject)GameObject.Instantiate( Resources.Load("Stage/Prefabs/FlagObject") );
			go.transform.parent = rootTran;
			FlagController fc = go.GetComponent<FlagController>();
			fc.Initialize( point );
			flagControllerList.Add( fc );
		}	
		return flagControllerList;
	}
	
	public List<GoalController> InitGoal()
	{
		daStageInfo info = DataManager.stageInfo;
		
		// Goals go under ObjectRoot rather than StageRoot and are appended to goalControllerList.
		foreach( GoalPoint point in info.goal_list ){
			// ゴール生成
			GameObject go = (GameObject)GameObject.Instantiate( Resources.Load("Stage/Prefabs/GoalObject")) ;
			go.transform.parent = BattleManager.Get().ObjectRoot.transform;	// エネミーのレイヤーへ追加
			GoalController gc = go.GetComponent<GoalController>();
			gc.Initialize( point );
			goalControllerList.Add( gc );
		}	
		return goalControllerList;
	}
	#endregion -- マップチップ作成処理 --------------------------------------------
	
	//-------------------------------------------------------------------------
	/// <summary>
	/// ポイント座標、フラッグ座標、ゴール座標を取得
	/// </summary>
	/// <returns>The point.</returns>
	/// <param name="route_point_mst_id">Route point mst identifier.</param>
	public RoutePoint GetPoint( int route_point_mst_id ){
		daStageInfo stageInfo = DataManager.stageInfo;
		// Linear search of point_list; returns null when no point has the id.
		foreach( RoutePoint point in stageInfo.point_list ){
			if(point.route_point_mst_id == route_point_mst_id) return point;
		}
		return null;
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// ポイント座標を取得（ルートパターンから）
	/// 敵が参照してほしいのはこっち
	/// </summary>
	public RoutePoint GetPointByPattern( int pattern_mst_id, int index){
		daStageInfo stageInfo = DataManager.stageInfo;
		// Negative indices return null. An index beyond a pattern's connections skips that pattern
		// and the search goes on, ending in null.
		if( index < 0) return null;
		foreach( RoutePattern rp in stageInfo.route_list ){
			if(rp.pattern_mst_id == pattern_mst_id && rp.connect_list.Length > index ) return GetPoint( rp.connect_list[index].to_point_id );
		}
		return null;
	}
	
	//-------------------------------------------------------------------------
	/// <summary>
	/// ポイントインデックスを取得（ルートパターンから）
	/// </summary>
	public int GetIndexByPattern( int pattern_mst_id, int route_point_mst_id){
		daStageInfo stageInfo = DataManager.stageInfo;

		foreach( RoutePattern rp in stageInfo.route_list ){
			if(rp.pattern_mst_id == pattern_mst_id){
				int wkCnt = rp.connect_list.Length;
				for( int j = 0; j < wkCnt; j++ ){
					if(rp.connect_list[j].to_point_id == route_point_mst_id ){
						return j;
					}
				}
			}
		}
		// Returns 0 both when the point is the first connection and when nothing matches, so
		// callers cannot tell the two apart.
		return 0;
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// ポイント座標を取得（ルート座標とルートパターンから）
	/// </summary>
	/// <returns>The point.</returns>
	/// <param name="pattern_mst_id">Pattern mst identifier.</param>
	/// <param name="route_point_mst_id">Route point mst identifier.</param>
	/// <param name="offset">Offset.</param>
	public RoutePoint GetPointByPatternOffset( int pattern_mst_id, int route_point_mst_id, int offset){
		daStageInfo stageInfo = DataManager.stageInfo;


		foreach( RoutePattern rp in stageInfo.route_list ){
			if(rp.pattern_mst_id == pattern_mst_id){
				int wkCnt = rp.connect_list.Length;
				for( int j = 0; j < wkCnt; j++ ){
					// With connections A,B,C,D and route point B (j=1), offset 2 returns D. Offset
					// 3 gives 4, which is not below 4, so the search continues and ends with null.
					if(rp.connect_list[j].to_point_id == route_point_mst_id && j + offset < wkCnt){
						return GetPoint( rp.connect_list[j + offset].to_point_id );
					}
				}
			}
		}
		return null;
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// フラグ情報を取得
	/// </summary>
	/// <returns>The point.</returns>
	/// <param name="route_point_mst_id">Route point mst identifier.</param>
	public FlagPoint GetFlag( int flag_mst_id ){
		daStageInfo stageInfo = DataManager.stageInfo;
		foreach( FlagPoint point in stageInfo.flag_list ){
			if(point.flag_mst_id == flag_mst_id) return point;
		}

		// Unknown ids are logged as errors and return null; GetFlagController does the same.
		Debug.LogError( "flag_mst_id: " + flag_mst_id );
		return null;
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// フラグコントローラーを取得
	/// </summary>
	/// <returns>The point.</returns>
	/// <param name="route_point_mst_id">Route point mst identifier.</param>
	public FlagController GetFlagController( int flag_mst_id ){
		foreach( FlagController fc in flagControllerList ){
			if(fc.point.flag_mst_id == flag_mst_id) return fc;
		}
		Debug.LogError( "flag_mst_id: " + flag_mst_id );
		return null;
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// 全フラグコントローラーを取得
	/// </summary>
	/// <returns>The point.</returns>
	/// <param name="route_point_mst_id">Route point mst identifier.</param>
	public List<FlagController> GetFlagControllerList(){
		return flagControllerList;
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// ゴールいっちゃん。
	/// </summary>
	public GoalController GetGoalController(){
		// 現在はひとつのみ
		return goalControllerList[0];
	}

	//-------------------------------------------------------------------------
	// ゲートオブジェクトを探す
	//-------------------------------------------------------------------------
	public GateController GetGateController( int pattern_mst_id )
	{
		// The first gate whose pattern matches is returned.
		foreach( GateController gate in gateControllerList ){
			if( gate.IsRouteMatch(pattern_mst_id ) ){
				return gate;
			}
		}
		return null;
	}
	public GateController GetGateController( RoutePoint routePoint )
	{
		foreach( GateController gate in gateControllerList ){
			// InitStage uses this to share one gate among patterns that start at the same point.
			if( gate.IsPointMatch(routePoint ) ){
				return gate;
			}
		}
		return null;
	}


	//-------------------------------------------------------------------------
	// フェード処理
	//-------------------------------------------------------------------------
	public void ReqFade( eFadeType type, float fade )
	{
		// Sets only the target, and UpdateColor eases toward it. SetFade jumps at once but does
		// not repaint until UpdateColor next sees a change or is forced.
		tgtFade[(int)type] = fade;
	}
	public void SetFade( eFadeType type, float fade )
	{
		tgtFade[(int)type] = curFade[(int)type] = fade;
	}
	
	//-------------------------------------------------------------------------
	// 画面ブレンド処理
	//-------------------------------------------------------------------------
	public void ReqBlendColor( Color col, float time )
	{
		blendColor = col;
		// The tint starts fully at col and eases to white over time seconds of Time.deltaTime; a
		// time of 0 or less applies nothing.
		blendTime = blendTimeMax = time;
	}
	
	//-------------------------------------------------------------------------
	// 注意喚起演出
	//-------------------------------------------------------------------------
	public void ReqWarning()
	{
		// 一旦延長しないようにする
		if( warningTime <= 0.0f ) warningTime = 1;

	}
	public bool isWarningFinished()
	{
		return warningTime <= 0.0f;
	}

	//-------------------------------------------------------------------------
	// 色調調整
	//-------------------------------------------------------------------------
	private void UpdateColor( bool forceUpdate = false )
	{
		bool isChange = forceUpdate;
		Color col = Color.white;
		for( int i = 0; i < (int)eFadeType.Max; ++i ){
			// 目標値へ到達していなければ加算
			if( tgtFade[i] != curFade[i] ){
				// Each call closes 20% of the gap and snaps when it is within 0.05. Going from 1
				// to 0.5, the gap runs 0.5, 0.4, 0.32 and so on, reaching 0.043 on the 11th call,
				// where it snaps.
				curFade[i] += (tgtFade[i] - curFade[i]) * 0.2f;
				if( Mathf.Abs( tgtFade[i] - curFade[i] ) <= 0.05f ) curFade[i] = tgtFade[i];
				isChange = true;
			}
		}
		// 画面ブレンド
		if( blendTime > 0.0f ){
			blendTime -= Time.deltaTime;
			// blendRatio falls from 1 to 0, so the tint moves from blendColor to white; halfway
			// through it is an even mix.
			float blendRatio = blendTime > 0.0f ? blendTime / blendTimeMax : 0.0f;
			col = col * (1.0f - blendRatio) + blendRatio * blendColor;
			isChange = true;
		}
		// 注意喚起演出
		if(warningTime > 0){
			float tScale = BattleManager.Get().GetDeltaTime();
			// 倍速関係
			if( BattleManager.Get().GetTimeScale() > 1.0f ){
				// At time scale 2, a battle delta of 0.032 counts as 0.016 here.
				tScale /= BattleManager.Get().GetTimeScale();
			}

			warningTime -= tScale;
			// One red pulse: ratio is 0 at warningTime 1, peaks at 0.5 when warningTime is 0.5,
			// and returns to 0 as it reaches 0.
			float ratio = warningTime > 0 ? 0.25f - 0.25f *  Mathf.Cos(warningTime * Mathf.PI * 2.0f): 0;
			col = col * (1.0f-ratio) + ratio * Color.red;
			isChange = true;
		}

		// Materials and gates are written only on a change, so idle frames skip the loops.
		if( isChange ){

			//プレイヤーを強調する演出だから、プレイヤー以外を同系色で暗くする
			float fade = 1.0f;
			// Tiles and gates multiply the DragBG, Storm, Boss, Skill and Fog fades with a 0.5
			// base, then the blend and warning colour. The back material uses FogBack instead of
			// Fog.
			fade = curFade[(int)eFadeType.DragBG] * curFade[(int)eFadeType.Storm] * curFade[(int)eFadeType.Boss] * curFade[(int)eFadeType.Skill] * curFade[(int)eFadeType.Fog] * 0.5f;
			Color wfCol = new Color( fade, fade, fade, 1.0f ) * col;
			fade = curFade[(int)eFadeType.DragBG] * curFade[(int)eFadeType.Storm] * curFade[(int)eFadeType.Boss] * curFade[(int)eFadeType.Skill] * curFade[(int)eFadeType.FogBack] *0.5f;
			Color backCol = new Color( fade, fade, fade, 1.0f ) * col;
			fade = curFade[(int)eFadeType.DragFlag] * curFade[(int)eFadeType.Skill] * curFade[(int)eFadeType.Boss] * 0.5f;
			Color mapCol = new Color( fade, fade, fade, 1.0f );

			//キャラクタースプライトの明るさ
			fade = curFade[(int)eFadeType.DragBG] * curFade[(int)eFadeType.Boss];
			enemyColor = new Color( fade, fade, fade,1.0f );
			fade = curFade[(int)eFadeType.DragPlayer] * curFade[(int)eFadeType.Boss];
			playerColor = new Color( fade, fade, fade,1.0f );


			if( matBack != null ) matBack.color = backCol;
			foreach( Material mat in matList ) mat.color = wfCol;
			foreach( GateController gate in gateControllerList ) gate.SetColor(wfCol);
		}
	}
	
	//-------------------------------------------------------------------------
	/// <summary>
	/// 色取得
	/// </summary>
	/// <returns></returns>
	/// <param name="type"></param>
	public Color GetCharaColor( eUnitType type )
	{
		// Any type other than eUnitType.Player gets the enemy tint.
		return type == eUnitType.Player ? playerColor : enemyColor;
	}
	
	//-------------------------------------------------------------------------
	/// <summary>
	/// スケール調整
	/// </summary>
	/// <returns></returns>
	/// <param name="type"></param>
	public void SetFarScale( float scale )
	{
		if( rootFar != null ) {
			// Scales below 1 are raised to 1, so the far layer never shrinks; Z scale stays 1.
			scale = Mathf.Max(1.0f, scale);
			rootFar.localScale = new Vector3( scale, scale, 1 );
		}
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// フィールドエフェクト再生
	/// </summary>
	/// <returns></returns>
	/// <param name="effName"></param>
	public void StartFieldEffect( string effName )
	{
		// A running field effect is wound down first, so fieldEffect holds only one at a time.
		FinishFieldEffect();
		EffectDesc effDesc = new EffectDesc( "Effect/Prefabs/" + effName, CameraManager.Get().GetCameraPosition() );
		// Parented to the camera, so the effect moves with the view.
		effDesc.parent = CameraManager.Get().GetCameraTransform();
		effDesc.loop = true;
		effDesc.depth = EffectDesc.eDepth.Map;
		fieldEffect = EffectManager.Get().Create3DEffect( effDesc );
	}
	public void FinishFieldEffect()
	{
		if( fieldEffect != null ){
			float wkDurtion = 0.0f;
			ParticleSystem[] particleSystems = fieldEffect.GetComponentsInChildren<ParticleSystem>();
			foreach( ParticleSystem ps in particleSystems ){
				ps.loop = false;
				ps.enableEmission = false;
				// Destruction waits for the longest duration plus start lifetime plus delay across
				// the child systems, so particles already emitted can die out; 2 + 3 + 0.5 gives
				// 5.5 seconds.
				float fTime = ps.duration + ps.startLifetime + ps.startDelay;
				wkDurtion = Mathf.Max( fTime, wkDurtion);
			}
			
			GameObject.Destroy( fieldEffect.gameObject, wkDurtion );
			fieldEffect = null;
		}
	}
	
	//-------------------------------------------------------------------------
	/// <summary>
	/// プレゼンテーション用の強制表示
	/// </summary>
	/// <returns></returns>
	public void ExecSoloMode()
	{
		foreach( FlagController flag in flagControllerList ){
			// Only flags still in Waiting are released; others keep their state.
			if(flag.status == FlagController.eStatus.Waiting ){
				flag.SetWaiting(false);
			}
		}
	}
	
	//ゲート表示位置順に下から配置しなおす
	private List<GateController> SortGateByY()
	{
		// Works on a copy so gateControllerList keeps its creation order.
		List<GateController> gates = new List<GateController>() ;
		for(int i=0; i<gateControllerList.Count; i++)
		{
			gates.Add(gateControllerList[i]);
		}
		// Exchange sort by local y, highest first: gates at y 300, 100, 200 come out as 300, 200,
		// 100.
		for(int i=0; i<gates.Count - 1; i++)
		{
			for(int j=i + 1; j<gates.Count; j++)
			{
				Vector3 ithPos = gates[i].GetMyTransform().localPosition;
				Vector3 jthPos = gates[j].GetMyTransform().localPosition;
				if(ithPos.y < jthPos.y)
				{
					GateController temp = gates[i];
					gates[i] = gates[j];
					gates[j] = temp;			
				}
			}
		}

		return gates;
	}

	//ゲートZ位置調整(上にある順)
	private void FixGateZPos()
	{
		List<GateController> gates = SortGateByY();
		const float dist = 0.2f;//下にあるゲートは手元に出すので、上にあるゲートを奥にしておく
		for(int i=0; i<gates.Count ; i++)
		{
			Vector3 v = gates[i].transform.localPosition;
			// Each lower gate moves 0.2 further toward negative Z. For the three gates above,
			// starting at OffsetZFlag -6, z becomes -6, -6.2 and -6.4.
			v.z -= i * dist;
			gates[i].transform.localPosition = v;
		}
		gates.Clear() ;
		gates = null;
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// 前景のオフセットキーを生成
	/// </summary>
	/// <returns></returns>
	/// <param name="type"></param>
	public int GenerateOffsetKey( UnitParameter param )
	{
		int ret = 0;
		if( param.type == eUnitType.Player ){
			ret = OffsetZKeyPlayer;
		} else {
			// From the starting cue of 10, calls return 11 through 19 and then wrap to 10, so ten
			// enemy keys are used in rotation before they repeat. The player always gets 7.
			OffsetZKeyEnemyCue = ( OffsetZKeyEnemyCue + 1 < OffsetZKeyEnemyMax ) ? OffsetZKeyEnemyCue + 1 : OffsetZKeyEnemyMin;
			ret = OffsetZKeyEnemyCue;
		}
		return ret;
	}
	public int GenerateSkillOffsetKey(UnitParameter param )
	{
		// 制限時間リミット
		OffsetZKeySkillTime = 5.0f;
		// Always returns 8, one above the player key, and restarts the 5 second timer that Update
		// counts down.
		return (OffsetZKeyPlayer + 1);
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// オフセットを計算
	/// </summary>
	/// <returns>The offset z.</returns>
	/// <param name="offsetKey">Offset key.</param>
	/// <param name="yPos">Y position.</param>
	public float GetOffsetZUnit( int offsetKey, float yPos )
	{
		// Depends only on offsetKey: key 7 gives -10 - 7*1.2 = -18.4 and key 12 gives -24.4. Keys
		// wrap every 50, so key 50 gives -10 again.
		return UnitOffsetBase - (offsetKey % UnitOffsetKeyMax) * UnitOffset;
	}
}
