// ヒーロー詳細を表示するウインドウ

using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using UnityEngine;
using RENLELIA.System.Extension;

/// <summary>
/// ヒーロー詳細を表示するウインドウ
/// </summary>
public class UnitDetailWindowController : MonoBehaviour
{
	/// <summary>
	/// アビリティの小スキルの種類数は2
	/// </summary>
    private const int ABILITY_TOTAL = 2;

	/*================================*/
	/*ステートの種類*/
	private const string ST_Idle = "idle";					//何もしない。
	private const string ST_Loading = "loading";			//ヒーローの画像を読み込む
	private const string ST_CharDetail = "charDetail";		//ヒーロー詳細画面
	private const string ST_CharProfile = "charProfile";	//ヒーローのプロフィール画面
	private const string ST_CharOnly = "charOnly";			//ヒーローの画像のみ画面
	private const string ST_ItemProfile = "itemProfile";	//艦装プロフィール画面
	private const string ST_WaitLockHttp = "waitLockHttp";	// ロック情報更新HTTPレスポンス待ち
	private const string ST_End = "end";					//詳細画面終了
	/*================================*/

	/***************************************************/
	/*アタッチされているオブジェクト*/
	[SerializeField] private GameObject m_IdleRoot;
	[SerializeField] private GameObject m_CharOnlyRoot;
	[SerializeField] private GameObject m_MaskRoot;
	/*******************************************/
	[SerializeField] private UITexture[] m_UnitTexture;
	[SerializeField] private GameObject[] m_UnitTextureRoot;
	/*アタック・HPアップのオブジェクト*/
	[SerializeField] private GameObject m_ExAtk;
	[SerializeField] private GameObject m_ExHp;
	/***********************/
	
	/*--------------プラス--------------*/
	[SerializeField] private GameObject m_goNullPlus;			// プラスのオブジェクトを配置するためのオブジェクト
	[SerializeField] private UILabel m_plusLabel;				// プラスの文字欄
	[SerializeField] private UISprite m_plusTypeSprite;			// プラスのタイプ
	[SerializeField] private GameObject m_goNullPopup;
	/*----------------------------------*/
	
	[SerializeField] private TabController tabController;

	/*ヒーローの情報関係*/
	[SerializeField] private HeroDetailRarity m_DetailRarity;				//ヒーローレアリティ
	[SerializeField] private HeroDetailLv m_DetailLv;
	[SerializeField] private HeroDetailExp m_DetailExp;
	[SerializeField] private HeroHappiness m_Happiness;
	[SerializeField] private HeroDetailParam m_DetailHp;
	[SerializeField] private HeroDetailParam m_DetailAtk;
	[SerializeField] private HeroDetailMana m_DetailMana;
	[SerializeField] private HeroDetailMana m_DetailSkillMana;					//スキルに必要なマナ
	[SerializeField] private HeroDetailSkillExplanation m_DetailSkillExplanation;
	[SerializeField] private HeroDetailPsvSkill m_DetailPsvSkill;
	[SerializeField] private HeroDetailArousalEmblem[] m_DetailArousalEmblems;
	[SerializeField] private HeroDetailCharExplanation m_DetailCharExplanation;
	/***********************/

	/*パッシブアビリティ（＋）管理*/
	[SerializeField] private HeroDetailPassiveAbilityManager m_PassiveAbilityMgr;
	/***********************/

	/*キャラも含めた一部の画面の管理*/
	[SerializeField] private HeroDetailHeaderController m_HeaderCtr;
	/***********************/

	/*キャラのみの画面で持つもの*/
	[SerializeField] private HeroDetailCharOnlyMover m_CharOnlyMover;			//説明文を隠したり出したりするもの
	[SerializeField] private HeroDetailCharOnlyRarity m_CharOnlyRarity;			//キャラだけの時に表示するレアリティ
	[SerializeField] private HeroDetail3DModel m_Detail3DModel;					//キャラの3Dモデル。
	/************************/

	/*ヒーロー属性*/
	[SerializeField] private HeroDetailJobIcon m_jobIcon;
	/************************/

	/*音声ボタン*/
	[SerializeField] private GameObject m_VoiceNode;
	/************************/

	//ロックを切り替えるボタン
	[SerializeField] private GameObject[] m_LockButton;

	//キャラとアイテムで違うオブジェクトを持つ
	[SerializeField] private GameObject[] m_LockButtonRoot;

	//背景の描画をする
	[SerializeField] private UITexture m_bg;
	
	/*3Dモデルの大きさ設定*/
	[SerializeField] private GameObject Model3DAnchor;

	/***********************/
	[SerializeField] private GameObject[] arousalExplanationAnchors;
	/***********************/

	/*変数*/
	private long m_UnitID;
	private int m_UnitMstID;

	/*ヒーローデータ、一覧で見る場合は持っている、入手艦装で見る場合は持っていない*/
	private UnitDataInfo m_UnitDataInfo;

	private HeroResourceController m_HeroResCtr;

	/*キャラの音声**/
	private string m_VoiceName;

	/*マテリアルタイプ*/
	private eUnitMaterialType m_UnitMaterialType;


	/*画面の種類*/
	private enum eDataType : int
	{
		None = 0,
		Charactor,			//キャラ
		CatalogCharactor,	//カタログからのキャラ
		Item,				//アイテム
	}

	/*フラグ*/
	private bool m_bOnClickBack;		//戻るボタンを押したフラグ
	private bool m_bOnClickCharOnly;	//画像のみボタンを押したフラグ
	/********/

