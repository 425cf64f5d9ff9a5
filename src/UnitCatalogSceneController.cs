/*
 * Runs a unit catalog screen as a small state machine with five states: catalog list, unit detail,
 * bonus list, waiting on a bonus-receive request, and end. Start builds the background, the count
 * label, the bonus list, the hero selector and the title bar. It then registers each state's
 * update, init and end handlers and enters the catalog state, and Update runs the current state
 * every frame. UI callbacks only raise boolean flags, and the active state's update polls them to
 * choose a transition. The catalog, detail and bonus inits clear the flags so a stale click cannot
 * carry over, and m_iPresentID carries the chosen bonus from the bonus state into the request
 * state.
 */
using System.Collections;
using UnityEngine;

public class UnitCatalogSceneController : MonoBehaviour
{
    // 0 : 図鑑、1 : ボーナス、2 : ログ
    const int MAQUEE_CATALOG = 0;
    public const int MAQUEE_BONUS = 1;
    public const int MAQUEE_LOG = 2;

    /// <summary>
    /// Present ID meaning "receive everything". The request state refuses it and goes straight back
    /// to the bonus list without sending anything.
    /// </summary>
    const int kReceiveAll = -1;

	// ステートの定義
	const string ST_Catalog = "catalog";
	const string ST_Detail = "detail";
	const string ST_Bonus = "bonus";
    const string ST_WaitHttp = "waitHttp";
    const string ST_End = "end";

	// action flag
	bool m_bOnClickReturn = false;
	/// <summary>
	/// Raised by OnClickChangeCatalog. The catalog state reads it to go to the bonus list, and the
	/// bonus state reads it to come back.
	/// </summary>
	bool m_bOnClickSwitch = false;
	bool m_bOnClickHero = false;
    /// <summary>
    /// Raised by the bonus list's callback. The bonus state then reads _PresentID from that
    /// controller.
    /// </summary>
    bool m_bOnClickPresent = false;

	public UITexture m_Bg;
	public UIPanel m_panelSwitch;

    public GameObject m_DialogRoot;

    /// <summary>
    /// Placed in the scene and kept hidden except while the bonus state is active.
    /// </summary>
    public UnitCatalogBonusController m_UnitCatalogBonusCtr;


	public UILabel m_labelTotal;

	public UIPanel m_panelFooter;

	/// <summary>
	/// Shown in the catalog state only when the user has a catalog bonus pending.
	/// </summary>
	public UISprite m_spriteBonusExist;

    // プレゼント対象の報酬ID.
    int m_iPresentID = 0;

	// タイトルバー.
	TitleBarHeroController m_TitlebarCtr = null;

	// ヒーロー選択.
	UnitHeroSelectController m_UnitHeroSelectCtr = null;

	// ユニットのステータス画面.
	UnitDetailWindowController m_UnitDetailCtr = null;

	// ステート
	StateFuncs m_StateFuncs = null;

