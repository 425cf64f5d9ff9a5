/*
 * Runs the unit evolution screen as a named-state machine: pick a base unit, view the evolution
 * materials, confirm, send the evolution request, load the unit's model assets, play the additive
 * EvolEvent and GetEvent2 scenes, show the result detail, then go back to base selection. UI
 * callbacks only raise bool flags, which the current state's update reads and each Init clears
 * through ResetFlg. State updates wait on UnitEvoMover.IsEnd before taking list or button actions,
 * and ModelResInfo carries asset handles from loading into the static DataManager fields that the
 * event scenes use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitEvoSceneController : MonoBehaviour {

	/// <summary>
	/// Read only by State_Result, which waits for it to become true. ResetFlg clears it at the
	/// start of each state that calls it.
	/// </summary>
	public static bool		s_bOnEndEvent = false;

	const int MAQUEE_BASE = 0;
	const int MAQUEE_EVO = 1;


	const string ST_Idle 				= "idle";
	const string ST_SelectBase 			= "baseSel";
	const string ST_Evo					= "evo";
	const string ST_Confirm				= "confirm";
	const string ST_WaitEvoHttp			= "waitEvoHttp";
	const string ST_WaitResLoad			= "waitResLoad";
	const string ST_Result				= "result";
	const string ST_WaitResLoad2		= "waitResLoad2";
	const string ST_WaitSceneLoad		= "waitSceneLoad";
	const string ST_EffectGet			= "effectget";
	const string ST_Detail				= "detail";
	const string ST_End					= "end";

	public UITexture		m_Bg;
	public UnitEvolutionInfo		m_UnitMergeEvolutionInfo;
	public GameObject		m_goConfirmRoot;
	public GameObject		m_goDetailRoot;

	public GameObject	m_goCurRoot;
	public GameObject	m_nullArrow;

	/// <summary>
	/// Click flags set from widget callbacks and consumed by the state updates.
	/// </summary>
	bool		m_bOnClickReturn			= false;
	bool		m_bOnClickHero			= false;
	bool		m_bOnClickEvo			= false;
	bool		m_bOnClickYes			= false;
	bool		m_bOnClickNo			= false;

	UnitHeroSelectController		m_UnitHeroSelectCtr;
	TitleBarHeroController		m_TitleBarCtr;
	GameObject			m_UnitEvoConfirmWindow;
	UnitDetailWindowController				m_UnitDetailWindowCtr;

	private UnitEvoMover	m_UnitEvoMover;
	ModelResInfo			m_ModelResInfo;

	/// <summary>
	/// Master ID of the chosen base, captured in State_SelectBase and used to find both the pre-
	/// and post-evolution master data.
	/// </summary>
	int 			m_BaseHeroMstID;
	long 			m_BaseHeroID;
	long[]			m_EvoMaterialIDArr;
	HttpUnitEvolRes m_HttpUnitEvoRes;

	StateFuncs					m_StateFuncs;

	/// <summary>
	/// Sub-step inside the current state. ResetFlg sets it back to 0.
	/// </summary>
	int m_iSubState = 0;

	//============================
	// StartとCreate〜
	//============================
	IEnumerator Start () {
		CommonUtil.SetCommonBg( m_Bg );
		// Both the device back button and the header's return button set the same flag, so every
		// state treats them alike.
		ApePlugin.ButtonInterface.SetBackBtnCallback (() => {
			m_bOnClickReturn = true;
		});

		GameObject	goThis	= gameObject;

		// ミッション情報更新
		m_MissionDataManager = Singleton< MissionDataManager >.GetInstance();

		//==========================
		// ベース選択、素材選択ごみウィンドウ
		//==========================
		m_UnitMergeEvolutionInfo.Init( delegate {
			m_bOnClickEvo = true;
		} );
		// The info window stays hidden until a state activates it.
		m_UnitMergeEvolutionInfo.gameObject.SetActive( false );

		//─────────────────────────────
		// ベース選択確定ウィンドウ生成
		//─────────────────────────────

		HeroResourceManager	heroResMgr	= goThis.AddComponent< HeroResourceManager >();

		GameObject goTmp =  WidgetUtil.FindChild.GameObject("null_HeroList",goThis);
		{
			UnitHeroSelectController ctr = UnitHeroSelectController.Create();
			ctr._HeroResMgr				= heroResMgr;

			WidgetUtil.Set.Parent( ctr.gameObject, goTmp, Vector3.zero);

			UnitHeroSelectController.InitDesc initdesc	= new UnitHeroSelectController.InitDesc();
			initdesc._callback      	= ()=>{
				m_bOnClickHero = true;
			};
			initdesc._eMode				= UnitHeroSelectController.Mode.Evo;
			initdesc._eViewMode			= UnitHeroSelectController.ViewMode.MiniIcon;
			initdesc._eFilterHero		= UnitSortController.FilterHero.Hero;
			initdesc._EnableSelectTotal	= false;
			initdesc._EnableWaitState	= true;
			ctr.Init( initdesc );

			HeroScrollList	stripScrollList	= HeroScrollListFactory.Create(
				HeroScrollListFactory.Type.Normal,
				HeroScrollListFactory.ElemType.Strip
			);
			ctr.SetStripScrollView( stripScrollList );

			HeroScrollList	miniIconScrollList	= HeroScrollListFactory.Create(
				HeroScrollListFactory.Type.Normal,
				HeroScrollListFactory.ElemType.MiniIcon
			);
			ctr.SetMiniIconScrollView( miniIconScrollList );

			// The selector starts inactive; State_SelectBase_Init refreshes and shows it.
			ctr._HeightBg	= UnitSceneUtil.SCROLL_HEIGHT_LONG;
			
			m_UnitHeroSelectCtr	= ctr;
			ctr.gameObject.SetActive( false );
		}

		//==========================
		// ヘッダー
		//==========================
		GameObject headerRoot = WidgetUtil.FindChild.GameObject( "null_UnitHeader", goThis );
		{
			TitleBarHeroController ctr = TitleBarHeroController.Create( headerRoot );
			ctr.Init( string.Empty, delegate {
				m_bOnClickReturn = true;
			} );

			m_TitleBarCtr = ctr;
		}

		// Evo移動
		m_UnitEvoMover	= GetComponent< UnitEvoMover >();

		// The mover takes the selector's tab-scroll and sort tweens as its base-list group, so the
		// selector must be built before this.
		UnitEvoMover.InitDesc	initDesc	= new UnitEvoMover.InitDesc();
		initDesc.tweenBaseScrollList	= m_UnitHeroSelectCtr._tweenTabScroll;
		initDesc.tweenBaseSortPanel		= m_UnitHeroSelectCtr._tweenSort;
		m_UnitEvoMover.Init( initDesc );

		// m_StateFuncs stays null until this runs, which is why Update checks it first.
		m_StateFuncs	= new StateFuncs();
		m_StateFuncs.Add( new StateFuncs.Elem( ST_SelectBase,		State_SelectBase,		State_SelectBase_Init,		State_SelectBase_Leave ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Evo,				State_Evo,				State_Evo_Init,				State_Evo_End ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Confirm,			State_Confirm,			State_Confirm_Init,			State_Confirm_End ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_WaitEvoHttp,		State_WaitEvoHttp,		State_WaitEvoHttp_Init ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_WaitResLoad,		State_WaitResLoad,		State_WaitResLoad_Init ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Result,			State_Result,			State_Result_Init ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_WaitResLoad2,		State_WaitResLoad2,		State_WaitResLoad2_Init ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_WaitSceneLoad,	State_WaitSceneLoad,	State_WaitSceneLoad_Init ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_EffectGet,		State_EffectGet,		State_EffectGet_Init,		State_EffectGet_End ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Detail,			State_Detail,			State_Detail_Init,			State_Detail_End ) );
		// Terminal state with no callbacks, entered just before the scene change to "Return".
		m_StateFuncs.Add( new StateFuncs.Elem( ST_End,				null,					null ) );

		m_StateFuncs.SetState( ST_SelectBase );
		yield break;
	}

	void   Update()
	{
		if( m_StateFuncs != null )
		{
			m_StateFuncs.Update();
		}
	}

	void   ResetFlg()
	{
		m_bOnClickReturn		= false;
		m_bOnClickHero			= false;
		m_bOnClickEvo			= false;
		m_bOnClickYes			= false;
		m_bOnClickNo			= false;
		s_bOnEndEvent			= false;

		m_iSubState = 0;
	}

	/// <summary>
	/// The base list is held in its wait state and the info window stays visible while the
	/// MainToBase animation runs. State_SelectBase swaps them once the mover is idle.
	/// </summary>
	void   State_SelectBase_Init()
	{
		ResetFlg();
		
		m_UnitHeroSelectCtr.RefreshScrollView();
		m_UnitHeroSelectCtr.gameObject.SetActive( true );
		m_UnitHeroSelectCtr.SwitchStateToWait();

		m_UnitMergeEvolutionInfo.gameObject.SetActive( true );
		
		m_TitleBarCtr.PlayAndChangeName( SceneDefine.GetSceneTitle("UnitEvol",0) );

		UnitSceneUtil.RefreshFooterMaquee(MAQUEE_BASE);

		m_UnitEvoMover.Play( UnitEvoMover.AnimKind.MainToBase );
	}

	/// <summary>
	/// Step 0 waits for the slide-in to end. Step 1 handles back and hero-pick clicks.
	/// </summary>
	void   State_SelectBase()
	{
		if( m_iSubState == 0 )
		{
			if( m_UnitEvoMover.IsEnd() )
			{
				m_UnitMergeEvolutionInfo.gameObject.SetActive( false );
				m_UnitHeroSelectCtr.SwitchStateToList();

				m_iSubState++;
			}
		}
		else
		if( m_iSubState == 1 )
		{
			if( m_bOnClickReturn)
			{
				m_bOnClickReturn = false;
				// ST_End is set before ChangeScene, and the isChangeScene guard keeps a second
				// press from requesting the scene change twice.
				if( !SceneManager.GetInstance().isChangeScene )
				{
					m_StateFuncs.SetState( ST_End );
					SceneManager.GetInstance().ChangeScene("Return");
				}
				return;
			}
			
			if( m_bOnClickHero )
			{
				// The selected data ID is resolved to its master ID here, so later states need
				// only m_BaseHeroID and m_BaseHeroMstID.
				m_BaseHeroID	= m_UnitHeroSelectCtr._SelectedHeroID;

				UnitDataInfo dataInfo = DataManager.user.GetUnitDataByDataId( m_BaseHeroID );
				m_BaseHeroMstID = dataInfo.unit_player_mst_id;

				m_StateFuncs.SetState( ST_Evo );
				return;
			}
		}
	}

	void	State_SelectBase_Leave()
	{
		m_UnitHeroSelectCtr.SwitchStateToWait();
	}

	void   State_Evo_Init()
	{
		ResetFlg();

		m_UnitMergeEvolutionInfo.gameObject.SetActive( true );
		m_UnitMergeEvolutionInfo.Refresh( m_BaseHeroID );
		
		m_TitleBarCtr.PlayAndChangeName( SceneDefine.GetSceneTitle("UnitEvol",1) );

		UnitSceneUtil.RefreshFooterMaquee(MAQUEE_EVO);
		m_nullArrow.SetActive( false );

		// The slide runs only when coming from base selection. Returning from Confirm or a failed
		// request skips it, so IsEnd is already true on the first update.
		if( m_StateFuncs.GetOldStateName() == ST_SelectBase )
		{
			m_UnitEvoMover.Play( UnitEvoMover.AnimKind.BaseToMain );
		}
	}

	readonly string	kAnim_OK	= "unitEvoArowOk";
	readonly string	kAnim_NG	= "unitEvoArowNG";

	void   State_Evo()
	{
		if( m_iSubState == 0 )
		{
			if( m_UnitEvoMover.IsEnd() )
			{
				m_nullArrow.SetActive( true );
				Animation	animCom	= m_nullArrow.GetComponent< Animation >();
				// The arrow plays the OK or NG clip based on whether the info window reports the
				// evolution as possible.
				string		szName	= m_UnitMergeEvolutionInfo._IsEnableEvo ? kAnim_OK : kAnim_NG;
				animCom.Play( szName );

				m_UnitHeroSelectCtr.gameObject.SetActive( false );

				m_iSubState++;
			}
		}
		else
		if( m_iSubState == 1 )
		{
			if( m_bOnClickReturn )
			{
				m_StateFuncs.SetState( ST_SelectBase );
				return;
			}
			else
			if( m_bOnClickEvo )
			{
				// The material data IDs are captured now and sent later by State_WaitEvoHttp_Init.
				m_EvoMaterialIDArr	= m_UnitMergeEvolutionInfo.GetEvoMatUniqueIDArr();
				m_StateFuncs.SetState( ST_Confirm );
				return;
			}
		}
	}

	void   State_Evo_End()
	{
	}

	void	State_Confirm_Init()
	{
		ResetFlg();

		// The confirm window gets master IDs (base unit and materials), while the request uses
		// data IDs.
		HeroConfirm	heroConfirm	= HeroConfirm.Create();
		WidgetUtil.Set.Parent( heroConfirm.gameObject, m_goConfirmRoot, new Vector3( 0, 0, UnitSceneUtil.Z_CONFIRM ) );
		m_UnitEvoConfirmWindow			= heroConfirm.gameObject;
		heroConfirm._Mode	= HeroConfirm.Mode.Evo;
		UnitDataInfo dataInfo = DataManager.user.GetUnitDataByDataId( m_BaseHeroID );
		int befUnitId = dataInfo.unit_player_mst_id;
		heroConfirm._BeforeUnitID			= befUnitId;
		heroConfirm._EvoItemIDArr			= m_UnitMergeEvolutionInfo.GetEvoMatMstIDArr();
		heroConfirm._yesCallback	= delegate{ m_bOnClickYes = true; };
		heroConfirm._noCallback		= delegate{ m_bOnClickNo = true; };
		heroConfirm.CreateWindow();

		m_TitleBarCtr.PlayAndChangeName( SceneDefine.GetSceneTitle("UnitEvol",2) );

		m_UnitMergeEvolutionInfo.gameObject.SetActive( false );
	}

	/// <summary>
	/// Return and No both go back to the material view, and State_Confirm_End destroys the window
	/// on any exit.
	/// </summary>
	void   State_Confirm()
	{
		if( m_bOnClickReturn )
		{
			m_StateFuncs.SetState( ST_Evo );
			return;
		}
		
		if( m_bOnClickYes )
		{
			m_StateFuncs.SetState( ST_WaitEvoHttp );
			return;
		}
		
		if( m_bOnClickNo )
		{
			m_StateFuncs.SetState( ST_Evo );
			return;
		}
	}

	void   State_Confirm_End()
	{
		if( m_UnitEvoConfirmWindow != null )
		{
			HeroConfirm	confirm	= m_UnitEvoConfirmWindow.GetComponent< HeroConfirm >();
			confirm.DestroyWindow();
			m_UnitEvoConfirmWindow	= null;
		}
	}

	void   State_WaitEvoHttp_Init()
	{
		ResetFlg();

		// Sends the request. The response callback fills m_HttpUnitEvoRes, which State_WaitEvoHttp
		// polls.
		m_TitleBarCtr.PlayBack();

		HttpUnitEvolReq	 pMsg		= new HttpUnitEvolReq();
		MergeInfo		matMsg		= new MergeInfo();
		matMsg.base_unit_player_data_id				= m_BaseHeroID;
		// Clone gives the request its own copy of the ID array.
		matMsg.material_unit_player_data_ids		= (long[])( m_EvoMaterialIDArr.Clone() );
		pMsg.evol_info				= matMsg;

		// Both are nulled first so that polling cannot see a previous response.
		DataManager.unitEvolResponse = null;
		m_HttpUnitEvoRes			= null;

		System.Action< WebAPIResponseBase >	callback =
				( response ) =>
				{
					m_HttpUnitEvoRes = response as HttpUnitEvolRes;
					DataManager.unitEvolResponse = m_HttpUnitEvoRes; 
					// On success the user's money, main unit, unit, deck, catalog and
					// mission-count data are replaced from the response before the state moves on.
					if( m_HttpUnitEvoRes.IsOk() )
					{
						// ・DataManager更新
						DataManager.user.virtual_money				= m_HttpUnitEvoRes.virtual_money;
						DataManager.user.main_unit_player_data_id	= m_HttpUnitEvoRes.main_unit_player_data_id; 
						DataManager.user.unit_info					= m_HttpUnitEvoRes.unit_info;
						DataManager.user.deck_info					= m_HttpUnitEvoRes.deck_info;
						DataManager.user.catalog_info				= m_HttpUnitEvoRes.catalog_info;
						DataManager.user.catalog_bonus_info			= m_HttpUnitEvoRes.catalog_bonus_info;
						DataManager.user.mission_reward_count		= m_HttpUnitEvoRes.mission_reward_count;
					}
					else
					{
						// On failure m_HttpUnitEvoRes is set but not OK, so the poll keeps waiting
						// until the result handler's callback returns to ST_Evo.
						WebAPIResultHandle.Handle(m_HttpUnitEvoRes, (b) =>
						{
							m_StateFuncs.SetState( ST_Evo );
						});
					}
				};

		WebAPIRequest.Request< HttpUnitEvolRes >(
			"unit_evol/evol",
			pMsg,
			callback
		);
	}


	//============================

	bool IsResultEvoUnit()
	{
		// Null means no response has arrived yet.
		if( m_HttpUnitEvoRes == null )
		{
			return false;
		}

		return m_HttpUnitEvoRes.IsOk();
	}

	void State_WaitEvoHttp()
	{
		if( IsResultEvoUnit() )
		{
			// This runs only after the success callback has replaced DataManager.user.unit_info.
			m_UnitHeroSelectCtr.ClearCache();
			m_StateFuncs.SetState( ST_WaitResLoad );
			return;
		}
	}

	void   State_WaitResLoad_Init()
	{
		// The mask stays on until State_WaitResLoad has published the loaded assets.
		Menu.GetInstance().SetEnableMask(true);
		ResetFlg();

		DataManager.mergeBaseUnitID = m_HttpUnitEvoRes.evol_info.unit_player_data_id;

		// モデル読み込み
		// Player情報
		int			playerID	= m_BaseHeroMstID;
		PlayerMstUnit	playerMst	= DataManager.unit.GetPlayerUnit( playerID );

		m_ModelResInfo	= new ModelResInfo();
		bool	b	= LoadUnitModel( playerMst, ref m_ModelResInfo );	
	}


	/// <summary>
	/// Once every asset is ready, the pre-evolution handles go into the DataManager EventUnit
	/// fields and the result state starts.
	/// </summary>
	void   State_WaitResLoad()
	{
		if( !m_ModelResInfo.IsEndLoad() )
		{
			return;
		}

		DataManager.EventUnitTexture = m_ModelResInfo.m_ResDataTexture;
		DataManager.EventUnitModel  = m_ModelResInfo.m_ResDataModel;
		DataManager.EventUnitMotion = m_ModelResInfo.m_ResDataMotionList;
		DataManager.EventUnitMotionType = m_ModelResInfo.m_MotionTypeList;

		Menu.GetInstance().SetEnableMask(false);
		m_StateFuncs.SetState( ST_Result );
	}

	void   State_Result_Init()
	{
		// The event scene is loaded additively while this scene's root, footer and header are
		// hidden. State_EffectGet_End restores them.
		Application.LoadLevelAdditive("EvolEvent");

		m_TitleBarCtr.PlayAndChangeName( SceneDefine.GetSceneTitle("UnitEvol",3) );

		m_goCurRoot.gameObject.SetActive( false );
		FooterController.GetInstance().gameObject.SetActive( false );
		HeaderController.GetInstance().gameObject.SetActive( false );

		// 進化後モデル
		// 改めて進化後情報読み込みなおす
		int			playerID	= m_BaseHeroMstID;
		PlayerMstUnit	playerMst	= DataManager.unit.GetPlayerUnit( playerID );

		// Looks up the evolved master through the base master's evol_unit_mst_id, then reloads
		// into the same ModelResInfo, replacing the pre-evolution handles.
		int		evoUniID  =	playerMst.evol_unit_mst_id;
		playerMst	        = DataManager.unit.GetPlayerUnit( evoUniID );

		bool	b	= LoadUnitModel( playerMst, ref m_ModelResInfo );
	}

	private MissionDataManager m_MissionDataManager;

	void   State_Result()
	{
		// Once the event reports its end, the state goes straight to the get scene if the evolved
		// assets are loaded, and otherwise waits in ST_WaitResLoad2 first.
		if( s_bOnEndEvent )
		{
			if( m_ModelResInfo.IsEndLoad() )
			{
				m_StateFuncs.SetState( ST_WaitSceneLoad );
			}
			else
			{
				m_StateFuncs.SetState( ST_WaitResLoad2 );
			}
		}
	}

	void   State_WaitResLoad2_Init()
	{
	}

	void   State_WaitResLoad2()
	{
		if( !m_ModelResInfo.IsEndLoad() )
		{
			return;
		}

		m_StateFuncs.SetState( ST_WaitSceneLoad );
	}

	void   State_WaitSceneLoad_Init()
	{
		// Publishes the evolved model's handles, replacing the pre-evolution ones set in
		// State_WaitResLoad.
		DataManager.EventUnitTexture = m_ModelResInfo.m_ResDataTexture;
		DataManager.EventUnitModel   = m_ModelResInfo.m_ResDataModel;
		DataManager.EventUnitMotion  = m_ModelResInfo.m_ResDataMotionList;
		DataManager.EventUnitMotionType  = m_ModelResInfo.m_MotionTypeList;

		long unitId = m_HttpUnitEvoRes.evol_info.unit_player_data_id;

		UnitDataInfo dataInfo = DataManager.user.GetUnitDataByDataId( unitId );
		PlayerMstUnit playerUnit = DataManager.unit.GetPlayerUnit( dataInfo.unit_player_mst_id );

		// Builds a one-entry GachaDataClass array for GetEvent2. isNew comes from the response and
		// isSpecific from the info window's new-passive flag.
		int size = 1;
		var gachaDatas = new GachaDataClass[size];
		for( int i = 0; i < size; i++ )
		{
			GachaDataClass	gachaData	= new GachaDataClass();
			gachaData.isFever	= false;
			gachaData.isNew		= m_HttpUnitEvoRes.evol_info.is_new;
			gachaData.isSpecific= m_UnitMergeEvolutionInfo._IsNewPassiveSkill;
			gachaData.isPlus	= false;
			gachaData.mst_id	= dataInfo.unit_player_mst_id;
			gachaData.rarity	= (UnitRarity)playerUnit.rarity;
			gachaDatas[ i ]		= gachaData;
		}

		GlobalGachaData.gachaData = gachaDatas;
		GlobalGachaData.GachaIndex = 0;
		GlobalGachaData.isUp = false;

		Application.LoadLevelAdditive("GetEvent2");
	}


	/// <summary>
	/// GetEvent2 is treated as running once an object with that name exists. State_EffectGet then
	/// waits for that object to disappear.
	/// </summary>
	void   State_WaitSceneLoad()
	{
		GameObject go = GameObject.Find("GetEvent2");
		if (go != null)
		{
			m_StateFuncs.SetState( ST_EffectGet );
		}
	}

	void   State_EffectGet_Init()
	{
	}

	void   State_EffectGet()
	{
		GameObject go = GameObject.Find("GetEvent2");
		if (go == null)
		{
			m_StateFuncs.SetState( ST_Detail );
		}
	}

	void   State_EffectGet_End()
	{
		m_goCurRoot.gameObject.SetActive( true );
		FooterController.GetInstance().gameObject.SetActive( true );
		HeaderController.GetInstance().gameObject.SetActive( true );
	}

	void	State_Detail_Init()
	{
		ResetFlg();

		UnitDetailWindowController	detailWindow	= UnitDetailWindowController.Create();
		WidgetUtil.Set.Parent( detailWindow.gameObject, m_goDetailRoot, Vector3.zero );
		detailWindow.initialize( m_HttpUnitEvoRes.evol_info.unit_player_data_id, () => { m_bOnClickReturn = true; } );
		m_UnitDetailWindowCtr				= detailWindow;

		// Coming from the get effect, the title bar plays back. Otherwise it shows the detail
		// title.
		if( m_StateFuncs.GetOldStateName() == ST_EffectGet )
		{
			m_TitleBarCtr.PlayBack();
		}
		else
		{
			m_TitleBarCtr.PlayAndChangeName( "ヒーロー詳細" );
		}
	}

	/// <summary>
	/// Return from the detail window goes back to base selection, whose Init refreshes the list and
	/// plays MainToBase.
	/// </summary>
	void	State_Detail()
	{
		if( m_bOnClickReturn )
		{
			m_StateFuncs.SetState( ST_SelectBase );
			return;
		}
	}

	void	State_Detail_End()
	{
		if( m_UnitDetailWindowCtr != null )
		{
			Destroy( m_UnitDetailWindowCtr.gameObject );
			m_UnitDetailWindowCtr					= null;
		}
		
	}

	/// <summary>
	/// Asset handles for one unit model, filled by LoadUnitModel. The motion list and type list
	/// share indices.
	/// </summary>
	class ModelResInfo
	{
		public List< ResourceData > m_ResDataMotionList;
		public List< eUnitMotion >	m_MotionTypeList;
		public ResourceData			m_ResDataTexture;
		public ResourceData			m_ResDataModel;

		/// <summary>
		/// Expects all four fields set by a successful LoadUnitModel. It returns true only when the
		/// model, the texture and every motion are ready, and an empty motion list counts as ready.
		/// </summary>
		public bool IsEndLoad()
		{
			if( !m_ResDataModel.m_is_ready  )
			{
				return false;
			}

			if( !m_ResDataTexture.m_is_ready  )
			{
				return false;
			}

			foreach( var data in m_ResDataMotionList )
			{
				if( !data.m_is_ready )
				{
					return false;
				}
			}
			return true;
		}
	};

	/// <summary>
	/// Starts loads for the master's full image and model, plus up to five motions. It returns
	/// false and nulls every field when no MotionInfo exists.
	/// </summary>
	private bool LoadUnitModel( PlayerMstUnit playerMst, ref ModelResInfo pModelResInfo )
	{
		MotionInfo	info	= DataManager.unit.GetMotionInfo( playerMst.unit_info.motion_mst_id );
		DebugUtils.Assert( info != null, string.Format( "MotionInfo is unll mstID={0}", playerMst.unit_player_mst_id ) );
		if( info == null )
		{
			pModelResInfo.m_ResDataTexture			= null;
			pModelResInfo.m_ResDataModel			= null;
			pModelResInfo.m_ResDataMotionList		= null;
			pModelResInfo.m_MotionTypeList			= null;
			return false;
		}

		ResourceManager	resMgr	= Singleton< ResourceManager >.GetInstance();
		pModelResInfo.m_ResDataTexture	= resMgr.LoadAssetbundle( playerMst.GetImageAllName() );
		pModelResInfo.m_ResDataModel	= resMgr.LoadAssetbundle( playerMst.GetModelName() );

		var list = new List< ResourceData >( 5 );
		pModelResInfo.m_ResDataMotionList = list;

		var typeList = new List< eUnitMotion >( 5 );
		pModelResInfo.m_MotionTypeList = typeList;

		const string kMotBaseStr = "Motion/";
		string bonePath = kMotBaseStr + info.bone_name; 
		// Each motion path is "Motion/" + bone + "_" + name, so bone "b" with ready "r" loads
		// "Motion/b_r".
		string motPath = bonePath + "_";
		// Each present motion adds one resource and its type in the same order, keeping both lists
		// index-aligned. Absent motions are skipped.
		if( info.ready != null )
		{
			list.Add( resMgr.LoadAssetbundle( motPath + info.ready ) );
			typeList.Add( eUnitMotion.Ready );
		}
		if( info.atk_normal != null )
		{
			list.Add( resMgr.LoadAssetbundle( motPath + info.atk_normal ) );
			typeList.Add( eUnitMotion.AttackNormal );
		}
		if( info.win != null )
		{
			list.Add( resMgr.LoadAssetbundle( motPath + info.win ) );
			typeList.Add( eUnitMotion.Win );
		}
		if( info.wait_normal != null )
		{
			list.Add( resMgr.LoadAssetbundle( motPath + info.wait_normal ) );
			typeList.Add( eUnitMotion.WaitNormal );
		}
		if( info.move != null )
		{
			list.Add( resMgr.LoadAssetbundle( motPath + info.move ) );
			typeList.Add( eUnitMotion.Move );
		}

		return true;
	}
}