	private enum eRootType : int	//ロックボタンのルートの列挙
	{
		/// <summary>
		/// Values index both m_LockButton and m_LockButtonRoot, so those arrays must hold CharOnly
		/// at 0 and CharDetail at 1; Max is a bound that the lock helpers reject.
		/// </summary>
		CharOnly,
		CharDetail,
		Max,
	}


	/*ステート管理*/
	StateFuncs m_StateFuncs;
	/***************/

	/*Androidバックボタン用*/
	private System.Action m_OldAndroidBackBtnCallback;
	/***********************/

	/*終了時のコールバック関数(unit list reinit)*/
	private System.Action m_EndCallback;
	/*****************/

	/*この画面を初めて出した時はtrue、一度生成、削除処理を行ったら、以後は生成せずにアクティブをオンオフする*/
	private bool m_bCreated;
	/******/

	/*前の画面のフッターのアクティブフラグ*/
	private bool m_bOldFooterActive;
	/********/

	private HttpSetUnitLockRes m_setUnitLockResponse;	// キャラ表示して直ぐ戻った場合に、成功時用パラメータ更新のためのレスポンス

	/// <summary>
	/// Set by the owned-unit initialize overloads, and forced false by the catalog overload; it
	/// decides whether lock buttons are shown and whether leaving the window may send the lock HTTP
	/// request.
	/// </summary>
	private bool m_bIsPossession;	// キャラの情報は所持情報か？
	/// <summary>
	/// Toggled only locally by the lock button; the server learns the new value when the window is
	/// left, through ST_WaitLockHttp.
	/// </summary>
	private bool m_bIsLock;			// キャラのロック

	// 攻撃（スキル）レベル
	private int m_SkillLevel = 1;
	/// <summary>
	/// Chooses which refresh method State_Loading runs; it stays None until an initialize overload
	/// sets it.
	/// </summary>
	private eDataType m_DataType;

	/*初期化*/
	public static UnitDetailWindowController Create()
	{
		// Each call instantiates a new window prefab; Awake on that instance saves and hides the
		// footer and saves the current back-button callback.
		GameObject obj = WidgetUtil.Res.Instantiate("2D/Prefab/Unit/HeroDetailWindow");
		return obj.GetComponent<UnitDetailWindowController>();
	}

	/*画面が生成される時の処理*/
	private void Awake()
	{
		// この画面の縮尺を設定
		if (!Mathf.Approximately(transform.localScale.x, UnitSceneUtil.UI_LOCAL_SCALE))
		{
			// Forces the UI scale only when the prefab differs from UnitSceneUtil.UI_LOCAL_SCALE,
			// so an already scaled instance is left untouched.
			transform.localScale = Vector3.one * UnitSceneUtil.UI_LOCAL_SCALE;
		}

		m_HeroResCtr = GetComponent<HeroResourceController>();

		/*変数初期化*/
		/*ステートマネージャ初期化*/
		m_StateFuncs = new StateFuncs();
		// Each state is registered with an update, an init and an end handler; Idle and End have
		// none, so Update does nothing in them.
		m_StateFuncs.Add(new StateFuncs.Elem(
			ST_Idle, null, null, null));

		m_StateFuncs.Add(new StateFuncs.Elem(
			ST_Loading, State_Loading, State_Loading_Init, null));

		m_StateFuncs.Add(new StateFuncs.Elem(
			ST_CharDetail, State_CharDetail, State_CharDetail_Init, null));

		m_StateFuncs.Add(new StateFuncs.Elem(
			ST_CharProfile, State_CharProfile, State_CharProfile_Init, State_CharProfile_End));

		m_StateFuncs.Add(new StateFuncs.Elem(
			ST_CharOnly, State_CharOnly, State_CharOnly_Init, State_CharOnly_End));

		m_StateFuncs.Add(new StateFuncs.Elem(
			ST_ItemProfile, State_ItemProfile, State_ItemProfile_Init, null));

		m_StateFuncs.Add(new StateFuncs.Elem(
			ST_WaitLockHttp, State_WaitLockHttp, State_WaitLockHttp_Init, State_WaitLockHttp_End));

		m_StateFuncs.Add(new StateFuncs.Elem(
			ST_End, null, null, null));

		m_StateFuncs.SetState(ST_Idle);
		/*********************/

		//初期化
		m_Detail3DModel.SetActiveModel(false);

		//Androidの戻るボタン処理の退避
		m_OldAndroidBackBtnCallback = ButtonInterface.GetBackBtnCallback();

		//前の画面のフッターを非アクティブにする。
		FooterController ctrl = FooterController.GetInstance();
		// The footer's own active flag is saved so OnDestroy can restore it exactly rather than
		// always turning it on.
		if (ctrl != null)
		{
			GameObject footerObj = ctrl.gameObject;
			m_bOldFooterActive = footerObj.activeSelf;
			footerObj.SetActive(false);
		}
	}

	/*画面が破棄されるとき*/
	private void OnDestroy()
	{
		//戻す
		FooterController ctrl = FooterController.GetInstance();
		if(ctrl != null)
		{
			ctrl.gameObject.SetActive(m_bOldFooterActive);
		}
		
		// Hands the Android back button back to the callback saved in Awake, undoing the lambda
		// installed by initialize.
		ButtonInterface.SetBackBtnCallback(m_OldAndroidBackBtnCallback);
	}

	private void Update() 
	{
		m_StateFuncs.Update();
	}

