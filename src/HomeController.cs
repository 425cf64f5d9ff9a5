/*
 * Runs the home screen. Awake builds the menu, present and banner controllers and registers a
 * string-keyed state machine. The Start coroutine waits for the background, then either enters
 * tutorial mode or loads home data and sets up icons, party and banners. After loading, the states
 * run as a chain: loading, login bonus, gacha points, mission, account, information, campaign,
 * idle. Each of them opens its dialog only when the matching flag in m_bReqWindow is set, and each
 * moves to the next state when its dialog closes. Update does nothing until m_init is set, then
 * drives the machine and refreshes badge counts every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class HomeController : MonoBehaviour
{
	/// <summary>
	/// The numeric values double as indexes and as GameObject names; LeftUnit is 5 and Max counts
	/// the ten positions.
	/// </summary>
	public enum eUnit
	{
		BackLeft = 0,
		FrontLeft,
		BackCenter,
		FrontRight,
		BackRight,
		LeftUnit,
		LobbyFirst,
		LobbySecound,
		LobbyThird,
		LobbyForth,
		Max
	}
	/// <summary>
	/// ユニットの位置の種類
	/// </summary>
	public enum eUnitPosType
	{
		None = 0,
		Left,
		Right,
	}
	/// <summary>
	/// 要求されているウィンドウ
	/// </summary>
	public enum eReqWindowType
	{
		// 情報
		Infomation = 0,
		// ログインボーナス
		LoginBonus,
		// ガチャポイント
		GachaPoint,
		// ミッション
		Mission,
		// アカウント
		CheckAcount,
		// キャンペーン or 宣伝
		Campaign,
		// 宣言の総数
		Max,
	}
    // 背景
    private UITexture m_BgSky;
	// ホームルート
	private GameObject m_HomeRoot;
	// ステートID：ロード
	private const string ST_Loading = "loading";
	// ステートID：連続ログインボーナス
	private const string ST_LoginBonus = "login_bonus";
	// ステートID：ガチャポイント
	private const string ST_GachaPoints = "gacha_points";
	// ステートID：ミッション
	private const string ST_Mission = "mission";
	// ステートID：アカウント
	private const string ST_Acount = "acount";
	// ステートID：お知らせ
	private const string ST_Infomation = "infomation";
	// ステートID：キャンペーン
	private const string ST_Campaign = "campaign";
	// ステートID：待機中
	private const string ST_Idle = "idle";
	// ステートID：終了
	private const string ST_End = "end";
	// 起動時はDlg化
	public GameObject m_MenuRoot;
	// メニューコントローラ
	private HomeMenuController m_HomeIconController;
	// ダイアログツリー
	public GameObject m_DialogRoot;
	// プレゼントツリー
	public GameObject m_PresentRoot;
	// プレゼントコントローラ
	private PresentController m_PresentController;
	// ログインボーナスダイアログ
	private LoginBonusDialog2 m_LoginBonusDialog;
	// ミッションダイアログ
	private MissionAnnounceDialog m_MissionDialog;
	// キャンペーンダイアログ
	private CampaignDialog m_CampaignDialog;
	// バナーツリー
	public GameObject m_BannerRoot;
	// バナーのコントローラ
	public HomeBannerController m_BannerController;
	// Web画面
	public GameObject m_WebViewRoot;
	// サウンドマネージャ
	private SoundManager m_sound_mgr;
	// 初期化済みならtrue
	private bool m_init = false;
	// ゲーム開始時にtrue(1度だけ実行する処理の判定用)
	private bool bInitHome = false;
	// BGMラベル
	private SoundSE m_SELoop;
	// チュートリアルオブジェクト
	private GameObject m_goTutorialObj = null;
	// 送信者の名称
	private string m_szSenderName;
	// ボタンフラグ
	private bool m_bOnClickBtn;

	#region ステートマシン用変数
	//ステートマシン用
	private StateFuncs m_StateFuncs;
	#endregion ステートマシン用変数を宣言

	/// <summary>
	/// ダイアログの要求状態
	/// </summary>
	private bool[] m_bReqWindow = new bool[(int)eReqWindowType.Max];
	/// <summary>
	/// Filled from the login bonus response and read by InitMission, which converts each entry into
	/// dialog data.
	/// </summary>
	private List<MissionResponseSingle> m_DailyMissions;
	private MissionResponseSingle m_WeeklyMission;
	#region 継承メソッド
	//---------------------------------------
	// MonoBehaviour

	///<summary>
	///初期化処理を記述
	///</summary>
	void Awake()
	{
		// Fade-in is held off until loading or the tutorial allows it.
		Singleton<SceneManager>.GetInstance().EnableFadeIn(false);

		m_sound_mgr = Singleton<SoundManager>.GetInstance();

		// Android戻るボタンコールバック
		ApePlugin.ButtonInterface.SetBackBtnCallback(OnClickBack);

		// ホーム画面処理詰まったから仕方なくDlg化
		m_HomeIconController = HomeMenuController.Create( m_MenuRoot, m_DialogRoot, gameObject);
		// The menu controller's GameObject is the home root that Start activates after loading.
		m_HomeRoot = m_HomeIconController.gameObject;
		m_DailyMissions = new List<MissionResponseSingle>();
		// プレゼントコントローラーの作成
		m_PresentController = PresentController.Create(m_PresentRoot, m_DialogRoot);

		// バナーコントローラの作成
		m_BannerController = HomeBannerController.Create( m_BannerRoot, this);
		#region ステートの登録
		// Registration order does not set the flow; each state's entry method or dialog callback
		// names the next state explicitly.
		m_StateFuncs = new StateFuncs();
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Loading, UpdateLoading, InitLoading, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_LoginBonus, UpdateLoginBonus, InitLoginBonus, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_GachaPoints, UpdateGachaPoints, InitGachaPoints, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Mission, UpdateMission, InitMission, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Acount, UpdateAcount, InitAcount, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Infomation, UpdateInfomation, InitInfomation, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Campaign, UpdateCampaign, InitCampaign, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Idle, UpdateIdle, InitIdle, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_End, null, null, null ) );
		// バナーの表示を非表示にする
		m_BannerRoot.SetActive(false);

		#endregion ステートの登録
	}

	// Use this for initialization
	IEnumerator Start()
	{
		// アイコンの準備ができるまで待つ
		while (!m_HomeIconController.m_bg.IsSetBg())
		{
			// Nothing else in Start runs until the menu background reports it is set.
			yield return 0;
		}

		TutorialManager tutorial_mgr = Singleton<TutorialManager>.GetInstance();

		// A non-null home tutorial takes over the screen with presents and banners hidden; m_init
		// is set so Update runs, but this branch chooses no state.
		TutorialHomePlayer tutorial =
			tutorial_mgr.PlayTutorial() as TutorialHomePlayer;
		if (tutorial != null)
		{
			// フェードイン許可
			Singleton<SceneManager>.GetInstance().EnableFadeIn(true);

			// チュートリアルモードに入る
			tutorial.Set(this);
			// プレゼントボタンとバナーのコライダーを無効にする
			m_PresentController.gameObject.SetActive(false);
			m_BannerRoot.SetActive(false);

			m_init = true;
		}
		else
		{
		    // Arriving from the title screen requests the information, gacha point and campaign
		    // windows and marks the first home entry, which moves the unit appearance to InitIdle.
		    if (Singleton<SceneManager>.GetInstance().getPrevScene() == "Title")
			{
				m_bReqWindow[(int)eReqWindowType.Infomation] = true;
				m_bReqWindow[(int)eReqWindowType.GachaPoint] = true;
				m_bReqWindow[(int)eReqWindowType.Campaign] = true;
				bInitHome = true;
			}

			// ホーム情報ロード
			LoadData loader = DataLoader.LoadHomeData();
			// Polls the loader once per frame until it either finishes or fails.
			while (!loader.m_is_ready && !loader.m_is_error)
			{
				yield return 0;
			}

			// On failure the error is shown and its callback returns to the title; m_init stays
			// false, so Update never drives the state machine.
			if (loader.m_is_error)
			{
				WebAPIResultHandle.Handle(
					(eWebAPIResultCode)loader.m_result
					, loader.m_err_msg
					, (bool result) =>
					{
						Singleton<SceneManager>.GetInstance().ReturnToTitle();
					}
				);
			}
			else
			{
				m_PresentController.gameObject.SetActive(false);
				// ホーム画面コントローラーの処理開始
				m_HomeRoot.SetActive(true);
				// マジカルゲージを設定
				setMagicalGauge();
				// ショップのセール表示切り替え
				setShopSaleIcon();
				// パーティを作る
				MakeParty();
				// バナー通信開始
				StartBannerProcessRequest(bInitHome);					

				// 何かが終わったら初期化
				m_init = true;
				// On later visits the coroutine waits here for the party and banner units before
				// loading continues; on the first visit InitIdle instead throws the party and
				// releases the banner unit after 2 seconds.
				if (!bInitHome)
				{
					yield return StartCoroutine(StartUnitAppearance());
				}

				m_StateFuncs.SetState( ST_Loading );
			}
		}
	}
	/// <summary>
	/// 毎フレームの処理を記述
	/// </summary>
	void Update()
	{
		if ( !m_init )
		{
			return;
		}
		#region ステートマシン毎フレーム処理
		m_StateFuncs.Update();
		#endregion ステートマシン毎フレーム処理

		// プレゼントの更新処理
		setPresentNum();

		// ミッションの更新処理
		setMissionNum();

	}

	/// <summary>
	/// フレーム毎処理
	/// </summary>
	void FixedUpdate()
	{
		if (m_BgSky)
		{
			float speed = 0.1f;
			// Scrolls the sky texture horizontally at 0.1 texture widths per second; the modulo
			// keeps the offset in [0,1), so at 12.5 s it is 0.25 and the pattern repeats every 10
			// s.
			float offsetX = (Time.time * speed) % 1f;
			Material m = m_BgSky.material;
			m.mainTextureOffset = new Vector2(offsetX, 0f);
		}
	}
	#endregion

	#region メソッド

	/// <summary>
	/// パーティの作成
	/// </summary>
	public void MakeParty()
	{
		// キャラの作成
		m_HomeIconController.MakePartyUnit();
	}

	/// <summary>
	/// ログインボーナスを開始
	/// </summary>
	private void StartLoginBonusProcessRequest()
	{
		// Grants the bonus on the server; the response decides whether a dialog is shown before
		// moving on to gacha points.
		WebAPIRequest.Request<HttpLoginBonusProcessRes>("login_bonus/give_login_bonus", null,
			(response) =>
			{
				HttpLoginBonusProcessRes res = response as HttpLoginBonusProcessRes;
				if (res.IsOk())
				{
					// Saving the server's last bonus time makes InitLoginBonus skip the request
					// until another full day has passed.
					DataManager.option.last_loginbonus_time = res.last_login_bonus_date;
					DataManager.option.SaveData();

					// With bonuses, the dialog is shown and closing it moves on to gacha points;
					// an empty list moves on at once and returns before the mission data and
					// counters below are stored.
					if (res.login_bonus_list != null && res.login_bonus_list.Length > 0)
					{
						LoginBonusDataInfo bonusinfo = new LoginBonusDataInfo();
						bonusinfo.daily_bonus = res.login_bonus_list;
						bonusinfo.total_bonus = res.total_login_bonus_list;
						bonusinfo.campaign_bonus = res.campaign_bonus_list;
						bonusinfo.total_login_num = res.total_login_num;
						bonusinfo.next_total_login_num = res.next_total_login_num;
						bonusinfo.next_crystal_num = res.next_crystal_num;
						bonusinfo.login_bonus_calender_list = res.login_bonus_calender_list;
						m_LoginBonusDialog = LoginBonusDialog2.Create(m_DialogRoot,
						()=>
						{
							GameObject.Destroy(m_LoginBonusDialog.gameObject);
							m_StateFuncs.SetState(ST_GachaPoints);
						}
						);
						m_LoginBonusDialog.Setup(this, res.login_bonus_calender_list, res.total_login_num, res.campaign_bonus_list);
					}
					else
					{
						m_StateFuncs.SetState(ST_GachaPoints);
						return;
					}

					// Missions are appended to the list that InitMission reads.
					foreach (var mission in res.daily_missions)
					{
						m_DailyMissions.Add(mission);
					}
					m_WeeklyMission = res.weekly_mission;

					DataManager.user.mission_reward_count = res.mission_reward_count;
					DataManager.user.present_num = res.present_num;
				}
				else
				{
					WebAPIResultHandle.Handle((WebAPIResponseBase)res, null);
				}
			}
			);
	}
	/// <summary>
	/// バナー通信開始
	/// </summary>
	private void StartBannerProcessRequest(bool bInit)
	{
		// The banner controller stays inactive unless a beginner campaign is running or the home
		// data has at least one banner; both cases set up the image and the unit the same way and
		// pass bInit on to SetBannerUnit.
		m_BannerController.gameObject.SetActive(false);
		if (DataManager.home.IsBeginnerCampaign())
		{
			m_BannerController.gameObject.SetActive(true);
			m_BannerRoot.SetActive(true);
			// Banner clicks start disabled; UpdateLoginBonus keeps them off while the login bonus
			// step runs.
			m_BannerController.SetEnableColli(false);
			if (m_BannerController)
			{
				m_BannerController.SetBannerImage();
				m_BannerController.SetBannerUnit(bInit, m_HomeIconController);
			}
		}
		else if (DataManager.home.banner_list != null && DataManager.home.banner_list.Length > 0)
		{
			m_BannerController.gameObject.SetActive(true);
			m_BannerRoot.SetActive(true);
			m_BannerController.SetEnableColli(false);
			if (m_BannerController)
			{
				m_BannerController.SetBannerImage();
				m_BannerController.SetBannerUnit(bInit, m_HomeIconController);
			}
		}
	}
	/// <summary>
	/// プレゼントボタンが押されたら
	/// </summary>
	private void OnClickPresent()
	{
		// ステートがアイドル状態じゃなかったら
		if (m_StateFuncs.GetCurrentStateName() != ST_Idle)
		{
			return;
		}

		m_sound_mgr.PlaySE(eSound.BUTTON_2);
		// Banners are hidden while the present box is open and shown again by PresentCloseProcess.
		m_BannerRoot.SetActive(false);
		// プレゼントボックスの表示
		m_PresentController.gameObject.SetActive(true);
		// プレゼントコントローラーの開始処理
		m_PresentController.Setup(this, OnClickPresentClose);

        FooterController footer = FooterController.GetInstance();
        // The footer marquee switches to description 1 of the Home scene while presents are open;
        // PresentCloseProcess sets it back to 0.
        footer.SetTextToMaquee(SceneDefine.GetSceneDesc("Home", 1));
	}
	/// <summary>
	/// プレゼント表示制御終わり
	/// </summary>
	private void OnClickPresentClose()
	{
		m_sound_mgr.PlaySE(eSound.BUTTON_6);
		// Android戻るボタンコールバック
		ApePlugin.ButtonInterface.SetBackBtnCallback(OnClickBack);
		// コルーチン開始
		StartCoroutine(PresentCloseProcess());
	}

	/// <summary>
	/// プレゼント閉じる処理
	/// </summary>
	/// <returns></returns>
	private IEnumerator PresentCloseProcess()
	{
		SceneManager sceneMgr = Singleton<SceneManager>.GetInstance();
		// Input is blocked until the present box has finished closing, which is detected by its
		// GameObject going inactive in the hierarchy.
		sceneMgr.SetBlock(true);

		m_PresentController.SetDispOff();
		while (m_PresentController.gameObject.activeInHierarchy)
		{
			yield return 0;
		}
		// Counts are refreshed before the banners reappear.
		setPresentNum();
		m_BannerRoot.SetActive(true);
        FooterController footer = FooterController.GetInstance();
        footer.SetTextToMaquee(SceneDefine.GetSceneDesc("Home", 0));
		// ヘッダーのフェードインを行う
        HeaderController header = HeaderController.GetInstance();
        header.FadeIn();
		sceneMgr.SetBlock(false);
	}
	/// <summary>
	/// インフォメーションのダイアログを開く
	/// </summary>
	private void OpenInformationDialog()
	{
		string url = "information/index";
		CreateWebView(url);
	}
	/// <summary>
	/// バナーを押した場合
	/// </summary>
	/// <param name="sender"></param>
	private void OnClickBanner(GameObject sender)
	{
		int i;
		string name =sender.name;
		// Banner buttons are named by their index, so a sender named "2" opens the URL of current
		// banner 2; names that are not integers are ignored.
		if (int.TryParse(name, out i))
		{
			Debug.Log("OnClickBanner:"+i);
			BannerInfo info = m_BannerController.GetCurBannerInfo(i);
			if (info != null)
			{
				CreateWebView(info.url);
			}
		}
	}
	/// <summary>
	/// 戻るボタンが押されたら
	/// </summary>
	private void OnClickBack()
	{
		// Back is ignored outside Idle and while any web view is open under m_WebViewRoot.
		if (m_StateFuncs.GetCurrentStateName() != ST_Idle)
		{
			return;
		}

		if( 0 < m_WebViewRoot.transform.childCount )
		{
			return;
		}

		m_sound_mgr.PlaySE(eSound.BUTTON_6);
		// 暫定的にタイトルに帰る
		Singleton<SceneManager>.GetInstance().ChangeScene( "Title", null );
	}

	/// <summary>
	/// プレゼントの通知を行う
	/// </summary>
	private void setPresentNum()
	{
		// Badges show zero during the tutorial; this and setMissionNum run every frame from
		// Update.
		int num = Singleton<TutorialManager>.GetInstance().IsTutorial() ?
			0 : DataManager.user.present_num;
		m_HomeIconController.SetPresentNum(num);
	}
	/// <summary>
	/// ミッションの通知を行う
	/// </summary>
	private void setMissionNum()
	{
		bool tutorial = Singleton<TutorialManager>.GetInstance().IsTutorial();
		int num = tutorial ? 0 : DataManager.user.mission_reward_count;
		m_HomeIconController.SetMissionNum(num);
		// 確認前報酬アピール
		int unread_num = tutorial ? 0 : DataManager.user.mission_unread_count;
		m_HomeIconController.SetMissionNewIcon(unread_num);
	}
	/// <summary>
	/// ショップのセール通知
	/// </summary>
	private void setShopSaleIcon()
	{
		bool bOpenShop = DataManager.home.IsOpenItemShop();
		m_HomeIconController.SetEnableShopIcon(bOpenShop);
		// The sale badge can only be on when the item shop is open.
		bool bSale = false;
		if (bOpenShop)
		{
			bSale = ShopDefine.IsPurchaseItemShopProducts(DataManager.home.shop_list);
		}
		m_HomeIconController.SetEnableShopSale(bSale);
	}

	/// <summary>
	/// マジカルゲージを設定
	/// </summary>
	private void setMagicalGauge()
	{
		m_HomeIconController.SetMagicalGauge(DataManager.user.gacha_info);
	}

	/// <summary>
	/// First-visit entrance: after the party is thrown, a fixed 2 second wait passes before the
	/// banner unit is let out of its Wait state.
	/// </summary>
	private IEnumerator StartUnitAppearanceInit()
	{
		// キャラを放り投げる
		m_HomeIconController.ThrowPartyUnit();
		yield return new WaitForSeconds(2.0f);
		HomeBannerUnit unitCtrl = m_BannerController.m_BannerUnit;
		unitCtrl.SetBannerUnitReady();
	}
	/// <summary>
	/// ユニットの登場演出
	/// </summary>
	private IEnumerator StartUnitAppearance()
	{
		// キャラの準備が出来たら
		while (!m_HomeIconController.SetAllUnit())
		{
			yield return 0;
		}
		// Then polls the banner unit, which also repositions its loaded models, until every model
		// is ready.
		HomeBannerUnit unitCtrl = m_BannerController.m_BannerUnit;
		while (!unitCtrl.IsSetModelAll())
		{
			yield return 0;
		}
		yield break;
	}
	/// <summary>
	/// WEBビューを作る
	/// </summary>
	/// <param name="url"></param>
	private void CreateWebView(string url)
	{
		// All web views are parented to m_WebViewRoot; OnClickBack and UpdateInfomation use its
		// child count to tell whether one is open.
		WebviewDialog.CreateWebviewWindow(url, null, m_WebViewRoot);
	}
	#endregion


	#region ステートマシン内メソッド
	/// <summary>
	/// 待機状態の初期化
	/// </summary>
	private void InitIdleState()
	{
		m_bOnClickBtn = false;
	}

	/// <summary>
	/// 更新待機状態の更新
	/// </summary>
	private void UpdateIdleState()
	{
		if( m_bOnClickBtn )
		{ // ボタンが押されていたらシーン遷移する
			m_StateFuncs.SetState( ST_End );
			Singleton<SceneManager>.GetInstance().ChangeScene(m_szSenderName, null);
		}
	}

	/// <summary>
	/// 読み込み状態の初期化
	/// </summary>
	private void InitLoading()
	{
	}

	/// <summary>
	/// 読み込み状態の更新
	/// </summary>
	private void UpdateLoading()
	{
		// Fade-in is enabled once resource requests are done, and again when the scene change
		// finishes, which also starts the login bonus step.
		if (!Singleton<ResourceManager>.GetInstance().IsDataRequest())
		{
			Singleton<SceneManager>.GetInstance().EnableFadeIn(true);
		}

		if (!Singleton<SceneManager>.GetInstance().isChangeScene)
		{
			Singleton<SceneManager>.GetInstance().EnableFadeIn(true);
			m_StateFuncs.SetState(ST_LoginBonus);
		}
	}
	/// <summary>
	/// 状態のキャンペーンの初期化
	/// </summary>
	private void InitCampaign()
	{
		// The campaign dialog needs the request flag and an active beginner purchase campaign;
		// otherwise an interstitial appeal for Home is shown if one is available. Every branch
		// ends in Idle, either at once or when the dialog closes.
		if (m_bReqWindow[(int)eReqWindowType.Campaign])
		{
			if (DataManager.home.IsBeginnerPurchaseCampaign() && CampaignDialog.isCampaignEnable())
			{
				m_CampaignDialog = CampaignDialog.Create(m_DialogRoot,
				() =>
				{
					GameObject.Destroy(m_CampaignDialog.gameObject);
					m_StateFuncs.SetState(ST_Idle);
				}
				);
				// The flag is cleared so the window is shown once per request.
				m_bReqWindow[(int)eReqWindowType.Campaign] = false;
			}
			else
			{
				m_bReqWindow[(int)eReqWindowType.Campaign] = false;
				InterstitialAdInfo dispInterstitial = DataManager.interstitial_ad.GetDispInterstitialAd( "Home" );
				if( dispInterstitial != null )
				{
					FooterController.GetInstance().OpenAppealDialog( dispInterstitial, ()=>
					{
						m_StateFuncs.SetState(ST_Idle);
					});
				}
				else
				{
	                m_StateFuncs.SetState(ST_Idle);
				}
			}
		}
		else
		{
			m_StateFuncs.SetState(ST_Idle);
		}
	}

	/// <summary>
	/// 状態キャンペーン更新
	/// </summary>
	private void UpdateCampaign()
	{
	}

	/// <summary>
	/// 状態ログインボーナスの初期化
	/// </summary>
	private void InitLoginBonus()
	{
		DateTime lastDate = TimeUtil.GetDateFromUnixtime(DataManager.option.last_loginbonus_time);
		DateTime currentDate = TimeUtil.Now;
		// Counts full 24-hour periods since the last bonus, not calendar days: a bonus at 23:00
		// and a visit at 01:00 the next day give 0 days, so the state skips straight to gacha
		// points.
		if ((currentDate - lastDate).Days > 0)
		{
			// A new bonus day requests every daily window again.
			m_bReqWindow[(int)eReqWindowType.LoginBonus] = true;
			m_bReqWindow[(int)eReqWindowType.GachaPoint] = true;
			m_bReqWindow[(int)eReqWindowType.Infomation] = true;
			m_bReqWindow[(int)eReqWindowType.Mission] = true;
            m_bReqWindow[(int)eReqWindowType.Campaign] = true;
			// ログインボーナス取得
			StartLoginBonusProcessRequest();

			FooterController fc = FooterController.GetInstance();
			fc.RefreshBadgeFriend();
			fc.RefreshBadgeGuild();
		}
		else
		{
			m_StateFuncs.SetState(ST_GachaPoints);
		}
	}

	/// <summary>
	/// 毎フレームの処理を記述
	/// </summary>
	private void UpdateLoginBonus()
	{
		// Runs every frame while the login bonus is pending, so banner clicks cannot interrupt it.
		m_BannerController.SetEnableColli(false);
	}

	/// <summary>
	/// ガチャ初期化
	/// </summary>
	private void InitGachaPoints()
	{
		// A positive share_count opens the gacha point dialog; both values are zeroed after setup
		// so the dialog appears only once for them.
		if (DataManager.home.share_count > 0)
		{
			GachaPointDialog dlg = GachaPointDialog.Create(m_DialogRoot,
				() =>
				{
					m_StateFuncs.SetState(ST_Mission);
				}
			);
			dlg.Setup(DataManager.home.share_count, DataManager.home.add_gacha_point);

			DataManager.home.share_count = 0;
			DataManager.home.add_gacha_point = 0;
		}
		else
		{
			m_StateFuncs.SetState(ST_Mission);
			m_bReqWindow[(int)eReqWindowType.GachaPoint] = false;
		}
	}

	/// <summary>
	/// ガチャ更新
	/// </summary>
	private void UpdateGachaPoints()
	{
	}

	/// <summary>
	/// ミッションの初期化
	/// </summary>
	private void InitMission()
	{
		// The announcement needs the request flag and a weekly mission from the login bonus
		// response; otherwise the state moves on to the account step.
		if (m_bReqWindow[(int)eReqWindowType.Mission] && m_DailyMissions != null && m_WeeklyMission != null)
		{
			m_MissionDialog = MissionAnnounceDialog.Create(m_DialogRoot,
				() =>
				{
					GameObject.Destroy(m_MissionDialog.gameObject);
					m_StateFuncs.SetState(ST_Acount);
				}
			);
			List<daMission> dailyMissions = new List<daMission>();
			foreach (var mission in m_DailyMissions)
			{
				daMission data = new daMission();
				data.CopyFromResponse(mission);
				dailyMissions.Add(data);
			}
			daMission weeklyMission = new daMission();
			weeklyMission.CopyFromResponse(m_WeeklyMission);

			m_MissionDialog.Setup(dailyMissions, weeklyMission);
		}
		else
		{
			m_StateFuncs.SetState(ST_Acount);
			m_bReqWindow[(int)eReqWindowType.Mission] = false;
		}
	}
	/// <summary>
	/// ミッション更新
	/// </summary>
	private void UpdateMission()
	{
	}

	/// <summary>
	/// Handles the result of consuming a pending purchase. Success refreshes crystals and sale info
	/// from the server before showing a success message. In either case, dismissing the message
	/// clears the CheckAcount flag that UpdateAcount waits on.
	/// </summary>
	private void ConsumeCallback(bool ret, string msg)
	{
		if (ret)
		{
			// 購入制限の更新
			WebAPIRequest.Request<HttpPurchaseSaleInfoRes>("shop/sale_list", null,
				(response) =>
				{
					HttpPurchaseSaleInfoRes res = response as HttpPurchaseSaleInfoRes;
					if (res.IsOk())
					{
						// 購入中の通知を消す
						DataManager.user.crystal = res.crystal;
						DataManager.user.sale_info = res.sale_info;

						MessageHandle.Handle( eMessageCode.PurchaseConsumeSuccess, ( bool result ) =>
						{
							m_bReqWindow[(int)eReqWindowType.CheckAcount] = false;
						}, null, null );
					}
					else
					{
						WebAPIResultHandle.Handle((WebAPIResponseBase)res, null);
					}
				}
			);
		}
		else
		{
			MessageHandle.Handle( eMessageCode.PurchaseError, ( bool result ) =>
			{
				m_bReqWindow[(int)eReqWindowType.CheckAcount] = false;
			}, null, null );
		}
	}
	/// <summary>
	/// 状態アカウントの初期化
	/// </summary>
	private void InitAcount()
	{
		PurchaseManager pmgr = Singleton<PurchaseManager>.GetInstance();
		// Only a pending purchase transaction sets the flag and masks the menu; with none, the
		// flag keeps its default false and UpdateAcount moves on in the next frame.
		if (pmgr.CheckExistTransaction())
		{
			Menu.GetInstance().SetEnableMask(true, gameObject);
			m_bReqWindow[(int)eReqWindowType.CheckAcount] = true;
			pmgr.ConsumeTransaction(ConsumeCallback);
		}
	}

	/// <summary>
	/// 状態アカウントの更新
	/// </summary>
	private void UpdateAcount()
	{
		// Waits until the message from ConsumeCallback is dismissed, then removes the mask.
		if (!m_bReqWindow[(int)eReqWindowType.CheckAcount])
		{
			Menu.GetInstance().SetEnableMask(false, null);
			m_StateFuncs.SetState(ST_Infomation);
		}
	}
	/// <summary>
	/// 状態インフォメーションの初期化
	/// </summary>
	private void InitInfomation()
	{
		if (m_bReqWindow[(int)eReqWindowType.Infomation])
		{
			// The information page opens as a web view under m_WebViewRoot.
			OpenInformationDialog();
		}
	}

	/// <summary>
	/// 状態インフォメーションの更新
	/// </summary>
	private void UpdateInfomation()
	{
		// The flag is cleared once the web view appears, and the state then waits for it to close;
		// with no request, it moves on as soon as no web view is open.
		if (m_bReqWindow[(int)eReqWindowType.Infomation] && m_WebViewRoot.transform.childCount != 0)
		{
			m_bReqWindow[(int)eReqWindowType.Infomation] = false;
		}
		if (!m_bReqWindow[(int)eReqWindowType.Infomation] && m_WebViewRoot.transform.childCount == 0)
		{
			m_StateFuncs.SetState(ST_Campaign);
		}
	}

	/// <summary>
	/// 状態アイドルの初期化
	/// </summary>
	private void InitIdle()
	{
		// SetStart runs each time Idle is entered, and on the first home entry the banner unit's
		// appearance is started here as well.
		m_BannerController.SetStart();
		if (bInitHome)
		{ 
			StartCoroutine(StartUnitAppearanceInit());
		}
		Singleton<SceneManager>.GetInstance().EnableFadeIn(true);

        // ヘッダーのフェードインを行う
        HeaderController header = HeaderController.GetInstance();
		if (header != null)
		{
	        header.FadeIn();
		}
	}

	/// <summary>
	/// 状態アイドルの更新
	/// </summary>
	private void UpdateIdle()
	{
		// Re-enables the menu colliders every frame while idle.
		m_HomeIconController.SetEnableColli(true);
	}
	#endregion

}
