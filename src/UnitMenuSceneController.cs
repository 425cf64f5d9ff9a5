/*
 * Drives the unit menu screen through a table of named states. Awake registers each state's update
 * and init callbacks, then picks a tutorial state or idle from the tutorial step, and sets up the
 * campaign badge, the catalog bonus badge and the slide tweens. Button clicks only set flags and
 * remember the sender's name; Update runs the current state, which polls those flags. In idle, a
 * menu button starts the slideout, which plays every menu tween and, after WAIT_TIME, loads the
 * scene named by the sender, while the back key returns to Home. Tutorial states play a drama,
 * then spawn one button that leads straight to UnitMerge or UnitDeck.
 */
using UnityEngine;
using System;

public class UnitMenuSceneController : MonoBehaviour
{
	public GameObject _goCampaign;
    public GameObject _goCatalogBonusBadge;
    public UITexture m_Bg;

	public GameObject m_nullTutorial;

	/// <summary>
	/// Countdown in seconds for the slideout state, set from WAIT_TIME on entry and reduced by
	/// frame time.
	/// </summary>
	private float m_Duration;

	public float SLIDE_TIME = 0.15f;
	public float SLIDE_DELAY = 0.3f;
	public float WAIT_TIME = 0.25f;
	
	/// <summary>
	/// Indexes line up with s_TweenGameObjNameArr and TweenKind; a clicked button's name is
	/// searched here to find which tween gets the extra delay, and that same name is passed to
	/// ChangeScene.
	/// </summary>
	private readonly string[]	s_SceneNameArr = { "UnitDeck", "UnitMerge", "UnitEvol", "UnitSell", "UnitExchange", "UnitList", "UnitCatalog", "UnitShare" };
	/// <summary>
	/// Child object names searched under this object, one per TweenKind entry in the same order;
	/// InitTweenComponets reads exactly TweenKind.Max of them.
	/// </summary>
	private readonly string[]	s_TweenGameObjNameArr = { "null_deck", "null_merge", "null_evol", "null_sell", "null_exchange", "null_list", "null_catalog", "null_share", };

	private TweenPosition[]		m_TweenPosArr;
	private GameObject m_goTutorialObj;
	/// <summary>
	/// Name of the clicked button's GameObject, set by OnClickButton and used as the scene name to
	/// load after the slideout.
	/// </summary>
	private string m_szSenderName;
	
	/// <summary>
	/// Set by OnClickButton or by the tutorial button callback and polled by the current state;
	/// ResetFlg clears both flags on entering a state, so clicks from an earlier state are dropped.
	/// </summary>
	private bool m_bOnClickBtn;
	private bool m_bOnClickReturn;
	
	private StateFuncs m_StateFuncs;

	//状態名
	private const string ST_Tut0 = "tut0";
	private const string ST_TutWaitTap = "tutWaitTap";
	private const string ST_TutDeck = "tutDeck";
	private const string ST_TutWaitTapDeck = "tutWaitTapDeck";
	private const string ST_Idle = "idle";
	private const string ST_Slideout = "slideout";
	private const string ST_End = "end";

	//ゲームオブジェクト名
	private enum TweenKind
	{
		Deck=0,
		Merge,
		Evo,
		Sell,
		Exchange,
		List,
		Catalog,
		Share,
		Max,
	}

	//-------------------------------------------------------------