	/*フラグをクリアする*/
	private void ResetFlg()
	{
		m_bOnClickBack = false;
		m_bOnClickCharOnly = false;
	}

	/*ウインドウ終了処理*/
	private void EndProcess()
	{
		// Switching to End first stops the state updates, so no handler runs again while the
		// callback and destruction proceed.
		m_StateFuncs.SetState(ST_End);

		//終了時のコールバックを実行
		if(m_EndCallback != null){
			m_EndCallback();
		}

		// Runs after the end callback, so the caller can act on its own screen before this object
		// and its cached assets are released.
		DestroyMyObject();
	}

	private void State_Loading_Init()
	{
		// Clears stale click flags so a press made before loading cannot skip a state.
		ResetFlg();

		//背景の描画とアニメーション
		Singleton<ResourceManager>.GetInstance().ReqLoadAssetbundle(CommonUtil.GetBgTextureName(eBgType.HeroBackground), null, eResourceTag.None, true);
	}

	/*ヒーローの画像を読み込む*/
	private void State_Loading()
	{
		// Polls each frame until the resource manager has no pending request, which includes the
		// background request made in State_Loading_Init.
		if (Singleton<ResourceManager>.GetInstance().IsDataRequest()) 
		{
			return;
		}

		// The request has finished by now, so this load returns the background texture that
		// State_Loading_Init requested.
		ResourceData res = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(CommonUtil.GetBgTextureName(eBgType.HeroBackground), null, eResourceTag.None, true);
		m_bg.mainTexture = res.m_data as Texture;
		/***************************/
		
		PlayerMstUnit playerMst = DataManager.unit.GetPlayerUnit(m_UnitMstID);

		//ヒーローの表示
		switch (m_DataType)
		{
		// Each refresh method sets the next state itself; a None data type matches no case, so the
		// window stays in Loading and this check repeats every frame.
		case eDataType.Charactor:
			RefreshHero(m_UnitDataInfo, playerMst);
			break;
		case eDataType.CatalogCharactor:
			RefreshCatalogHero(playerMst, m_SkillLevel);
			break;
		case eDataType.Item:
			RefreshItem(playerMst);
			break;
		}
	}

	/*ヒーローの詳細のステート管理
	ヒーローキャラの静止画像の表示
	*/
	private void State_CharDetail_Init()
	{
		ResetFlg();

		/*オブジェクト有効*/
		m_IdleRoot.SetActive(true);
		m_Detail3DModel.SetActiveModel(true);
		/*オブジェクト無効化*/
		m_CharOnlyRoot.SetActive(false);

		m_Detail3DModel.PlayIdleMotion();

		//ロックボタンの設定
		SetActiveLockButtonRoot(eRootType.CharDetail, m_bIsPossession);
		// The root must be activated before the refresh, because RefreshLockButton skips buttons
		// that are inactive in the hierarchy.
		RefreshLockButton(eRootType.CharDetail, m_bIsLock);
	}
	
	/*ヒーローの詳細*/
	private void State_CharDetail()
	{
		// Back is honoured even before the model has loaded; a lock change first goes through the
		// HTTP state, otherwise the window closes at once.
		if (m_bOnClickBack)
		{
			// ロック情報更新HTTP要求
			if(IsUpdateUnitLockState())
			{
				m_StateFuncs.SetState(ST_WaitLockHttp);
				return;
			}

			EndProcess();
			return;
		}
		
		// モデルのロード完了待ち
		if (m_Detail3DModel.IsModelLoaded() == false)
		{
			return;
		}

		// The switch to the profile view waits for the model to load; until then the flag stays
		// set, so an early tap takes effect when loading ends.
		if (m_bOnClickCharOnly)
		{
			m_StateFuncs.SetState(ST_CharProfile);
		}
	}
	
	/*キャラクタプロフィール*/
	private void State_CharProfile_Init()
	{
		ResetFlg();

		m_CharOnlyRoot.SetActive(true);
		m_IdleRoot.SetActive(false);
		m_Detail3DModel.SetActiveModel(false);

		//ヘッダを表示するのでアクティブにする必要がある。
		m_HeaderCtr.gameObject.SetActive(true);


		//ロックボタンの設定
		SetActiveLockButtonRoot(eRootType.CharOnly, m_bIsPossession);
		RefreshLockButton(eRootType.CharOnly, m_bIsLock);
	}

	/*キャラのプロフィール*/
	private void State_CharProfile()
	{
		if (m_bOnClickBack)
		{
			// Returning re-runs the CharDetail init, which restores the idle layout, the 3D model
			// and the detail lock button.
			m_StateFuncs.SetState(ST_CharDetail);
			return;
		}

		if (m_bOnClickCharOnly)
		{
			m_StateFuncs.SetState(ST_CharOnly);
			return;
		}
	}

	/*押し戻し*/
	private void State_CharProfile_End()
	{
		//DO NOTHING
	}

	/*キャラの一枚絵だけ表示*/
	private void State_CharOnly_Init()
	{
		ResetFlg();

		m_DetailCharExplanation.gameObject.SetActive(false);
		m_HeaderCtr.gameObject.SetActive(false);
		m_CharOnlyRarity.gameObject.SetActive(false);

		// Hides the lock buttons so that only the artwork stays on screen; State_CharOnly_End
		// shows them again.
		SetActiveLockButtonRoot(eRootType.CharOnly, false);

		m_CharOnlyMover.PlayForward();
	}