    /// <summary>
    /// Runs to yield break without waiting, so all setup finishes inside the Start call. Until then
    /// m_StateFuncs is null, which Update guards against.
    /// </summary>
    IEnumerator Start()
    {
        CommonUtil.SetCommonBg(m_Bg);

        // init header
        ApePlugin.ButtonInterface.SetBackBtnCallback(()=>
        {
            m_bOnClickReturn = true;
        });

		GameObject csGameObj = gameObject;

        var mstPlayerArr = DataManager.unit.player_info;
        var catalogArr = DataManager.user.catalog_info;
        // Owned entries over master entries, e.g. 120 owned of 300 gives "図鑑総数：120/300".
        m_labelTotal.text = "図鑑総数：" + catalogArr.Length + "/" + mstPlayerArr.Length;

        // The callback only raises the present flag. The actual request is started later by the
        // bonus state.
        m_UnitCatalogBonusCtr.Init(() =>
        {
            m_bOnClickPresent = true;
        });
        m_UnitCatalogBonusCtr.gameObject.SetActive(false);


		// A single resource manager is added to this object and handed to the hero selector.
		HeroResourceManager heroResMgr = csGameObj.AddComponent<HeroResourceManager>();

        {
            // ヒーロー選択.
			GameObject goTmp = WidgetUtil.FindChild.GameObject("null_HeroList", csGameObj);
            UnitHeroSelectController ctr = UnitHeroSelectController.Create();
            WidgetUtil.Set.Parent(ctr.gameObject, goTmp, Vector3.zero);
			ctr._EnableHold = false;
			ctr._HeroResMgr = heroResMgr;

            // 初期化
            var initdesc = new UnitHeroSelectController.InitDesc();

            // A tap on a hero only raises the flag. The catalog state then switches to detail,
            // whose init reads the selector's _SelectedHeroID.
            initdesc._callback = ()=>
            {
				// ヒーロー選択
                m_bOnClickHero = true;
            };
			initdesc._eMode = UnitHeroSelectController.Mode.Catalog;
			initdesc._eViewMode = UnitHeroSelectController.ViewMode.MiniIcon;
			initdesc._eFilterHero = UnitSortController.FilterHero.All;
            initdesc._EnableOwnTotal = false;
            initdesc._EnableSelectTotal = false;
            initdesc._EnableWaitState = true;
			ctr.Init(initdesc);

			HeroScrollList miniIconScrollList = HeroScrollListFactory.Create(HeroScrollListFactory.Type.Catalog, HeroScrollListFactory.ElemType.MiniIcon);
			ctr.SetMiniIconScrollView(miniIconScrollList);
			ctr.EnableSortPanel(false);

            m_UnitHeroSelectCtr = ctr;
            // The list is filled before it is hidden, so the catalog init only has to reactivate
            // it.
            ctr.RefreshScrollView();
            ctr.gameObject.SetActive(false);
        }
    
        // create header.
		GameObject goTitle = WidgetUtil.FindChild.GameObject("null_UnitHeader", csGameObj);
		{
			TitleBarHeroController ctr = TitleBarHeroController.Create(goTitle);

            // The title bar's back button raises the same flag as the platform back button.
            ctr.Init(string.Empty, () => {
                // go back.
                m_bOnClickReturn = true;
            });

			m_TitlebarCtr = ctr;
		}


		// State
		m_StateFuncs = new StateFuncs();
		// Each entry gives the state name followed by its update, init and end handlers. The
		// request state has no end handler, and the end state has no handlers at all, so it idles.
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Catalog, State_Catalog, State_Catalog_Init, State_Catalog_End));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Detail, State_Detail, State_Detail_Init, State_Detail_End));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Bonus, State_Bonus, State_Bonus_Init, State_Bonus_End));
        m_StateFuncs.Add(new StateFuncs.Elem(ST_WaitHttp, State_WaitHttp, State_WaitHttp_Init, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_End, null, null, null));

		m_StateFuncs.SetState(ST_Catalog);
        yield break;
    }


    void Update()
    {
		if(null != m_StateFuncs){

			// ステート実行
			m_StateFuncs.Update();
		}
    }

	void ResetFlg()
	{
		m_bOnClickReturn = false;
		m_bOnClickSwitch = false;
		m_bOnClickHero = false;
        m_bOnClickPresent = false;
	}
	
	// *************************************
	//! ステート関数
	// *************************************

	// 図鑑一覧画面状態
	void State_Catalog_Init()
	{
		ResetFlg();
        m_panelSwitch.cachedGameObject.SetActive(true);

		m_UnitHeroSelectCtr.gameObject.SetActive(true);
		m_UnitHeroSelectCtr.SwitchStateToList();

		// The title and footer marquee both use the catalog index, and the bonus state uses
		// MAQUEE_BONUS the same way.
		m_TitlebarCtr.PlayAndChangeName(SceneDefine.GetSceneTitle("UnitCatalog", MAQUEE_CATALOG));
        UnitSceneUtil.RefreshFooterMaquee(MAQUEE_CATALOG);
        m_panelFooter.gameObject.SetActive(true);

        bool isExists = DataManager.user.IsExistsCatalogBonus();
        m_spriteBonusExist.cachedGameObject.SetActive(isExists);
	}
	/// <summary>
	/// Flags are checked in priority order (return, then switch, then hero), so at most one
	/// transition happens per frame.
	/// </summary>
	void State_Catalog()
	{
		// 戻るボタン
		if(m_bOnClickReturn){
			m_bOnClickReturn = false;

			// シーンの変更中ではないか？
			if(Singleton<SceneManager>.GetInstance().isChangeScene == false){
				
				// ステートを変更
				m_StateFuncs.SetState(ST_End);
                Singleton<SceneManager>.GetInstance().ChangeScene("Return");
			}
			return;
		}
        else if (m_bOnClickSwitch)
        {
            m_StateFuncs.SetState(ST_Bonus);
            return;
        }
		// ヒーロー選択
		else if(m_bOnClickHero){
			
			// ステートを変更
			m_StateFuncs.SetState(ST_Detail);
		}
	}
	/// <summary>
	/// Hides everything the catalog init showed, so the detail and bonus states start from a bare
	/// screen.
	/// </summary>
	void State_Catalog_End()
	{
        m_UnitHeroSelectCtr.gameObject.SetActive(false);
        m_panelFooter.gameObject.SetActive(false);
        m_panelSwitch.cachedGameObject.SetActive(false);
	}
	// ヒーローのステータス詳細
	void State_Detail_Init()
	{
		ResetFlg();

		// ステータス画面を出す.
		UnitDetailWindowController ctr = UnitDetailWindowController.Create();

		// 選択カタログID
		int heroId = (int)m_UnitHeroSelectCtr._SelectedHeroID;
		// The close callback raises the return flag, which State_Detail turns into a return to the
		// catalog list.
		ctr.initialize(heroId, 1, ()=>{
			m_bOnClickReturn = true;
		});
		m_UnitDetailCtr = ctr;

	}
	void State_Detail()
	{
		// 戻るボタン
		if(m_bOnClickReturn){
			m_StateFuncs.SetState(ST_Catalog);
		}
	}
	void State_Detail_End()
	{
        // Destroys the window created in State_Detail_Init, so each visit to the detail state
        // builds a fresh one.
        if(m_UnitDetailCtr != null)
        {
            Destroy(m_UnitDetailCtr.gameObject);
            m_UnitDetailCtr = null;
        }

	}

    // カタログ報酬一覧
    void State_Bonus_Init()
    {
        ResetFlg();
        m_panelSwitch.cachedGameObject.SetActive(false);

        m_UnitCatalogBonusCtr.gameObject.SetActive(true);

        // リスト更新
        m_UnitCatalogBonusCtr.Refresh();

        m_TitlebarCtr.PlayAndChangeName(SceneDefine.GetSceneTitle("UnitCatalog", MAQUEE_BONUS));
        UnitSceneUtil.RefreshFooterMaquee(MAQUEE_BONUS);

    }

    /// <summary>
    /// Both return and switch lead back to the catalog list. Present moves on to the request state.
    /// </summary>
    void State_Bonus()
    {
        // 戻るボタン
        if (m_bOnClickReturn)
        {
            m_StateFuncs.SetState(ST_Catalog);
            return;
        }
        else if (m_bOnClickSwitch)
        {
            m_StateFuncs.SetState(ST_Catalog);
            return;
        }
        else if (m_bOnClickPresent)
        {
            // The ID is copied before the state change, because State_WaitHttp_Init reads
            // m_iPresentID.
            m_iPresentID = m_UnitCatalogBonusCtr._PresentID;
            m_StateFuncs.SetState(ST_WaitHttp);
            return;
        }
    }

    // カタログ報酬一覧
    void State_Bonus_End()
    {
        m_UnitCatalogBonusCtr.gameObject.SetActive(false);
    }


    // 報酬を受け取る.
    void State_WaitHttp_Init()
    {
        Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_1);

        DebugUtils.Assert(m_iPresentID >= 0, string.Format("invalid presentID={0}", m_iPresentID));

        HttpCatalogBonusProcessReq req = null;
        string api = null;

        // For the receive-all ID no request is made. OnEndCommonDialog raises the return flag, so
        // the next update goes back to the bonus list.
        if (m_iPresentID == kReceiveAll)
        {
            Debug.LogWarning("Can't receive all");
            OnEndCommonDialog(true);
            return;
        }
        else
        {
            req = new HttpCatalogBonusProcessReq();
            req.catalog_bonus_data_id = m_iPresentID;
            api = "catalog_bonus/receive";
        }

        // On success the user data is updated, the footer badge is refreshed and a message shows
        // the received count. On failure the common error handler calls OnEndError. Both paths end
        // with the return flag raised, and the bonus init then refreshes the list from the updated
        // data.
        WebAPIRequest.Request<HttpCatalogBonusProcessRes>(api, req, (WebAPIResponseBase response) =>
        {
            HttpCatalogBonusProcessRes res = response as HttpCatalogBonusProcessRes;
            if (res.IsOk())
            {
                // 共通レスポンス処理.
                SetCatalogResponse(res);

                FooterController.GetInstance().RefreshBadgeCatalogBonus();

                MessageExDesc param = new MessageExDesc();
                param.param_1 = res.receive_info.receive_num;
                MessageHandle.Handle(eMessageCode.HeroCatalogBonusGet, new DialogCallback(this.OnEndCommonDialog), param, m_DialogRoot);
            }
            else
            {
                // エラー時の共通処理.
                WebAPIResultHandle.Handle(res, OnEndError);
            }
        });
    }


    /// <summary>
    /// The state stays here until the message dialog closes or the error handler fires.
    /// </summary>
    void State_WaitHttp()
    {
        if (m_bOnClickReturn)
        {
            m_StateFuncs.SetState(ST_Bonus);
        }
    }



	/// <summary>
	/// Button handler that plays a sound and raises the switch flag. The active state decides where
	/// it leads.
	/// </summary>
	void OnClickChangeCatalog(GameObject sender)
	{
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);
		
		m_bOnClickSwitch = true;


	}


	// Http.接続出来なかった場合.
	void OnEndError(bool b)
	{
		// ボタンを押した事に.
		m_bOnClickReturn = true;
	}

	/// <summary>
	/// Overwrites the cached user currencies, items, units and catalog bonus data with the values
	/// from the response.
	/// </summary>
	void SetCatalogResponse(HttpCatalogBonusProcessRes response)
	{
		// user info.
		DataManager.user.virtual_money = response.virtual_money;
		DataManager.user.gacha_point = response.gacha_point;
		DataManager.user.crystal = response.crystal;
		DataManager.user.used_item_info = response.used_item_info;

		DataManager.user.unit_info = response.unit_info;

        // カタログ.
        DataManager.user.catalog_bonus_info = response.catalog_bonus_info;
        DataManager.user.catalog_bonus_history = response.catalog_bonus_history;
	}


	/// <summary>
	/// The bool argument is ignored. Closing the dialog always counts as a return.
	/// </summary>
	void OnEndCommonDialog(bool b)
	{
		m_bOnClickReturn = true;
	}

}