	private void Awake()
	{
		m_StateFuncs = new StateFuncs();
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Tut0, State_Tut0, State_Tut0_Init, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_TutWaitTap, State_TutWaitClick, State_TutWaitClick_Init, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_TutDeck, State_TutDeck, State_TutDeck_Init, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_TutWaitTapDeck, State_TutWaitClickDeck, State_TutWaitClickDeck_Init, null ) );
		
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Idle, State_Idle, State_Idle_Init, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Slideout, State_Slideout, State_Slideout_Init, null ) );
		// End registers no callbacks; states switch to it right before they request a scene
		// change.
		m_StateFuncs.Add( new StateFuncs.Elem( ST_End, null, null, null ) );
		
		// Only steps S400_Hero and S800_Hero have tutorial flows here; any other tutorial step
		// logs a warning and falls back to the normal idle menu.
		if( Singleton<TutorialManager>.GetInstance().IsTutorial() )
		{
			TutorialManager.eStep tutorialStep = Singleton<TutorialManager>.GetInstance().GetTutorialStep();
			if( tutorialStep == TutorialManager.eStep.S400_Hero )
			{
				m_StateFuncs.SetState( ST_Tut0 );
			}
			else if( tutorialStep == TutorialManager.eStep.S800_Hero )
			{
				m_StateFuncs.SetState( ST_TutDeck );
			}
			else
			{
				Debug.LogWarning( "Invalid TutorialStep =" + tutorialStep );
				m_StateFuncs.SetState( ST_Idle );
			}
		}
		else 
		{
	        m_StateFuncs.SetState(ST_Idle);
		}

		InitCampaign();
        InitCatalogBonusIcon();
		// The slideout state plays every entry of m_TweenPosArr, so the tweens must be gathered
		// here first.
		InitTweenComponets();
	}

	// ------------------------------------------
	// Campaign
	void InitCampaign()
	{
		// During the tutorial the campaign badge is always hidden.
		if( Singleton<TutorialManager>.GetInstance().IsTutorial() )
		{
			_goCampaign.SetActive(false);
			return;
		}
		DebugUtils.Assert( DataManager.home != null, "DataManager.home is null why?");
        if (DataManager.home == null)
        {
			_goCampaign.SetActive(false);
            return;
        }
		UnitCampaignInfo[] campaign = DataManager.home.unit_campaign_list;

		//キャンペーン中じゃなければ非表示
		if (campaign == null) {
			_goCampaign.SetActive (false);
			return;
		}

		//現在時刻を確認
		long now_unixtime = 0;
		DateTime nowTime = TimeUtil.Now;
		now_unixtime = TimeUtil.GetUnixtime(nowTime);

        //一応ループのbreakかどうかをわけておく
		bool is_breakloop = false;
		// Shows the first campaign whose start_time to end_time window, inclusive, contains the
		// current Unix time, skipping Evolution campaigns; is_breakloop records whether one was
		// found and becomes the badge's visibility.
		foreach (UnitCampaignInfo camp in campaign) {
			//範囲チェック
			if (camp.start_time <= now_unixtime && now_unixtime <= camp.end_time) {
                //進化合成ダンジョンは表示しない
				if (camp.type != eUnitCampaignType.Evolution) {
					string text = null;

					DateTime nowtime = TimeUtil.Now;
					DateTime enddate = TimeUtil.GetDateFromUnixtime( camp.end_time );
					// Remaining time is shown in the largest whole unit, truncated: 2 hours 50
					// minutes shows as 2 hours, 3.9 days as 3 days, and anything under a minute as
					// 1 minute.
					TimeSpan elapsed = enddate - nowtime;

					string dispTime = null;
					if( elapsed.TotalMinutes < 1 )
					{
						dispTime = "1分" ; 
					}
					else if( elapsed.TotalHours < 1 )
					{
						dispTime = ((int)elapsed.TotalMinutes).ToString() + "分";
					}
					else if( elapsed.TotalDays < 1 )
					{
						dispTime = ((int)elapsed.TotalHours).ToString() + "時間" ;
					}
					else
					{
						dispTime = ((int)elapsed.TotalDays).ToString() + "日";
					}
					text = "キャンペーンあと" + dispTime;
				
					WidgetUtil.FindChildSet.Label(_goCampaign, "Label", text);

					is_breakloop = true;

					//到達するのはただのbreakではなくbreak:foreachなので注意
					break;
				}

			}
		}

		//キャンペーンがあったか無かったかでSetActive
		_goCampaign.SetActive(is_breakloop);
	}

    void InitCatalogBonusIcon()
    {
        // The badge is shown only when the list has at least one entry; a null list is logged and
        // treated like an empty one.
        CatalogBonusUserInfo[] datas = DataManager.user.catalog_bonus_info;

        if(datas != null)
        {
            bool is_excute = datas.Length > 0;
            _goCatalogBonusBadge.SetActive(is_excute);
        }
        else
        {
            Debug.LogWarning("DataManager.user.catalog_bonus_info is null, why?");
		    _goCatalogBonusBadge.SetActive(false);
        }
	}

	//------------------------------------------
	void InitTweenComponets()
	{
		m_TweenPosArr = new TweenPosition[(int)TweenKind.Max];

		GameObject parentGo = this.gameObject;

		for(int i = 0; i < (int)TweenKind.Max; i++)
		{
			string goName = s_TweenGameObjNameArr[i];
			GameObject go = WidgetUtil.FindChild.GameObject(goName, parentGo);
			TweenPosition tp = go.GetComponent<TweenPosition>();

			// Each tween slides its item 640 units left of wherever it sits at startup, easing out
			// over SLIDE_TIME; an item at x=100 moves to x=-540. The tween is disabled so it stays
			// still until the slideout plays it.
			tp.method = UITweener.Method.EaseOut;
			Vector3 startPos = tp.cachedTransform.localPosition;
			tp.from = startPos;
			startPos.x -= 640;
			tp.to = startPos;

			tp.duration = SLIDE_TIME;

			tp.enabled = false;

			m_TweenPosArr[i] = tp;
		}
	}

	private void Start()
	{
        //背景処理。
        CommonUtil.SetCommonBg(m_Bg);
	}

	void Update()
	{
		m_StateFuncs.Update();
	}

	//------------------------------------------
	
	void ResetFlg()
	{
		m_bOnClickBtn = false;
		m_bOnClickReturn = false;
	}
	
	//------------------------------------------
	
	void State_Idle_Init()
	{
		ResetFlg();

		// Android backキー
		ApePlugin.ButtonInterface.SetBackBtnCallback(() => 
			m_bOnClickReturn = true
		);
	}
	
	void State_Idle()
	{
		// Input is ignored while a scene change is in progress; the flags are not cleared, so they
		// are read once it ends.
		if( Singleton<SceneManager>.GetInstance().isChangeScene ) return;
		// A menu button takes priority over the back key when both arrive before the same update.
		if( m_bOnClickBtn )
		{
			m_StateFuncs.SetState( ST_Slideout );
		}
		else if( m_bOnClickReturn )
		{
			m_bOnClickReturn = false;
			if( Singleton<SceneManager>.GetInstance().isChangeScene == false )
			{
				// End has no update callback, so no further clicks are acted on while Home loads.
				m_StateFuncs.SetState( ST_End );
				
				Singleton<SceneManager>.GetInstance().ChangeScene("Home", null);
			}
		}
	}
	
	void State_Slideout_Init()
	{
		ResetFlg();
		
		// Finds the clicked button's position in s_SceneNameArr; if the name matches none,
		// senderIndex stays -1 and no tween gets the delay.
		int senderIndex = -1;
		for( int i = 0; i < s_SceneNameArr.Length; i++ )
		{
			if( s_SceneNameArr[i]  == m_szSenderName )
			{
				senderIndex= i;
				break;
			}
		}
		
		for( int i = 0; i < m_TweenPosArr.Length; i++ )
		{
			TweenPosition tp = m_TweenPosArr[i];
			if( i == senderIndex )
			{
				// The clicked item starts sliding SLIDE_DELAY seconds after the others, so it
				// stays on screen briefly while the rest leave.
				tp.delay = SLIDE_DELAY;
			}
			tp.Play(true);
		}
		
		// The scene change waits WAIT_TIME seconds from here, counted separately from the tween
		// durations and delays.
		m_Duration = WAIT_TIME;
	}
	
	void State_Slideout()
	{
		m_Duration -= Time.deltaTime;
		if( m_Duration <= 0 )
		{
			m_StateFuncs.SetState( ST_End );			
			Singleton<SceneManager>.GetInstance().ChangeScene(m_szSenderName, null);
		}
	}

	void State_Tut0_Init()
	{
		DramaManager dramaMgr = DramaManager.Create();
		dramaMgr.Play(405);
	}

	void State_Tut0()
	{
		DramaManager dramaMgr = DramaManager.instance;
		// Once the drama waits for a trigger, the tutorial moves on to showing the button to tap.
		if( dramaMgr._IsWaitTrigger )
		{
			m_StateFuncs.SetState( ST_TutWaitTap );
		}
	}


	void State_TutWaitClick_Init()
	{
		ResetFlg();

		// Spawns the tutorial merge button under m_nullTutorial at a fixed local position and
		// gives it the drama's layer and depth through SetLayerAndZ.
		GameObject goBtnGacha = WidgetUtil.Res.Instantiate("2D/Prefab/Tutorial/BtnHeroMenuMerge");
		TutorialFooterBtnController bt = goBtnGacha.AddComponent<TutorialFooterBtnController>();
		WidgetUtil.Set.Parent(goBtnGacha, m_nullTutorial, new Vector3(-320, 222, 0f));
		DramaManager.instance.SetLayerAndZ(goBtnGacha);
		m_goTutorialObj = goBtnGacha;
		
		//クリックSEは認証用。
		bt._ButtonSE = eSound.BUTTON_2;
		// The callback sets the same click flag the idle state uses; the id argument is ignored.
		bt.Init( 0, (int id)=>{ m_bOnClickBtn = true; }  ); 
	}

	void State_TutWaitClick()
	{
		if( m_bOnClickBtn )
		{
			// Deletes the drama before leaving; the tutorial jumps straight to UnitMerge without
			// the slideout.
			DramaManager.Delete();
			m_StateFuncs.SetState( ST_End );
			Singleton<SceneManager>.GetInstance().ChangeScene("UnitMerge", null);
		}
	}

	//デッキチュートリアル

	void State_TutDeck_Init()
	{
		DramaManager dramaMgr = DramaManager.Create();
		// The deck tutorial disables the drama's debug command array before playing.
		dramaMgr._EnableDebugCmdArr =false;
		dramaMgr.Play(800);
	}

	void State_TutDeck()
	{
		DramaManager dramaMgr = DramaManager.instance;
		if( dramaMgr._IsWaitTrigger )
		{
			m_StateFuncs.SetState( ST_TutWaitTapDeck) ;
		}
	}

	void State_TutWaitClickDeck_Init()
	{
		ResetFlg();
		
		GameObject goBtnGacha = WidgetUtil.Res.Instantiate("2D/Prefab/Tutorial/BtnHeroMenuDeck");
		TutorialFooterBtnController bt = goBtnGacha.AddComponent<TutorialFooterBtnController>();
		// Same as the merge tutorial button, but for UnitDeck and placed higher at y=362.
		WidgetUtil.Set.Parent(goBtnGacha, m_nullTutorial, new Vector3(-320, 362, 0f));
		DramaManager.instance.SetLayerAndZ(goBtnGacha);
		m_goTutorialObj = goBtnGacha;
		
		//クリックSEは認証用。
		bt._ButtonSE = eSound.BUTTON_2;
		bt.Init( 0, (int id)=>{ m_bOnClickBtn = true; }  ); 
	}
	
	void State_TutWaitClickDeck()
	{
		if( m_bOnClickBtn )
		{
			DramaManager.Delete();
			m_StateFuncs.SetState( ST_End );
			Singleton<SceneManager>.GetInstance().ChangeScene("UnitDeck", null);
		}
	}


	//------------------------------------------
	
	void OnClickButton (GameObject sender)
	{
		// Menu buttons call this with themselves as sender; their GameObject names must match an
		// entry of s_SceneNameArr, since the name becomes the target scene.
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);
		
		m_bOnClickBtn = true;
		m_szSenderName = sender.name;
	}
}