	/*キャラクタのみ表示*/
	private void State_CharOnly()
	{
		// A tap and a back press both return to the profile, whose state end handler restores the
		// hidden widgets and plays the mover backwards.
		if (m_bOnClickCharOnly)
		{
			m_StateFuncs.SetState(ST_CharProfile);
			return;
		}
		
		if (m_bOnClickBack)
		{
			m_StateFuncs.SetState(ST_CharProfile);
			return;
		}
	}
	
	/*押し戻し*/
	private void State_CharOnly_End()
	{
		m_DetailCharExplanation.gameObject.SetActive(true);
		m_HeaderCtr.gameObject.SetActive(true);
		m_CharOnlyRarity.gameObject.SetActive(true);

		SetActiveLockButtonRoot(eRootType.CharOnly, true);

		m_CharOnlyMover.PlayBack();
	}
	
	/*アイテムプロフィール*/
	private void State_ItemProfile_Init()
	{
		//ヘッダを表示するのでアクティブにする必要がある。
		m_HeaderCtr.gameObject.SetActive(true);

		//ロックボタンの設定
		SetActiveLockButtonRoot(eRootType.CharOnly, m_bIsPossession);
		// Items use the CharOnly lock root, because RefreshItem shows the profile layout and hides
		// the idle one.
		RefreshLockButton(eRootType.CharOnly, m_bIsLock);
	}

	private void State_ItemProfile()
	{
		// Waits for back, then either sends the changed lock state or closes, as the character
		// detail state does.
		if(!m_bOnClickBack){
			return;
		}

		// ロック情報更新HTTP要求
		if(IsUpdateUnitLockState())
		{
			m_StateFuncs.SetState(ST_WaitLockHttp);
			return;
		}

		EndProcess();
	}

	// ロック情報更新HTTP失敗時のコールバック
	private void OnErrorSetUnitLock(bool result)
	{
		// 直前のステートに戻します
		if(m_StateFuncs.GetOldStateName() != null)
		{
			// ロック状態を保持してるフラグを元に戻します
			m_bIsLock = !m_bIsLock;

			// The old state's init runs again, so its lock button is redrawn from the restored
			// flag and the click flags are cleared.
			m_StateFuncs.SetState(m_StateFuncs.GetOldStateName());
		}
	}

	/*ロック情報更新HTTPレスポンス待ち*/
	private void State_WaitLockHttp_Init()
	{
		// ロック情報更新に必要な情報を登録
		HttpSetUnitLockReq req = new HttpSetUnitLockReq ();
		// The request carries the current local lock flag as 1 or 0, through IsLockToByte.
		req.unit_player_data_id = m_UnitID;
		req.protect = IsLockToByte ();

        // レスポンスを初期化
        m_setUnitLockResponse = null;

		Debug.Log("unit protect req:" + req.GetJson());

		// ロック情報更新疎通処理
		WebAPIRequest.Request<HttpSetUnitLockRes> ("unit/protect", req, (WebAPIResponseBase response) => {
			// The callback only stores the response; State_WaitLockHttp polls it and applies it,
			// while a failure goes to WebAPIResultHandle, whose callback can leave this state.
			m_setUnitLockResponse = response as HttpSetUnitLockRes;
            
            // WebAPIリザルト判定処理（エラーが無いか？）
            if(!m_setUnitLockResponse.IsOk())                 // 失敗時
            {
                WebAPIResultHandle.Handle(
                     m_setUnitLockResponse, 
                     OnErrorSetUnitLock);
            }
		});
	}

	private void State_WaitLockHttp()
	{
        // エラー応答の場合は何もしない
        if (m_setUnitLockResponse == null || !m_setUnitLockResponse.IsOk())
        {
            // A missing or failed response keeps polling; a failure leaves this state only through
            // OnErrorSetUnitLock.
            return;
        }

        // user informationテーブルを更新
        for (int i = 0; i < DataManager.user.unit_info.Length; ++i)
        {
            // Only the first entry with a matching data id is updated, using the protect value
            // returned by the server.
            if (DataManager.user.unit_info[i].unit_player_data_id == m_UnitID)
            {
                DataManager.user.unit_info[i].protect = m_setUnitLockResponse.protect;
                break;
            }
        }

        EndProcess();
	}

	private void State_WaitLockHttp_End()
	{}

	/*モデルをタッチした*/
	private void OnClickModel(GameObject sender)
	{
		m_Detail3DModel.PlayNextMotion();
	}

	/*動的生成オブジェクトを破棄する*/
	private void DestroyMyObject()
	{
		//モデルの破棄
		m_Detail3DModel.DestroyModel();

		// Deactivating first hides the window at once, because Destroy only takes effect at the
		// end of the frame.
		gameObject.SetActive(false);
		GameObject.Destroy(this.gameObject);

		// Cancels pending loads, such as the voice request, before clearing the cache and
		// unloading assets no longer referenced.
		Singleton<ResourceManager>.GetInstance().LoadCancel();
		Singleton<ResourceManager>.GetInstance().DeleteCache();

		Resources.UnloadUnusedAssets();

	}

	//UnitDataDlgの時に呼ばれる関数
	public void initialize(long unit_player_data_id, System.Action endCallback = null)
	{
		/*初期化フラグが立っていない場合は初期化を先に行う*/
		if (!m_bCreated)
		{
			CreateWindow();
		}

		// An unknown id returns without a state change, so the window stays Idle even though
		// CreateWindow has already run.
		UnitDataInfo playerUnitData = DataManager.user.GetUnitDataByDataId(unit_player_data_id);
		if(playerUnitData == null){
			return;
		}
		// This is the only overload that sets m_bIsLock from saved data; the other entry points
		// keep its current value.
		m_bIsLock = UnitSceneUtil.IsLock(playerUnitData);

		initialize(playerUnitData, endCallback, true);
	}

	//初期化
	//UnitDataDlg, UnitListContextMenu
	public void initialize(UnitDataInfo unit, System.Action endCallback = null, bool isPossession = false)
	{
		//Androidの戻るボタン処理の登録
		ButtonInterface.SetBackBtnCallback(() => { m_bOnClickBack = true; });
		
		/*初期化フラグが立っていない場合は初期化を先に行う*/
		if (!m_bCreated)
		{
			CreateWindow();
		}
		
		m_EndCallback = endCallback;

		m_UnitID = unit.unit_player_data_id;
		m_UnitMstID = unit.unit_player_mst_id;

		m_bIsPossession = isPossession;

		PlayerMstUnit playerMst = DataManager.unit.GetPlayerUnit(m_UnitMstID);
		// The master type decides the layout: heroes get the full detail view with a model, and
		// anything else gets the item profile.
		m_UnitMaterialType = (eUnitMaterialType)playerMst.type;

		if (m_UnitMaterialType == eUnitMaterialType.eMaterialType_Hero)
		{
			m_DataType = eDataType.Charactor;
			m_UnitDataInfo = unit;
		}
		else
		{
			// Items keep no UnitDataInfo, so m_UnitDataInfo keeps any earlier value or stays null.
			m_DataType = eDataType.Item;
		}

		//最初にすべてを非表示にして画像の読み込みを待つ
		m_StateFuncs.SetState(ST_Loading);
	}

	//プラスの表示
	private void RefreshPlus(UnitDataInfo unit, PlayerMstUnit mst)
	{
		// Both flags are computed once and used to build the format string; for example, plus_hp 5
		// and plus_attack 3 with both flags set give "HP+5%", a newline, then "ATK+3%".
		bool isParamPlusAtk = UnitSceneUtil.IsPlusAtkHero(unit);
		bool isParamPlusHp = UnitSceneUtil.IsPlusHpHero(unit);

		// エクストラボーナスがある場合を最優先
		if (mst.is_ex > 0)
		{
			// When is_ex is above zero, the Ex icon and suffix win over normal plus values; if
			// neither flag is set the label becomes empty, but the node is still shown.
			m_plusTypeSprite.spriteName = "th_icon";
			m_goNullPlus.SetActive(true);

			StringBuilder sb = new StringBuilder();
			if (isParamPlusHp == true)
			{
				sb.Append("HP+{0}Ex");
			}
			if (isParamPlusAtk == true)
			{
				if (isParamPlusHp == true)
				{
					sb.Append(System.Environment.NewLine);
				}
				// The format always receives both values, so "ATK+{1}..." alone still picks
				// plus_attack, because index 1 does not depend on the HP text.
				sb.Append("ATK+{1}Ex");
			}

			m_plusLabel.text = string.Format(sb.ToString(), unit.plus_hp, unit.plus_attack);
		}
		// エクストラボーナスじゃなく通常のプラスがある場合
		else if (UnitSceneUtil.IsPlusAtkHero(unit) || UnitSceneUtil.IsPlusHpHero(unit))
		{
			m_goNullPlus.SetActive(true);
			m_plusTypeSprite.spriteName = "plus_icon";

			StringBuilder sb = new StringBuilder();
			if (isParamPlusHp == true)
			{
				sb.Append("HP+{0}%");
			}
			if (isParamPlusAtk == true)
			{
				if (isParamPlusHp == true)
				{
					sb.Append(System.Environment.NewLine);
				}
				sb.Append("ATK+{1}%");
			}
			
			m_plusLabel.text = string.Format(sb.ToString(), unit.plus_hp, unit.plus_attack);
		}
		// プラスがない場合は非表示
		else
		{
			m_goNullPlus.SetActive(false);

			// プラスがない場合はキャラの「幸福度」ゲージを上にずらす
			m_Happiness.transform.localPosition += new Vector3(0F, 50F, 0F);
		}
	}
	
	/*ヒーローの詳細表示*/
	private void RefreshHero(UnitDataInfo unit, PlayerMstUnit playerMst)
	{
		/*ヒーロー詳細を表示するステートに移行*/
		m_StateFuncs.SetState(ST_CharDetail);

		UnitMstInfo mstInfo = playerMst.unit_info;

		m_jobIcon.Refresh(mstInfo.job);
		m_DetailAtk.Refresh(unit);
		m_DetailHp.Refresh(unit);
		m_DetailLv.Refresh(unit);
		m_Happiness.SetValue(unit.happiness);
		m_DetailExp.Refresh(unit);
		m_DetailMana.Refresh(playerMst, unit.skill_level);
		m_DetailSkillMana.Refresh(playerMst, unit.skill_level);
		m_DetailRarity.Refresh(playerMst);
		m_DetailCharExplanation.Refresh(playerMst);
		m_CharOnlyRarity.Refresh(playerMst);

		RefreshPlus(unit, playerMst);

		/*アクティブスキルの情報をkill_levelで初期化して取得*/
		ActiveSkillInfo actInfo = DataManager.skill.GetActiveSkillBySetID(mstInfo.activeskill_set_id, unit.skill_level);
		// Skill text and arousal emblems are only updated when an active skill exists for this set
		// id and skill level.
		if (actInfo != null)
		{
			m_DetailSkillExplanation.Refresh(actInfo);
			//アビリティ(スキル)の状態更新
			RefreshArousal(unit);
		}

		//キャラのみ画面の説明文の終了、開始処理の初期化
		m_CharOnlyMover.Init();

		// Header, passive skills, textures and the model with its voice load last; the model's
		// loading gates the CharDetail state.
		InitDetailHeader(mstInfo);
		InitPsvSkill(mstInfo);
		InitResources(playerMst);
		LoadModelAndVoice(playerMst);
	}

	/*スキルの状態更新*/
	private void RefreshArousal(UnitDataInfo unit)
	{
		Debug.Log("level"+unit.skill_level);
		// Every emblem receives the same skill level and decides its own look from it.
		m_DetailArousalEmblems.ForEach((HeroDetailArousalEmblem emblem) =>
		{
			emblem.Refresh(unit.skill_level);
		});
	}

	/*艦装一覧アイコンをタップした時*/
	private void RefreshItem(PlayerMstUnit playerMst)
	{
		m_CharOnlyRoot.SetActive(true);
		m_IdleRoot.SetActive(false);

		// The item view goes straight to the profile state; there is no model, no voice and no
		// passive skill panel.
		m_StateFuncs.SetState(ST_ItemProfile);

		UnitMstInfo mstInfo = playerMst.unit_info;

		m_DetailCharExplanation.Refresh(playerMst);
		m_CharOnlyRarity.Refresh(playerMst);

		InitDetailHeader(mstInfo);
		InitResources(playerMst);
	}

	// カタログからの表示
	public void initialize(int unitMstID, int skillLv, System.Action endCallback = null)
	{
		//Androidの戻るボタン処理の登録
		ButtonInterface.SetBackBtnCallback(() => { m_bOnClickBack = true; });
		
		/*初期化フラグが立っていない場合は初期化を先に行う*/
		if (!m_bCreated)
		{
			CreateWindow();
		}

		m_EndCallback = endCallback;

		m_UnitMstID = unitMstID;
		// A non-positive master id returns after the callbacks are set but before any state
		// change, so nothing is shown.
		if(m_UnitMstID <= 0){
			return;
		}

		// カタログからの表示の場合は、編集できないので、Falseで固定する。
		m_bIsPossession = false;

		PlayerMstUnit playerMst = DataManager.unit.GetPlayerUnit(m_UnitMstID);
		m_UnitMaterialType = (eUnitMaterialType)playerMst.type;

		if (m_UnitMaterialType == eUnitMaterialType.eMaterialType_Hero)
		{
			m_DataType = eDataType.CatalogCharactor;
			// The catalog keeps the requested skill level, because there is no UnitDataInfo to
			// read it from.
			m_SkillLevel = skillLv;
		}
		else
		{
			m_DataType = eDataType.Item;
		}

		//最初にすべてを非表示にして画像の読み込みを待つ
		m_StateFuncs.SetState(ST_Loading);
	}

	// カタログヒーローの詳細表示
	private void RefreshCatalogHero(PlayerMstUnit playerMst, int skillLv)
	{
		/*ヒーロー詳細を表示するステートに移行*/
		m_StateFuncs.SetState(ST_CharDetail);

		UnitMstInfo mstInfo = playerMst.unit_info;

		m_jobIcon.Refresh(mstInfo.job);
		m_DetailAtk.Refresh(mstInfo);
		m_DetailHp.Refresh(mstInfo);
		m_DetailLv.Refresh (playerMst);
		// Catalog heroes have no experience, happiness or plus values, so those widgets are
		// blanked or hidden.
		m_DetailExp.RefreshBlank ();
		m_Happiness.gameObject.SetActive (false);
		m_goNullPlus.SetActive(false);
		m_DetailMana.Refresh(playerMst, skillLv);
		m_DetailSkillMana.Refresh(playerMst, skillLv);
		m_DetailRarity.Refresh(playerMst);
		m_DetailCharExplanation.Refresh(playerMst);
		m_CharOnlyRarity.Refresh(playerMst);

		/*アクティブスキルの情報をkill_levelで初期化して取得*/
		ActiveSkillInfo actInfo = DataManager.skill.GetActiveSkillBySetID(mstInfo.activeskill_set_id, skillLv);
		if (actInfo != null)
		{
			m_DetailSkillExplanation.Refresh(actInfo);
		}

		// Emblems are refreshed only if the user owns a unit stored under the current m_UnitID;
		// otherwise they keep their previous state.
		UnitDataInfo dataInfo = DataManager.user.GetUnitDataByDataId(m_UnitID);
		if (dataInfo != null)
		{
			RefreshArousal(dataInfo);
		}

		//キャラのみ画面の説明文の終了、開始処理の初期化
		m_CharOnlyMover.Init();

		InitDetailHeader(mstInfo);
		InitPsvSkill(mstInfo);
		InitResources(playerMst);
		LoadModelAndVoice(playerMst);
	}

	/*ヘッダ初期化*/
	private void InitDetailHeader(UnitMstInfo p)
	{
		string tribe = null;
		if (m_UnitMaterialType == eUnitMaterialType.eMaterialType_Hero)
		{
			// Only heroes have a tribe; items pass null to the header.
			tribe = UnitSceneUtil.GetTribeName((eUnitTribe)p.tribe);
		}
		// The header's back control sets the same flag as the back button, so both follow the same
		// state logic.
		m_HeaderCtr.Init(p.name, tribe, () => { m_bOnClickBack = true; });
	}

	/*パッシブアビリティ初期化*/
	private void InitPsvSkill(UnitMstInfo mstInfo)
	{
		// The passive panel starts hidden; ChangeTabContent shows it when tab 1 is selected.
		m_DetailPsvSkill.gameObject.SetActive(false);

		RefreshPsvSkill(mstInfo.psvskill_list);

		var initDesc = new HeroDetailPassiveAbilityManager.InitDesc();
	}

	/*パッシブスキルをセットする*/
	private void RefreshPsvSkill(int[] psvSkillIDList)
	{
		// Select is lazy, so each passive skill is looked up when m_DetailPsvSkill enumerates the
		// sequence.
		IEnumerable<PassiveSkillInfo> passiveSkillInfoList = psvSkillIDList.Select((int id) =>
				{
					return DataManager.skill.GetPassiveSkill(id);
				});

		m_DetailPsvSkill.Refresh(passiveSkillInfoList);
	}

	/*テクスチャ初期化*/
	private void InitResources(PlayerMstUnit playerMst)
	{
		// Texture root 0 uses the detail image layout and root 1 the event layout, so
		// m_UnitTextureRoot needs at least two entries.
		UnitSceneUtil.setCharacterAllImagePositionDetail(
			m_UnitTextureRoot[0],
			playerMst
		);
		UnitSceneUtil.setCharacterAllImagePositionEvent(
			m_UnitTextureRoot[1],
			playerMst
		);
		
		m_HeroResCtr.LoadAndSetTexture(playerMst.unit_player_mst_id, m_UnitTexture, HeroResourceController.TexType.All);
	}

	/*初期化に必要な情報をここで設定する*/
	private void CreateWindow()
	{
		//初期化フラグをセット
		m_bCreated = true;
		
		GameObject rootObj = this.gameObject;

		/*パラメータの初期化*/
		m_DetailHp.Init(HeroDetailParam.ParamType.HP);
		m_DetailAtk.Init(HeroDetailParam.ParamType.Atk);
		/***********/
		
		/*ヒーローのMP*/
		m_DetailMana.Init ();
		m_DetailSkillMana.Init(); 
		/***********/
	}

	/*3Dモデルとキャラの音声データを読み込む*/
	private void LoadModelAndVoice(PlayerMstUnit playerMst)
	{
		// 3DアンカーをFront2DカメラスペースからOverFront3Dカメラスペースへ変換
		int front2DLayer = 1 << LayerMask.NameToLayer("Front2D");
		int overfront3DLayer = 1 << LayerMask.NameToLayer("OverFront3D");
		Camera front2DCamera = Camera.allCameras.FirstOrDefault(camera => ((camera.cullingMask & front2DLayer) != 0));
		Camera overfront3DCamera = Camera.allCameras.FirstOrDefault(camera => ((camera.cullingMask & overfront3DLayer) != 0));
		Vector3 anchor = Vector3.zero;
		if(front2DCamera != null && overfront3DCamera != null)
		{
			// The anchor is mapped through viewport space so that the 3D model appears where the
			// 2D anchor sits on screen; if either camera is missing, the anchor stays at the
			// origin.
			Vector3 viewpointAnchor = front2DCamera.WorldToViewportPoint(this.Model3DAnchor.transform.position);
			anchor = overfront3DCamera.ViewportToWorldPoint(viewpointAnchor);
		}
		Debug.Log(front2DCamera);
		Debug.Log(overfront3DCamera);

		m_Detail3DModel.Init(anchor);
		m_Detail3DModel.LoadModel(playerMst);

		m_VoiceName = playerMst.GetVoiceIntroName();

		// 音声データがあるのであればボタンを表示する
		bool activeVoice = !string.IsNullOrEmpty(m_VoiceName);

		m_VoiceNode.SetActive(activeVoice);

		if (activeVoice)
		{
			Singleton<ResourceManager>.GetInstance().ReqLoadAssetbundle(m_VoiceName, null, eResourceTag.None, true);
		}
	}

	private int IsLockToByte()
	{
		// Converts the flag to the server's protect encoding: locked gives 1, unlocked gives 0.
		return (m_bIsLock) ? 1 : 0;
	}

	// ロックボタン要求を判定
	private bool IsUpdateUnitLockState()
	{
		// リストから表示させるのではなく入手リストからの表示の場合降りないのでFALSE
		if (!m_bIsPossession)
		{
			return false;
		}

		UnitDataInfo data = DataManager.user.GetUnitDataByDataId (m_UnitID);

		// ユニットデータが存在するか
		if (data == null)
		{
			return false;
		}

		// int型のロック情報を作成
		int lockState = IsLockToByte();

		// A request is needed only when the local value differs from the stored one; for example,
		// locked (1) against a stored protect of 0 returns true.
		bool isUpdated = (lockState == data.protect) ? false : true;

		// ロック状態が違っている場合はHttpRequest
		return isUpdated;
	}

	private void SetActiveLockButtonRoot(eRootType type, bool isActive)
	{
		if (eRootType.Max == type)
		{
			return;
		}

		// A null array entry is skipped, so a missing root leaves the other layout working.
		GameObject root = m_LockButtonRoot [(int)type];
		if (null != root)
		{
			root.SetActive (isActive);
		}
	}

	// ロックボタンを更新する
	private void RefreshLockButton(eRootType type, bool enabled)
	{
		if (eRootType.Max == type)
		{
			return;
		}

		GameObject obj = m_LockButton [(int)type];

		// Inactive buttons are not updated here; their state's init refreshes them once their root
		// is shown.
		if (null == obj || !obj.activeInHierarchy)
		{
			return;
		}

		// スプライト更新
		UISprite sprite = obj.GetComponentInChildren<UISprite> ();
		if (null != sprite) {
			// The sprite follows m_bIsLock.
			sprite.spriteName = (m_bIsLock) ? "unit_locke_on" : "unit_locke_off";
		}
	}

	/*戻るボタンが押された*/
	public void OnClickReturn(GameObject sender)
	{
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_6);
		// This only raises the flag; the current state decides whether back closes the window,
		// sends the lock request, or moves to another view.
		m_bOnClickBack = true;
	}

	/*描画切り替えボタンが押された*/
	private void OnClickChange(GameObject sender)
	{
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_1);
		// The same flag means "next view" in every state, so the effect depends on the current
		// state.
		m_bOnClickCharOnly = true;
	}

	private void OnClickPlayVoice()
	{
		if (!string.IsNullOrEmpty(m_VoiceName))
		{
			// Uses the unit data id as the second argument of PlayCV; in catalog views this is
			// whatever m_UnitID already holds.
			Singleton<SoundManager>.GetInstance().PlayCV(m_VoiceName, m_UnitID.ToString());
		}
	}

	/*画面が押された*/
	private void OnClickScreen()
	{
		m_bOnClickCharOnly = true;
	}

	// ロックボタンが押された
	private void OnClickLockButton()
	{
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_5);

		// ロック表示を切り替え
		m_bIsLock = !m_bIsLock;

		// 各ウインドウのロックボタンを切り替え
		RefreshLockButton(eRootType.CharOnly, m_bIsLock);
		// Both buttons are refreshed, but only the one whose root is active in the hierarchy
		// changes its sprite.
		RefreshLockButton(eRootType.CharDetail, m_bIsLock);
	}

	public void OnClickTab()
	{
		int before = tabController.ActiveTab.TabType;
		// Defers the update to a fixed update so the tab controller can first apply the new active
		// tab; the earlier tab is captured now.
		this.InvokeFixedUpdate(() => ChangeTabContent(before));
	}

	private void ChangeTabContent(int before)
	{
		int newType = tabController.ActiveTab.TabType;

		// The sound plays only when the tab really changed, so re-tapping the current tab is
		// silent.
		if (before != newType)
		{
			var sm = Singleton<SoundManager>.GetInstance();
			sm.PlaySE(eSound.BUTTON_5);
		}

		// アビリティ表示制御
		ShowSkillContent(newType == 0);

		// パッシブスキル表示制御
		ShowPsvSkillContent(newType == 1);
	}

	/*キャラの能力表示*/
	private void ShowSkillContent(bool isShow)
	{
		m_DetailSkillExplanation.gameObject.SetActive(isShow);
	}

	/*パッシブアビリティ表示*/
	private void ShowPsvSkillContent(bool isShow)
	{
		m_DetailPsvSkill.gameObject.SetActive(isShow);
	}

	/*パッシブアビリティの説明文表示*/
	public void OnClickPsvSkillDetail(int index)
	{
		PlayerMstUnit playerMst = DataManager.unit.GetPlayerUnit (m_UnitMstID);
		UnitMstInfo mstInfo = playerMst.unit_info;

		// The index must fall inside the list and point to a positive skill id; otherwise no popup
		// is created.
		if ((index < mstInfo.psvskill_list.Length) &&
		    (0 < mstInfo.psvskill_list [index])) {
			HeroDetailAbilityExplanation detail = HeroDetailAbilityExplanation.Create ();
			// Each valid tap creates a new explanation popup under m_goNullPopup.
			WidgetUtil.Set.Parent(detail.gameObject, m_goNullPopup, Vector3.zero);
			int psvSkillID = mstInfo.psvskill_list [index];
			
			PassiveSkillInfo psvSkillInfo = DataManager.skill.GetPassiveSkill (psvSkillID);
			detail.Refresh (psvSkillInfo, null);
		}
	}

	public void OnClickArousal(GameObject sender)
	{
		UnitDataInfo dataInfo = DataManager.user.GetUnitDataByDataId(m_UnitID);

		// The tapped emblem supplies the arousal level that is explained.
		int level = sender.GetComponent<HeroDetailArousalEmblem>().GetArousalLevel();

		HeroDetailArousalExplanation explanation = HeroDetailArousalExplanation.Create();

		// Anchors start at level 2: level 2 uses index 0 and level 3 uses index 1.
		WidgetUtil.Set.Parent(explanation.gameObject, this.arousalExplanationAnchors[level-2], Vector3.zero);

		PlayerMstUnit playerMst = DataManager.unit.GetPlayerUnit(m_UnitMstID);

		/*アクティブスキルの情報をkill_levelで初期化して取得*/
		ActiveSkillInfo actInfo = DataManager.skill.GetActiveSkillBySetID(playerMst.unit_info.activeskill_set_id, level);

		// Owned heroes unlock up to their skill level, while other views treat every level up to
		// kMaxArousalLevel as unlocked; for example, skill level 3 shows level 4 as locked.
		int unlockLevel = (m_UnitDataInfo != null) ? m_UnitDataInfo.skill_level : UnitDefine.kMaxArousalLevel;
		explanation.Refresh(actInfo, level <= unlockLevel, null);
	}
}
