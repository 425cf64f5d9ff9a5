/*
 * Runs a popup that shows one quest stage's details and its start buttons, then sends a button
 * press through checks into solo play, random matching, lobby creation or joining a lobby by ID.
 * Create loads the prefab, hooks up the Android back button and callbacks, and copies the quest,
 * clear and area data onto the component before calling SettingQuestDetail. SettingQuestDetail
 * builds the stage panel and starts OpenProcess, which animates the popup in and shows the buttons
 * that suit the quest. OnClickStart checks difficulty, matching stop state, hero box capacity,
 * stamina and EX tickets before ReadyForBattleStart; solo ends in StartSingleProcess and the
 * Battle scene, while multi paths end in StartMultiCallback and MultiReadyProcess. While a dialog
 * or request is pending, m_select_deck.m_is_mask and the Menu mask are set, and their callbacks
 * clear them; OnClickClose runs CloseProcess once, which reverses the animations, calls the close
 * callback and destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 探索ステージの詳細
public class StageDetailInfo : MonoBehaviour 
{
	// クエスト情報格納
	public QuestBattleInfo m_stage_panel = null;
	/// <summary>
	/// Create fills this and the next two fields before SettingQuestDetail reads them, and the rest
	/// of the popup then uses them.
	/// </summary>
	private BattleAreaInfo m_area_info = null;
	private QuestInfo m_quest_info = null;
	private QuestClearInfo m_quest_clear_info = null;

	/// <summary>
	/// Each value is an index into m_buttons, so the order must match the array assigned to the
	/// component; Max is the array length, not a button.
	/// </summary>
	public enum eButtonType
	{
		Single = 0,			// ソロプレイボタン
		Multi,				// マルチプレイボタン
		RoomMake,			// ロビー作成ボタン
		IdLobby,			// ID指定入室
		ChallengeRoomMake,	// EX探索ロビー作成
		ChallengeRandom,	// EX探索ランダムマッチ
		Max
	};
	
	// ボタンの機能(0:ソロプレイ、1:マルチプレイ)
	public GameObject[] m_buttons = new GameObject[(int)eButtonType.Max];

	/// <summary>
	/// OnClickStart reads this gate first. StartMultiCallback clears it after a failed lobby entry,
	/// and ButtonEnable reads and writes it.
	/// </summary>
	private bool m_is_button_enable = true;

	// ロビーに入ったか
	private bool m_is_join_lobby = false;

	// ランダム部屋作成をしたのか
	private bool m_is_random_lobby_req = false;
	/// <summary>
	/// OpenShareHeroWindow creates this. EndSelectUnitMode only starts CloseShareHeroWindow once it
	/// is non-null.
	/// </summary>
	private ShareHeroInfo m_share_hero_info = null;

	// ステージパネルの位置
	private Vector3 m_stage_list_pos;
	/// <summary>
	/// OpenProcess records the stage panel position here once the open tween ends; the share hero
	/// window moves the panel relative to it and back to it.
	/// </summary>
	private Vector3 m_stage_start_pos;

	// Menu
	public FieldStage m_field_stage = null;
	/// <summary>
	/// These menu references are read here only through m_field_stage: its dialog panel hosts lobby
	/// and web dialogs, and CloseProcess clears its block flag.
	/// </summary>
	public FieldTop m_field_top = null;
	public Friend m_friend = null;
	public GuildTopDispInfo m_guild = null;

	public StageDetailSelectDeck m_select_deck = null;	// リストから選んだステージの中身
	public GameObject		m_popup_root;
	public GameObject		m_share_hero_root;
	public UILabel			m_area_name;
	public UILabel			m_area_name_bg;
	public GameObject		m_return_panel;
	public TweenAlpha		m_bg_tweener = null;
	public GameObject		m_help_icon = null;
	public GameObject		m_challenge_help_icon = null;

	/// <summary>
	/// Used to look up area lock state and passed to every FieldComm start call.
	/// </summary>
	private BattleWorldInfo	m_world_info = null;

	// クエスト詳細
	public GameObject		m_difficalty = null;
	
	/// <summary>
	/// SettingQuestDetail turns on one of these four badges per difficulty mode, unless a tutorial
	/// hides the whole m_difficalty group.
	/// </summary>
	public GameObject		m_difficulty_nml = null;
	public GameObject		m_difficulty_hard = null;
	public GameObject		m_difficulty_vh = null;
	public GameObject		m_difficulty_sp = null;

	// マルチボタン
	public UISprite			RandomButtonBg = null;
	public UISprite			RandomIcon = null;
	public UISprite			RandomMonsterIcon = null;
	public GameObject		RandomCloseIcon = null;
	public GameObject		Description = null;

	// ランダムマッチング停止説明
	private MatchingStopDescriptionInfo m_mcg_desc_info = null;
	
	// ロビー作成ボタン
	public UISprite			RoomMakeButtonBg = null;
	public UISprite			RoomMakeIcon = null;
	public UISprite			RoomMakeMonsterIcon = null;
	public UISprite			RoomMakeExplanationBg = null;
	public UILabel			RoomMakeExplanationLabel = null;

	// 探索チャレンジ
	public UISprite			ChallengeRandomButtonBg = null;
	public UISprite			ChallengeRandomIcon = null;
	public UISprite			ChallengeRandomMonsterIcon = null;
	public UnityEngine.GameObject ChallengeRandomCloseIcon = null;
	public UnityEngine.GameObject ChallengeDescription = null;

	// ジョブ制限
	private List<eUnitJob>	m_job_limit_list	= new List<eUnitJob>();
	/// <summary>
	/// SettingJobLimit shows this when the deck breaks the job rule, and CheckJobLimitDeck writes
	/// the reason into JobLimitAlert.
	/// </summary>
	public GameObject		JobLimitBlockBtn	= null;
	public UILabel			JobLimitAlert		= null;

	// ランキング
	public UnityEngine.GameObject RankingIcon = null;

	// EX探索情報
	private QuestExCampaignInfo m_ex_info = null;

	/// <summary>
	/// While this is true, OnClickStart ignores every non-EX button, and the share help in
	/// OnClickHelp is not opened; CloseShareHeroWindow clears it.
	/// </summary>
	public bool m_is_open_share = false;		// シェアヒーロー選択モードかどうか
	public bool m_is_end_friend_comm = false;	// フレンド通信が終わったかどうか.(紹介文の誤表示)

	/// <summary>
	/// SetFriendList fills this and ResetFriendList empties it; SetFriendShareBtn toggles node 3 of
	/// each entry.
	/// </summary>
	private List<FriendListInfo> m_friend_list = new List<FriendListInfo>();

	/// <summary>
	/// Holds the back-button handler that was active before the popup opened; OnClickClose puts it
	/// back.
	/// </summary>
	private System.Action m_android_back_callback = null;

	// ロビー作成処理中か
	private bool m_is_room_make_process = false;

	private SceneManager	m_scene_mgr = null;
	/// <summary>
	/// The deck area starts hidden so that OpenProcess can show it and scale it open from zero
	/// height.
	/// </summary>
	private void Awake()
	{
		m_select_deck.gameObject.SetActive( false );
		m_scene_mgr = Singleton<SceneManager>.GetInstance();
		m_lobi_mgr = Singleton<LobiManager>.GetInstance();
	}

	private LobiManager	m_lobi_mgr = null;
	/// <summary>
	/// The Lobi recording type is reset unless the current scene is Battle, so moving into battle
	/// keeps the recording setting; clearing the observer stops further status events.
	/// </summary>
	private void OnDestroy()
	{
		if(m_scene_mgr != null && m_scene_mgr.getCurrentScene()!="Battle")
		{
			m_lobi_mgr.RecType = eLobiRecType.None;
		}

		m_observer = null;
	}

	// 生成
	public static StageDetailInfo Create(bool is_join_id_lobby, BattleWorldInfo world_info, int quest_mst_id, Vector3? stage_list_pos = null,
		GameObject parent = null, System.Action close_callback=null,
		StageDetailInfo.Observer observer=null)
	{
		// Loads the popup prefab from Resources and adds it as a child of parent, at local z of
		// -25.
		GameObject stage_detail_prefab = Resources.Load("2D/Prefab/FieldStage/StageDetailPopup") as GameObject;
		GameObject panel_obj = NGUITools.AddChild(parent, stage_detail_prefab);
		StageDetailInfo select_panel = panel_obj.GetComponent<StageDetailInfo>();
		panel_obj.transform.localPosition = new Vector3(0f, 0f,-25f);
		// Saves the current back handler so that OnClickClose can restore it, then sends back
		// presses to OnClickClose.
		select_panel.m_android_back_callback = ApePlugin.ButtonInterface.GetBackBtnCallback();
		ApePlugin.ButtonInterface.SetBackBtnCallback(select_panel.OnClickClose);

		select_panel.SetCloseCallback(close_callback);
		select_panel.SetStatusObserver(observer);

		// quest_info is used without a check, so quest_mst_id must exist in world_info; the clear
		// info is looked up by id plus the quest's schedule number.
		QuestInfo quest_info = world_info.GetQuestInfo(quest_mst_id);
		QuestClearInfo clear_info = DataManager.user.GetQuestClearInfo(quest_mst_id, quest_info.schedule_no);
		int area_mst = world_info.GetAreaMstId(quest_mst_id);
		BattleAreaInfo area_info = world_info.GetAreaInfo(area_mst);
		QuestExCampaignInfo ex_info = DataManager.field.GetExArea(area_mst);
		
		// m_ex_info stays null for normal areas. When it is set, the buttons, the close animation
		// and OnClickStart switch to the EX flow.
		if(ex_info != null)
		{
			select_panel.m_ex_info = ex_info;
		}

		select_panel.m_quest_info = quest_info;
		select_panel.m_area_info = area_info;
		select_panel.m_quest_clear_info = clear_info;

		select_panel.m_is_join_lobby = is_join_id_lobby;
		select_panel.m_world_info = world_info;

		// With no list position the panel starts at the origin; z is then forced to -10 in both
		// cases, so (120, -40, 3) becomes (120, -40, -10).
		if(stage_list_pos == null)
		{
			select_panel.m_stage_list_pos = new Vector3(0f,0f,0f);
		}
		else
		{
			select_panel.m_stage_list_pos = stage_list_pos.Value;
		}
		select_panel.m_stage_list_pos.z = -10f;

		// Must come after the fields above are set, because SettingQuestDetail builds the stage
		// panel and deck setup from them.
		select_panel.SettingQuestDetail(is_join_id_lobby);

		if(parent!=null){
			// Puts the new popup on the parent's layer so that it renders with it.
			WidgetUtil.Set.Layer(panel_obj.transform, parent.layer);
		}
		
		//==================
		// コメント流し
		int sceneDesc = 4;	// マルチ情報
		// Marquee index 4 is used for multi quests and 2 for solo quests, the same choice
		// CloseShareHeroWindow makes.
		if(!select_panel.m_quest_info.is_multi)
		{
			sceneDesc = 2;	// ソロ
		}
		FooterController.GetInstance().SetTextToMaquee(SceneDefine.GetSceneDesc("FieldStage", sceneDesc));

		return select_panel;
	}

	// 表示開始
	private void SettingQuestDetail( bool is_join_id_lobby )
	{
		// Applies the closed-matching look to the multi or challenge button and its description
		// while the buttons are still hidden; OpenProcess shows them later.
		RandomMatchingCloseSetting();

		// ジョブ制限チェック
		if(m_quest_info.IsQuestLimit())
		{
			// The list is filled only for limited quests. Otherwise it stays empty, and
			// CheckJobLimitDeck treats empty as a pass.
			m_job_limit_list = m_quest_info.quest_rule.CreateJobLimitList();
		}
	
		// フッターのミッション非表示
		if( Singleton<SceneManager>.GetInstance().getPrevScene()!="BattleLobby" )
		{
			// Hiding the header and the footer mission is skipped when the previous scene was
			// BattleLobby.
			HeaderController.GetInstance().SetHide();
			FooterController.GetInstance().SetDisplayMission(false);
		}

		m_is_join_lobby = is_join_id_lobby;
		
		// ステージ情報表示
		m_stage_panel = QuestBattleInfo.Create(m_area_info, m_quest_info, m_quest_clear_info, 0, null, base.gameObject, false);
		// The stage panel is created as a child of this popup at the list position, so OpenProcess
		// moves it from where the list showed it.
		m_stage_panel.transform.localPosition = m_stage_list_pos;

		
		//領域名表示
		QuestExCampaignInfo ex_qinfo = DataManager.field.GetExQuest(DataManager.questExCampaignMstId);
		// The EX campaign name replaces the area name only when a campaign is selected and the
		// popup is not joining a lobby by ID.
		if(ex_qinfo != null && !is_join_id_lobby)
		{
			m_area_name.text = ex_qinfo.ex_campaign_name;
			m_area_name_bg.text = ex_qinfo.ex_campaign_name;
		}
		else
		{
			m_area_name.text = m_area_info.area_name;
			m_area_name_bg.text = m_area_info.area_name;
		}

		// チュートリアル中なら難易度表示なし
		if(Singleton<TutorialManager>.GetInstance().IsTutorial())
		{
			m_difficalty.SetActive(false);
			// With the difficulty badge hidden, both area name labels move to fixed positions.
			m_area_name.transform.localPosition = new Vector3(-86, 29, -11);
			m_area_name_bg.transform.localPosition = new Vector3(-84, 27, -11);
		}
		else
		{
			// 難易度表示
			switch(FieldComm.CheckDiffModeByQuestId(m_quest_info.quest_mst_id))
			{
				// None shows the special badge. A mode not listed here leaves all four badges
				// unchanged.
				case eQuestDifficultMode.None:
					m_difficulty_nml.SetActive(false);
					m_difficulty_hard.SetActive(false);
					m_difficulty_vh.SetActive(false);
					m_difficulty_sp.SetActive(true);
					break;
				case eQuestDifficultMode.Normal:
					m_difficulty_nml.SetActive(true);
					m_difficulty_hard.SetActive(false);
					m_difficulty_vh.SetActive(false);
					m_difficulty_sp.SetActive(false);
					break;
				case eQuestDifficultMode.Hard:
					m_difficulty_nml.SetActive(false);
					m_difficulty_hard.SetActive(true);
					m_difficulty_vh.SetActive(false);
					m_difficulty_sp.SetActive(false);
					break;
				case eQuestDifficultMode.Hell:
					m_difficulty_nml.SetActive(false);
					m_difficulty_hard.SetActive(false);
					m_difficulty_vh.SetActive(true);
					m_difficulty_sp.SetActive(false);
					break;
			}
		}

		// ボタンを一旦すべて非表示
		for( int i = 0 ; i < (int)eButtonType.Max; ++i )
		{
			// Every button starts hidden; OpenProcess shows the right ones after the stage panel
			// has moved.
			m_buttons[i].SetActive( false );
		}

		// デッキ内容の初期化
		m_select_deck.Setup( this, m_quest_info, m_is_join_lobby );

		StartCoroutine(OpenProcess());

	}

	/// <summary>
	/// 開始
	/// </summary>
	IEnumerator OpenProcess()
	{
		// Masks input everywhere except this popup while it animates; the mask is cleared at the
		// end of this coroutine.
		Menu.GetInstance().SetEnableMask(true, base.gameObject);
		m_select_deck.m_is_mask = true;
		
		m_bg_tweener.Play( true );
		Singleton<SoundManager>.GetInstance().PlaySE( eSound.WINDOW_OPEN01 );
		// ステージ詳細が開き終わるまでフッターを非表示
		FooterController.GetInstance().SetDisplayMission(false);

		// Moves the stage panel to (0,320,-30) over 0.22 s; the loop waits frame by frame until
		// the tween disables itself.
		TweenPosition tw = TweenPosition.Begin(m_stage_panel.gameObject, 0.22f, new Vector3(0f,320f,-30f));
		tw.delay = 0f;
		while(tw.enabled==true)
		{
			yield return 0;
		}

		// Read after the move has finished, so the share hero tweens use the open position.
		m_stage_start_pos = m_stage_panel.transform.localPosition;

		// ボタンの表示チェック(シングル、マルチ、ロビー作成、id指定・・・)
		if(Singleton<TutorialManager>.GetInstance().IsTutorial() == false )
		{
			// Buttons are chosen in this order: an ID lobby join wins, then multi quests, then
			// solo. During a tutorial no start button is shown.
			if(m_is_join_lobby)
			{
				m_buttons[(int)eButtonType.IdLobby].SetActive( true );
			}
			else if(m_quest_info.is_multi)
			{
			   // Taken when EX info exists or the area is locked. Both can hold at once, which
			   // shows the challenge buttons plus the moved room make button.
			   if(m_ex_info != null || m_world_info.GetAreaInfo(m_quest_info.area_mst_id).is_lock )	//エクストラ探索
				{
					// EX限定の場合にエクストラ探索以外
					if(m_ex_info != null)
					{
						// EXチャレンジランダム、EXチャレンジ作成のみ有効
						m_buttons[(int)eButtonType.ChallengeRoomMake].SetActive( true );
						m_buttons[(int)eButtonType.ChallengeRandom].SetActive( true );
						m_challenge_help_icon.SetActive( true );
						RankingIcon.transform.localPosition = new Vector3(125,270,-1);
					}

					// 通常の探索ランダムは無効化
					if(m_world_info.GetAreaInfo(m_quest_info.area_mst_id).is_lock)
					{
						m_buttons[(int)eButtonType.Multi].SetActive( false );
						m_buttons[(int)eButtonType.RoomMake].SetActive( true );
						// In a locked area only room creation is offered, moved to (0,140,0).
						m_buttons[(int)eButtonType.RoomMake].transform.localPosition = new Vector3(0,140,0);
					}
				}
				else
				{
					m_buttons[(int)eButtonType.Multi].SetActive( true );
					m_buttons[(int)eButtonType.RoomMake].SetActive( true );
					
					// チャレンジ中のため探索ロビー作成制限
					// 探索チャレンジとエクストラ探索
					if(FieldDefine.ShamBattleAreaMstId == m_area_info.area_mst_id )
					{
						// For the ShamBattleAreaMstId area the room make button stays visible but
						// is greyed out and takes no touches.
						SetRoomMakeButtonEnable(false);
					}
				}
			}
			else
			{
				m_buttons[(int)eButtonType.Single].SetActive( true );

				m_help_icon.SetActive( true );
			}
		}

		// シェアヒーローボタン表示非表示
		if (m_quest_info.is_multi == false)
		{
			// The share hero button is shown only for solo quests.
			m_select_deck.m_share_hero_btn.SetActive(true);
		}
		else
		{
			m_select_deck.m_share_hero_btn.SetActive(false);
		}
	
		// The stage panel grows to 1.05 while the deck area opens from y scale 0 to 1 over 0.15 s;
		// only the deck tween is waited on.
		TweenScale tws = TweenScale.Begin(m_stage_panel.gameObject, 0.15f, new Vector3(1.05f,1.05f,1.0f));

		m_select_deck.gameObject.SetActive( true );
		m_select_deck.transform.localScale = new Vector3(1.0f, 0.0f, 1.0f);
		tws = TweenScale.Begin(m_select_deck.gameObject, 0.15f, new Vector3(1.0f,1.0f, 1.0f));
		while(tws.enabled == true)
		{
			yield return 0;
		}
		// Input returns only after the deck area is fully open.
		Menu.GetInstance().SetEnableMask(false,null);
		m_select_deck.m_is_mask = false;

		yield break;
	}

	bool isCloseProcess = false;

	/// <summary>
	/// 終了
	/// </summary>
	IEnumerator CloseProcess()
	{
		// Set first, so that a second OnClickClose during the animation returns at once.
		isCloseProcess = true;
		Menu.GetInstance().SetEnableMask(true, base.gameObject);
		m_select_deck.m_is_mask = true;

		m_bg_tweener.Play(false);

		// The buttons are scaled out by the same branches as OpenProcess, except that the multi
		// branch looks only at m_ex_info, so a locked non-EX area plays the Multi and RoomMake
		// tweens.
		if(m_is_join_lobby)
		{
			m_buttons[(int)eButtonType.IdLobby].GetComponent<TweenScale>().Play(false);
		}
		else if(m_quest_info.is_multi)
		{
			if(m_ex_info != null )
			{
				m_buttons[(int)eButtonType.ChallengeRoomMake].GetComponent<TweenScale>().Play(false);
				m_buttons[(int)eButtonType.ChallengeRandom].GetComponent<TweenScale>().Play(false);
			}
			else
			{
				m_buttons[(int)eButtonType.Multi].GetComponent<TweenScale>().Play(false);
				m_buttons[(int)eButtonType.RoomMake].GetComponent<TweenScale>().Play(false);
			}
		}
		else
		{
			m_buttons[(int)eButtonType.Single].GetComponent<TweenScale>().Play(false);
		}

		// The job limit block button is scaled out as well when it is showing.
		if(JobLimitBlockBtn.activeSelf)
		{
			JobLimitBlockBtn.GetComponent<TweenScale>().Play(false);
		}
		// The deck area collapses to y scale 0 and is hidden; then the stage panel's scale is
		// reset and it moves back to m_stage_list_pos.
		TweenScale tws = TweenScale.Begin(m_select_deck.gameObject, 0.15f, new Vector3(1.0f,0.0f,1.0f));

		while (tws.enabled == true)
		{
			yield return 0;
		}
		m_select_deck.gameObject.SetActive(false);

		// ステージ情報も戻す
		tws = TweenScale.Begin(m_stage_panel.gameObject, 0.15f, new Vector3(1.0f,1.0f,1.0f));
		TweenPosition tw = TweenPosition.Begin(m_stage_panel.gameObject, 0.22f, m_stage_list_pos);
		while(tw.enabled==true){
			yield return 0;
		}
		var footer = FooterController.GetInstance();
		// The marquee goes back to FieldStage text 0 only when a footer instance exists.
		if(footer)
			footer.SetTextToMaquee(SceneDefine.GetSceneDesc("FieldStage", 0));

		// From here the header, the mission footer and FieldStage's block flag are restored only
		// when the current scene is FieldStage; the mission footer is restored only for non-EX
		// quests.
		Menu.GetInstance().SetEnableMask(false, null);
		m_select_deck.m_is_mask = false;

		// 探索画面だった時だけ
		if( Singleton<SceneManager>.GetInstance().getCurrentScene() == "FieldStage")
		{
			// ヘッダーもどす
			HeaderController.GetInstance().FadeIn();

			// 探索の時だけ
			if(m_ex_info == null)
			{
				// フッターのミッション表示 探索情報表示に移行
				FooterController.GetInstance().SetDisplayMission(true);
			}

			// Lets FieldStage open a stage detail again.
			m_field_stage.m_is_block_sdi = false;
		}

		// クローズコールバック
		if(m_close_callback != null)
		{
			// The close callback runs before Destroy, so the caller still sees this object alive.
			m_close_callback();
		}

		// Destroys the whole popup, including the stage panel and deck children created under it.
		Destroy(gameObject);
	}

	// ボタン押した
	private void OnClickStart(GameObject sender)
	{
		// The action is chosen by the sender GameObject's name, so these strings must match the
		// prefab's button names. Nothing happens while buttons are disabled.
		if(m_is_button_enable == false)
		{
			return;
		}

		// ソロはステータス送らない
		if(sender.name.Equals("StartButtonMulti"))
		{
			// The observer hears about the normal multi button before any check runs.
			SendStatus(eStatus.OnClickStartMulitButton);
		}

		// ランダムマッチ時難易度チェック
		if(sender.name.Equals("StartButtonMulti") ||
			sender.name.Equals("StartButtonChallengeRandom")
			)
		{
			// The difficulty check applies only to random matching. The message asks for a party
			// average of difficulty minus 10; for example, difficulty 60 asks for level 50.
			if(FieldComm.CheckDiffStage(m_quest_info) == false)
			{
				MessageExDesc ex_desc = new MessageExDesc();
				ex_desc.param_7 = "このステージをプレイするには\nパーティ平均" + (m_quest_info.difficulty - 10) + "Lv以上が必要です。";

				// Dialogs are parented to m_popup_root, which is moved to the Front2D layer first.
				WidgetUtil.Set.Layer(m_popup_root.transform,"Front2D");
				m_select_deck.m_is_mask = true;
				MessageHandle.Handle( eMessageCode.BattleHardRandStage,
					delegate (bool res) {
						// Closing the dialog reapplies the matching-closed look and unmasks the
						// deck.
						RandomMatchingCloseSetting();
						m_select_deck.m_is_mask = false;
					}, ex_desc, m_popup_root);

				return;
			}
		}

		// エクストラ探索のチェック
		if(m_ex_info != null)
		{
			// チャレンジバリデーションチェック
			if(				sender.name.Equals("StartButtonChallengeRandom") 
			||				sender.name.Equals("StartButtonChallengeRoomMake")
			||				sender.name.Equals("StartButtonIdLobbyEnter")
			)
			{
				// ランダムである
				if(sender.name.Equals("StartButtonChallengeRandom"))
				{
					// 探索クローズのが優先される
					MatchingStop stop = DataManager.field.GetMathingStop();
					// The ShamBattleAreaMstId area has its fetched stop state set to FullOpen, so
					// closed matching never blocks it; the normal multi check and
					// RandomMatchingCloseSetting do the same.
					if(FieldDefine.ShamBattleAreaMstId == m_area_info.area_mst_id)
					{
						stop.state = MatchingStopState.FullOpen;
					}
					if(stop.state == MatchingStopState.Close)
					{			
						// エクストラボタンが出る
						RandomMatchingCloseSetting();
						MessageHandle.Handle(eMessageCode.BattleLobbyMatchingClosed);
						return;
					}
				}

				// 後からボックスサイズ変わったらエクストラ入れません
				if (DataManager.user.max_unit_num < DataManager.user.unit_info.Length)
				{
					// Holding more units than the box allows opens the extend dialog instead; for
					// example, 205 units with a maximum of 200.
					HeroboxExtendDialogCreate();
					return;
				}

				// ID部屋
				if(sender.name.Equals("StartButtonIdLobbyEnter"))
				{
					// チケットバリデーションチェックを行わない
					ReadyForBattleStart(sender);
				}
				else
				{
					// チケット持ってます
					if(DataManager.user.ex_ticket > 0)
					{	
						// Only the challenge random button plays a sound here.
						if(sender.name.Equals("StartButtonChallengeRandom"))
						{
							Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_1);
						}
						// With at least one ticket, both room creation and random matching go
						// ahead.
						ReadyForBattleStart(sender);
					}
					else
					{
						// 持ってませんので、チケット回復アイテムが有ること確認
						ItemInfo info = DataManager.item.GetExTicketRecovery();
						// With no tickets, a confirm dialog offers to use a recovery item, but
						// only if that item type exists and the user holds at least one.
						if(info != null)
						{
							// アイテム持ってることも確認
							int num = DataManager.user.GetItemNum(info.value);
							if(num > 0)
							{
								// ランダムマッチへ進むか確認
								ItemMstInfo item_mst = DataManager.item.GetItemMstInfo(( eItemType )info.type,info.value);

								MessageExDesc message_ex = new MessageExDesc();
								message_ex.param_1 = DataManager.user.ex_ticket;
								// param_2 is the ticket count after use, capped at 3; for example,
								// 0 tickets and an effect of 5 show 3. param_4 is the item count
								// left after using one.
								message_ex.param_2 = System.Math.Min(DataManager.user.ex_ticket + item_mst.effect_value,3);
								message_ex.param_3 = num;
								message_ex.param_4 = num-1;
								message_ex.param_5 = item_mst.value;

								WidgetUtil.Set.Layer(m_popup_root.transform,"Front2D");
								MessageHandle.Handle(eMessageCode.UseItemIconConfirm, delegate(bool result){
									// はいだったら
									if(result)
									{
										// チケット更新
										m_is_random_lobby_req = sender.name.Equals("StartButtonChallengeRandom");
										// The random flag is stored before the request, because
										// ReqExTicketRecovery chooses random entry or room
										// creation from it when the response arrives.
										ReqExTicketRecovery(info);
									}
								}, message_ex, m_popup_root);
							}
						}
						else
						{
							// When no recovery item type exists, the empty-ticket message matching
							// the pressed button is shown.
							if(sender.name.Equals("StartButtonChallengeRoomMake"))
							{
								MessageHandle.Handle(eMessageCode.BattleLobbyEXTicketEmpty);
							}
							if(sender.name.Equals("StartButtonChallengeRandom"))
							{
								MessageHandle.Handle(eMessageCode.BattleRandomLobbyEXTicketEmpty);
							}
						}
					}
				}
				// EX buttons stop here, so the normal stamina and lobby checks below never run for
				// them.
				return; //EXの場合ここで処理をコントロールするので、ReadyForBattleStart以降一切だめ
			}
		}


		// While share hero selection is open, non-EX presses do nothing.
		if( !m_is_open_share)
		{
			SoundManager soundmgr = Singleton<SoundManager>.GetInstance();
			soundmgr.PlaySE(eSound.BUTTON_1);

#region Validation
	// プレイ出来ない状態ならメッセージ

			// ランダムマッチング中か
			if(sender.name.Equals("StartButtonMulti"))
			{
				// ランダムマッチ時は開催中のみに変更
				MatchingStop stop = DataManager.field.GetMathingStop();
				// 探索チャレンジとエクストラ探索
				if(FieldDefine.ShamBattleAreaMstId == m_area_info.area_mst_id)
				{
					// The same FullOpen override is applied for the ShamBattleAreaMstId area.
					stop.state = MatchingStopState.FullOpen;
				}
				if(stop.state == MatchingStopState.Close)
				{			
					// エクストラボタンが出る
					RandomMatchingCloseSetting();
					MessageHandle.Handle(eMessageCode.BattleLobbyMatchingClosed);
					return;
				}
			}

			// ボックス拡張できない状態でエクストラ探索 or 探索ロビー作成 or ランダムマッチだとまずい
			if (DataManager.user.max_unit_num < DataManager.user.unit_info.Length)
			{
				// The same hero box capacity check as the EX path, for normal buttons.
				HeroboxExtendDialogCreate();
				return;
			}

			// スタミナチェック
			if(!FieldComm.IsBattleStamina(m_quest_info, true))
			{
				// The check with true is answered with BattleStaminaMaxLess, which shows
				// stamina_max and the quest's stamina cost.
				MessageExDesc ex_desc = new MessageExDesc();
				ex_desc.param_1 = DataManager.user.stamina_max;
				ex_desc.param_2 = m_quest_info.stamina;
				m_select_deck.m_is_mask = true;
				MessageHandle.Handle(eMessageCode.BattleStaminaMaxLess, delegate(bool result) {
					m_select_deck.m_is_mask = false;
				}, ex_desc);
				return;
			}

			// ロビー作成バリデーションチェック
			if (sender.name.Equals("StartButtonRoomMake") ||
				sender.name.Equals("StartButtonSingle") ||
				sender.name.Equals("StartButtonMulti") ||
				sender.name.Equals("StartButtonIdLobbyEnter") 
				)
			{
				// Creating a room in a locked area whose open effect is negative shows an alert,
				// and its callback moves to the FieldSpArea scene.
				if(sender.name.Equals("StartButtonRoomMake"))
				{
					m_select_deck.m_is_mask = true;
					// ロックエリアの場合
					if(m_area_info.is_lock && FieldComm.IsOpenEffect(m_quest_info.area_mst_id) < 0)
					{
						MessageHandle.Handle(eMessageCode.OpenAreaLockAlert, delegate(bool result) {
							m_select_deck.m_is_mask = false;
							Singleton<SceneManager>.GetInstance().ChangeScene("FieldSpArea");
						});
						return;
					}
				}

				// スタミナ不足なら回復ダイアログ
				if( false == FieldComm.IsBattleStamina( m_quest_info, false ) )
				{
					// Not enough current stamina opens the recovery dialog. End retries
					// ReadyForBattleStart with the same sender, Cancel unmasks, and BuyCrystal
					// opens the purchase dialog, which ends in DialogEndCallback.
					m_select_deck.m_is_mask = true;

					WidgetUtil.Set.Layer(m_popup_root.transform,"Front2D");
					StaminaRecoveryDialog.Create(m_popup_root,
						delegate (eStaminaRecoveryStatus result) 
						{
							switch (result)
							{
								case eStaminaRecoveryStatus.BuyCrystal:
								PurchaseDialog.Create(m_popup_root, false, DialogEndCallback);
								break;
								case eStaminaRecoveryStatus.Cancel:
								m_select_deck.m_is_mask = false;
								break;
								case eStaminaRecoveryStatus.End:
								// スタミナ回復できました
								ReadyForBattleStart(sender);
								break;
							}
						});
					return;
				}
			}
#endregion

			// Reached only when every check above passed and share mode is closed.
			ReadyForBattleStart(sender);
		}
	}

	// ユニットデッキへ画面遷移
	private void OnClickHeroEdit()
	{
		// Moves to the UnitDeck scene without closing the popup first.
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);

		// ユニットデッキシーンへ
		Singleton<SceneManager>.GetInstance().ChangeScene("UnitDeck");
	}

	/// <summary>
	/// Arrange moves to the UnitMenu scene, BuyCrystal chains the purchase dialog, and every other
	/// result only unmasks the deck.
	/// </summary>
	private void HeroboxExtendDialogCreate()
	{
		m_select_deck.m_is_mask = true;
		WidgetUtil.Set.Layer(m_popup_root.transform,"Front2D");
		HeroboxExtendDialog.Create(m_popup_root,"FieldStage",
			delegate (eHeroboxExtendStatus result)
			{
				switch (result)
				{
				case eHeroboxExtendStatus.Arrange:
					// はいだったら
					Singleton<SceneManager>.GetInstance().ChangeScene("UnitMenu");
					break;
				case eHeroboxExtendStatus.BuyCrystal:
					PurchaseDialog.Create(m_popup_root ,false , DialogEndCallback);
					break;		
				case eHeroboxExtendStatus.Cancel:
				case eHeroboxExtendStatus.Fail:
				case eHeroboxExtendStatus.End:
					m_select_deck.m_is_mask = false;
					break;						
				}
			});

	}

	// EXチケット回復アイテムでリクエストする
	private void ReqExTicketRecovery( ItemInfo info )
	{
		// タイプチェック
		if(daItem.IsExTicketRecoveryItem(info) == false )
		{
			// Returns with the masks left as they are when the item is not a ticket recovery type.
			return;
		}

		HttpUseItemReq param = new HttpUseItemReq();
		param.item_effect_type = eItemEffectType.ExTicketRecovery;
		param.item_info.type = info.type;
		param.item_info.value = info.value;
		// The request always uses exactly one item.
		param.item_info.num = 1;

		// API送る
		WebAPIRequest.Request<HttpUseItemRes>("user/use_item", param, delegate (WebAPIResponseBase response_base)
		{
			// Which path runs on success depends on m_is_random_lobby_req, set by OnClickStart
			// before the request.
			HttpUseItemRes response = response_base as HttpUseItemRes;

			// Response成功
			if(response.IsOk())
			{
				// ランダムじゃねー
				if(m_is_random_lobby_req == false)
				{
					// Without the random flag, this opens the same lobby dialog as room creation,
					// with the EX host warning, and creates the room with the password the dialog
					// returns.
					m_select_deck.m_is_mask = true;
					Menu.ReqSetEnableMask(true, null);
					// ここ来れないかもしれないダイアログ閉じてないし多分Ok
					m_is_room_make_process = false;

					// ランダムマッチング待機ダイアログ表示
					LobbyPopUpInfo obj = LobbyPopUpInfo.Create(m_field_stage.m_panel_dialog,DialogEndCallback);
					WidgetUtil.Set.Layer(obj.transform,"OverFront2D");
					obj.transform.localPosition = new Vector3(0, 0, -200);
					obj.m_ex_host_warning.gameObject.SetActive(true);

					// スタート処理
					obj.SetRoomMake( delegate( int ret_pass ) {

						// Set before the request, so DialogEndCallback keeps the masks on while
						// the room is being created.
						m_is_room_make_process = true;
						FieldComm.StartMakeRoom(m_quest_info.quest_mst_id, m_quest_info.schedule_no, DataManager.user.last_deck_data_id, ret_pass, m_world_info, StartMultiCallback, m_popup_root);
					});
				}
				else
				{
					m_select_deck.m_is_mask = true;
					Menu.ReqSetEnableMask(true, null);

					// ランダム
					DeckDataInfo deck_info = DataManager.user.GetDeckDataByDeckNo(m_select_deck.GetDeckNo());
					MessageHandle.Handle(eMessageCode.BattleLobbyExTicketConfirm, delegate(bool callback)
					{
						// Random entry uses the deck matching the selected deck number, after the
						// ticket confirm message.
						FieldComm.StartEnter(m_quest_info.quest_mst_id, m_quest_info.schedule_no, deck_info.deck_data_id, m_world_info, StartMultiCallback, m_popup_root);
					});
				}
			}
			else
			{
				// On failure the response goes to the common result handler; the masks are not
				// cleared here.
				WebAPIResultHandle.Handle(response, null);
			}
		});
	}

	// 作成かシングル処理が呼ばれる
	private void ReadyForBattleStart(GameObject sender)
	{
#region Button Executes
		// The deck chosen by the selected deck number is used only by the random match case; the
		// other cases use last_deck_data_id.
		DeckDataInfo deck_info = DataManager.user.GetDeckDataByDeckNo( m_select_deck.GetDeckNo() );

		switch( sender.name)
		{
			// 探索はじめるよ
			case "StartButtonSingle":	// ソロあそび
				// Masks input and starts the solo coroutine, which clears the masks on failure.
				Menu.ReqSetEnableMask(true, null);
				m_select_deck.m_is_mask = true;
				StartCoroutine( StartSingleProcess() );
				break;
				
			case "StartButtonIdLobbyEnter":	// ID指定ロビー
				Menu.ReqSetEnableMask(true, null);
				m_select_deck.m_is_mask = true;
				m_is_random_lobby_req	= false;

				// Stores the EX campaign id for the quest, or -1 when it is not an EX quest,
				// before entering the lobby with the stored lobby id and password.
				QuestExCampaignInfo ex_q_info = DataManager.field.GetExQuestByQuestMstId(m_quest_info.quest_mst_id);
				if(ex_q_info != null)
				{
					DataManager.questExCampaignMstId = ex_q_info.quest_ex_campaign_mst_id;
				}
				else
				{
					DataManager.questExCampaignMstId = -1;
				}

				int current_deck_no = DataManager.user.last_deck_data_id;

				FieldComm.StartEnterIdLobby(DataManager.joinLobbyId,
					m_quest_info.quest_mst_id, m_quest_info.schedule_no, current_deck_no, DataManager.joinLobbyPass, m_world_info, StartMultiCallback, m_popup_root);
				break;


			case "StartButtonMulti":				// ランダムマルチ
			case "StartButtonChallengeRandom":		// EXランダムマルチ
				// True, so MultiReadyProcess later moves to BattleRandomLobby.
				m_is_random_lobby_req	= true;
				Menu.ReqSetEnableMask(true, null);
				m_select_deck.m_is_mask = true;

				StartRandomMatch( sender, deck_info );
				break;
			
			case "StartButtonRoomMake":
			case "StartButtonChallengeRoomMake":		// EX作成ロビー
				// False, so MultiReadyProcess later moves to BattleLobby.
				m_is_random_lobby_req	= false;
				m_select_deck.m_is_mask = true;
				Menu.ReqSetEnableMask(true, null);

				// ここ来れないかもしれないダイアログ閉じてないし多分Ok
				m_is_room_make_process = false;

				// ランダムマッチング待機ダイアログ表示
				LobbyPopUpInfo obj = LobbyPopUpInfo.Create(m_field_stage.m_panel_dialog, DialogEndCallback);
				// The lobby dialog goes on the OverFront2D layer at z -200, above the popup.
				WidgetUtil.Set.Layer(obj.transform,"OverFront2D");
				obj.transform.localPosition = new Vector3(0, 0, -200);

				if(sender.name.Equals("StartButtonChallengeRoomMake"))
				{
					// Only EX room creation shows the host warning.
					obj.m_ex_host_warning.gameObject.SetActive(true);
				}

				obj.SetRoomMake( delegate( int ret_pass )
			   {
					// フレンド機能停止、起動できないため、ロビー作成フローの特別対策
					if(sender.name.Equals("StartButtonRoomMake") && !FieldComm.IsBattleStamina(m_quest_info, false) )
					{
						// For normal room creation, stamina is checked again once the dialog
						// returns a password, and the recovery dialog's End result creates the
						// room.
						m_select_deck.m_is_mask = true;

						WidgetUtil.Set.Layer(m_popup_root.transform,"Front2D");

						StaminaRecoveryDialog.Create(m_popup_root,
						delegate (eStaminaRecoveryStatus result) 
						{
							switch (result)
							{
								case eStaminaRecoveryStatus.BuyCrystal:
									PurchaseDialog.Create(m_popup_root, false, DialogEndCallback);
									break;
								case eStaminaRecoveryStatus.Cancel:
									m_select_deck.m_is_mask = false;
									break;
								case eStaminaRecoveryStatus.End:
		
									// スタミナ回復できました
						
									Menu.ReqSetEnableMask(true, null);
									m_select_deck.m_is_mask = true;

									// Keeps the masks on through room creation, the same as the
									// direct path below.
									m_is_room_make_process = true;
									FieldComm.StartMakeRoom(m_quest_info.quest_mst_id, m_quest_info.schedule_no, DataManager.user.last_deck_data_id, ret_pass, m_world_info, StartMultiCallback, m_popup_root);
									break;
							}
						});

					} 
					else {

						// Enough stamina, or an EX room: create the room at once with the dialog's
						// password.
						m_is_room_make_process = true;
						FieldComm.StartMakeRoom(m_quest_info.quest_mst_id, m_quest_info.schedule_no, DataManager.user.last_deck_data_id, ret_pass, m_world_info, StartMultiCallback, m_popup_root);
					}
			   });
				break;
		}
#endregion
	}

	// ランダムマッチ開始
	private void StartRandomMatch( GameObject sender, DeckDataInfo deck_info )
	{
		// エクストラ？
		if(sender.name.Equals("StartButtonChallengeRandom"))
		{
			// EX random asks for ticket confirmation before entering; normal random enters at
			// once. Both end in StartMultiCallback.
			MessageHandle.Handle(eMessageCode.BattleLobbyExTicketConfirm, delegate(bool callback)
			{
				FieldComm.StartEnter(m_quest_info.quest_mst_id, m_quest_info.schedule_no, deck_info.deck_data_id, m_world_info, StartMultiCallback, m_popup_root);
			});
		}
		else
		{
			FieldComm.StartEnter(m_quest_info.quest_mst_id, m_quest_info.schedule_no, deck_info.deck_data_id, m_world_info, StartMultiCallback, m_popup_root);
		}
	}

	// ソロ開始処理
	private IEnumerator StartSingleProcess()
	{
		// b_wait is cleared only on a successful response; on failure the callback stops every
		// coroutine on this component, including this one.
		bool b_wait = true;
		bool b_mission_wait = true;

		daBattleInfo  battle_info = null;

		DeckDataInfo deck_info = DataManager.user.GetDeckDataByDeckNo( m_select_deck.GetDeckNo() );

		Menu.ReqSetEnableMask(true, base.gameObject);

		HeaderController header = HeaderController.GetInstance();
		header.FadeIn();

		// シェアヒーローのユニットを参照
		int uid = 0;
		// When a friend's share hero is chosen, its unit id, the friend's uid and the changed deck
		// slot's data id are sent; otherwise all three stay 0.
		int deck_data_id = 0;
		long unit_player_data_id = 0;
		var friend_info = m_select_deck.GetFriendInfo();
		if( friend_info != null )
		{
			unit_player_data_id = friend_info.share_unit.unit_player_data_id;
			uid = friend_info.uid;
			deck_data_id = m_select_deck.GetChangeDeckUnitDataId();
		}

		// バックボタン一時停止
		System.Action back_btn_callback = ApePlugin.ButtonInterface.GetBackBtnCallback();
		// Back presses are switched off while the start request and the waits below run.
		ApePlugin.ButtonInterface.SetBackBtnCallback(null);

		// 一人プレイ開始
		FieldComm.StartSingle(m_quest_info.quest_mst_id, m_quest_info.schedule_no, deck_info.deck_data_id, deck_data_id, uid, unit_player_data_id, m_world_info, m_popup_root, 
		delegate(daBattleInfo result, bool button_flag)
		{
			battle_info = result;
			header.StopStaminaUpdate();	// update停止

			if(result != null && result.IsOk())
			{
				b_wait = false;
			}
			else
			{
				// Because b_wait stays true, only StopAllCoroutines ends this coroutine; the back
				// button, the Single button and the masks are then restored.
				StopAllCoroutines();
				ApePlugin.ButtonInterface.SetBackBtnCallback(back_btn_callback);

				SetSingleButtonFlag(true);
				Menu.ReqSetEnableMask(false, null);
				m_select_deck.m_is_mask = false;
			}
		});

		// 一人プレイ開始リクエスト終了待ち
		while( b_wait )
		{
			yield return 0;
		}

		// ********************
		// Mission Receive request
		MissionDataManager mission_mgr = Singleton<MissionDataManager>.GetInstance();
		// The mission list is refreshed from the server before battle; the loop yields at least
		// one frame even when the data is already ready.
		mission_mgr.RequestListFromServer(false);
		while(b_mission_wait)
		{
			if(mission_mgr.IsDataReady())
			{
				b_mission_wait = false;
			}
			yield return 0;
		}

		// ** Status **
		SendStatus(eStatus.SingleStart);

		// The stamina and its timestamp from the battle response are copied to the user before the
		// header redraws them.
		DataManager.user.stamina			= battle_info.stamina;
		DataManager.user.stamina_updated	= battle_info.stamina_updated;

		header.ReqUpdateProcess();
		while(header.IsUpdate() == true)
		{
			yield return 0;
		}

		// Waits 0.8 s after the header update before the back button comes back and the scene
		// changes.
		yield return new WaitForSeconds(0.8f);

		// バックボタン復活
		ApePlugin.ButtonInterface.SetBackBtnCallback(back_btn_callback);

		// バトル前処理（バトル開始前シーンをここでキャンセル出来れば良い）
		Singleton<NetworkManager>.GetInstance().SocketConnection = false;
		// Solo play turns the socket connection off before Battle, while MultiReadyProcess turns
		// it on.
		Singleton<SceneManager>.GetInstance().ChangeScene("Battle");
	}

	// マルチ開始のコールバック
	private void StartMultiCallback(daRoomInfo room_info, bool button_flag, eUserPlayType multi_type)
	{
		// 通信に成功しているなら開始する
		if(room_info != null && room_info.IsOk())
		{
			// On success, resources are loaded and the lobby scene opens.
			StartCoroutine( MultiReadyProcess() );
		}

		// マルチロビー入室完了したかどうか
		else
		{
			// On failure the popup closes, the masks clear and buttons are disabled, so no further
			// start can happen before it is destroyed.
			OnClickClose();

			Menu.ReqSetEnableMask(false, null);
			m_select_deck.m_is_mask = false;

			m_is_button_enable = false;
		}
	}

	// マルチ開始前処理
	private IEnumerator MultiReadyProcess()
	{
		// Requests the party resources, then waits until the resource manager has no requests left
		// before changing scene.
		ResourceManager resource_mgr = Singleton<ResourceManager>.GetInstance();

		// バトル中使う・触るリソースを獲得します
		UnitFactory.RequestParty();

		while(resource_mgr.IsDataRequest())
		{
			yield return 0;
		}

		// 完了したので次のシーンへ進む
		SceneManager mgr = Singleton<SceneManager>.GetInstance();
		Singleton<NetworkManager>.GetInstance().SocketConnection = true;
		// The flag set by ReadyForBattleStart or OnClickStart picks the random or the normal lobby
		// scene.
		if(m_is_random_lobby_req)
		{
			mgr.ChangeScene("BattleRandomLobby");
		}
		else
		{
			mgr.ChangeScene("BattleLobby");
		}
	}

	// ヘルプWEB開く
	private void OnClickHelp( GameObject sender )
	{
		// The share help masks the deck until the web view closes, and only outside share mode;
		// the challenge help leaves the mask as it is.
		switch (sender.name)
		{
			case "BtnShareHeroHelp":
				if (false == m_is_open_share)
				{
					m_select_deck.m_is_mask = true;
					CreateWebView("help/about_share");
				}
				break;
			case "BtnChallengeHelp":
				CreateWebView("help/about_ex_lobby");
				break;
		}
	}

	// シングルボタンの強制on/off
	private void SetSingleButtonFlag( bool enable )
	{
		m_buttons[(int)eButtonType.Single].SetActive( enable );
	}

	// マルチボタンの強制On/OFF
	private void MultiButtonFlag( bool enable )
	{
		// Shows or hides both the random and the room make buttons together.
		m_buttons[(int)eButtonType.Multi].SetActive( enable );
		m_buttons[(int)eButtonType.RoomMake].SetActive( enable );

	}

	// 閉じる
	private void OnClickClose()
	{
		// 結構キャンセル起こしてるぽいのでバリデーション入れさせてもらいました
		if(isCloseProcess)
		{
			// Once closing has begun, further close requests are ignored.
			return;
		}

		SoundManager sndmgr = Singleton<SoundManager>.GetInstance();
		sndmgr.PlaySE(eSound.WINDOW_CLOSE);

		// Restores the handler saved in Create before the close animation starts.
		ApePlugin.ButtonInterface.SetBackBtnCallback(m_android_back_callback);

		StartCoroutine(CloseProcess());
	}

	public void StartSelectUnitMode()
	{
		// Starts the share hero selection; EndSelectUnitMode reverses it.
		StartCoroutine( OpenShareHeroWindow() );
	}

	public void EndSelectUnitMode( FriendInfo friend_info, bool isOnlyClose = false )
	{
		// The chosen friend is passed to the deck even when the window was never opened.
		m_select_deck.SetFriendShareHero(friend_info, isOnlyClose);

		if(m_share_hero_info != null)
		{
			StartCoroutine(CloseShareHeroWindow());
		}
	}

	/// <summary>
	/// ユニット選択モード
	/// </summary>
	private IEnumerator OpenShareHeroWindow()
	{
		// Masks everything except this popup, and turns off the Single button's collider until
		// CloseShareHeroWindow turns it back on.
		Menu.ReqSetEnableMask(true, base.gameObject);

		// 出撃ボタンもう一度押さないようにする
		m_buttons[(int)eButtonType.Single].GetComponent<BoxCollider>().enabled = false;

		// The header and the close panel are hidden while the share list is open.
		HeaderController.GetInstance().SetActiveHeader(false);

		m_return_panel.SetActive(false);


		// --------------
		// UI演出
		// 縄の位置
		TweenPosition.Begin(m_stage_panel.gameObject, 0.2f, new Vector3( m_stage_start_pos.x,m_stage_start_pos.y + 390 ,m_stage_start_pos.z ) );

		//縄UI
		m_select_deck.m_right_rope.SetActive(false);
		// The ropes are hidden while the stage panel moves 390 above its start; for example, a
		// start y of 320 becomes 710.
		m_select_deck.m_left_rope.SetActive(false);

		//herobox
		TweenPosition tw = TweenPosition.Begin(m_select_deck.gameObject, 0.2f, new Vector3(0.0f,370.0f,0.0f));
		// The deck area moves to y 370, and only this tween is waited on.
		while( tw.enabled == true)
		{
			yield return 0;
		}

		// The window is created under m_share_hero_root and placed at (0,-180,-100); the mask
		// stays until it reports b_create.
		m_share_hero_info = ShareHeroInfo.Create( this, m_share_hero_root );
		m_share_hero_info.transform.localPosition = new Vector3(0,-180,-100);

		while( !m_share_hero_info.b_create )
		{
			yield return 0;
		}

		// メッセージ処理
		FooterController.GetInstance().SetTextToMaquee(SceneDefine.GetSceneDesc("FieldStage", 3));

		// Input returns once the share list is ready.
		Menu.ReqSetEnableMask(false, null);
		yield return 0;

	}

	/// <summary>
	/// ユニット選択モードを終了する
	/// </summary>
	public IEnumerator CloseShareHeroWindow()
	{
		//　ヘッダー
		HeaderController.GetInstance().SetActiveHeader(true);	//表示

		//シェアヒーロー
		StartCoroutine( m_share_hero_info.Close() );

		//キャンセルで戻る場合はフラグ処理をオフにする
		m_select_deck.m_select_arrow.SetActive(false);
		// Clears the deck's share selection state and icon colours before the tweens run.
		m_select_deck.m_is_share_select = false;
		m_select_deck.IconColorReset();

		//ステージ表示
		TweenPosition.Begin(m_stage_panel.gameObject, 0.2f, m_stage_start_pos);

		//herobox閉じる
		TweenPosition tw = TweenPosition.Begin(m_select_deck.gameObject, 0.2f, new Vector3(0f, 220.0f + 0.0f,0f));
		// The deck area moves back to y 220 while the stage panel returns to m_stage_start_pos;
		// only the deck tween is waited on.
		while(tw.enabled == true )
		{
			yield return 0;
		}

		//縄表示
		m_select_deck.m_right_rope.SetActive(true);
		// The ropes, share button, help icon and close panel come back only after the move.
		m_select_deck.m_left_rope.SetActive(true);

		//シェアヒーロー選択ボタン
		m_select_deck.m_share_hero_btn.SetActive( true );

		// The help icon is turned on whether or not OpenProcess had shown it.
		m_help_icon.SetActive( true );

		// 閉じるボタン
		m_return_panel.SetActive(true);

		m_select_deck.m_is_mask = false;

		yield return 0;

		// The share mode flag clears one frame after the UI is restored.
		m_is_open_share = false;

		if( m_select_deck.m_lobi_btn != null )
		{
			// Allows the deck's Lobi record toggle again when that button exists.
			m_select_deck.m_lobi_btn._EnableRecordTogggle = true;
		}

		// メッセージ処理
		int maquee_id = 4;	// マルチ情報
		if(!m_quest_info.is_multi)
		{
			maquee_id = 2;	// ソロ
		}
		FooterController.GetInstance().SetTextToMaquee( SceneDefine.GetSceneDesc("FieldStage", maquee_id) );

		// 出撃ボタン復活
		m_buttons[(int)eButtonType.Single].GetComponent<BoxCollider>().enabled = true;
	}

    /// <summary>
    /// WebViewを生成
    /// </summary>
    private void CreateWebView( string url )
    {
        // Only the "close" message from the web view unmasks the deck.
        WebviewDialog.CreateWebviewWindow( url, delegate ( string sender )
        {
            if ( true == sender.Equals( "close" ) )
            {
                m_select_deck.m_is_mask = false;
            }
        }, m_field_stage.m_panel_dialog );
    }

	/// <summary>
	/// Shared end callback for the purchase and lobby dialogs. While a room is being created the
	/// masks stay on, because the start callback handles them.
	/// </summary>
	private void DialogEndCallback()
	{
		// ボタン処理もどっせ
		if(!m_is_room_make_process)
		{
			m_select_deck.m_is_mask = false;
			Menu.ReqSetEnableMask(false, null);
		}
	}

	// フレンドリストの内容リセット
	public void ResetFriendList()
	{
		// Called before the list is refilled through SetFriendList.
		m_friend_list.Clear();
	}

	// フレンド追加
	public void SetFriendList(FriendListInfo friendList)
	{
		// Entries are kept in the order they are added, with duplicates allowed.
		m_friend_list.Add(friendList);
	}

	// フレンドのシェアボタンの表示切替
	public void SetFriendShareBtn(bool b_active)
	{
		// Node 3 of each friend entry is its share button; showing it also plays its scale tween
		// forward.
		if(m_friend_list.Count>0)
		{
			foreach(FriendListInfo i in m_friend_list)
			{		
				i.m_node_list[3].SetActive(b_active);

				if(b_active)
				{
					// TweenをPlayすると初期化できないため、しかたなくコンポーネントを直接取得する
					i.m_node_list[3].GetComponentInChildren<TweenScale>().Play(true);	
				}
			}
		}
	}

	/// <summary>
	/// 探索・クローズならば同じ処理がもう一回乗っかるためこちらで対応します
	/// </summary>
	private	void RandomMatchingCloseSetting()
	{
		// Called at setup, after the difficulty dialog and when random matching turns out closed.
		// The description object is created once and reused; Close and FullClose also grey the
		// button and turn off its collider.
		MatchingStop stop = DataManager.field.GetMathingStop();

		// 探索チャレンジとエクストラ探索
		if(FieldDefine.ShamBattleAreaMstId == m_area_info.area_mst_id)
		{
			stop.state = MatchingStopState.FullOpen;
		}

		// ランダムマッチング状態チェック
		if(stop.state!=MatchingStopState.FullOpen)
		{
			// ランダムマッチング停止確認
			if(m_mcg_desc_info == null)
			{
				if(m_ex_info != null)
				{
					ChallengeDescription.SetActive(false);
					m_mcg_desc_info = MatchingStopDescriptionInfo.Create(m_buttons[(int)eButtonType.ChallengeRandom]);
				}
				else
				{
					Description.SetActive(false);
					m_mcg_desc_info = MatchingStopDescriptionInfo.Create(m_buttons[(int)eButtonType.Multi]);
				}

				// The description sits 140 below the button it belongs to.
				m_mcg_desc_info.transform.localPosition = new Vector3(0, -140, -1);
			}

			if (stop.state == MatchingStopState.Close || stop.state == MatchingStopState.FullClose)
			{
				// EXの場合、EX探索用のボタンを変更
				if (m_ex_info != null)
				{
					m_buttons[(int)eButtonType.ChallengeRandom].GetComponent<BoxCollider>().enabled = false;

					// Shows the close icon and dims the button art to 0.39 grey, the same values
					// used for the normal multi button.
					ChallengeRandomCloseIcon.SetActive(true);
					// 色変え、ボタン
					ChallengeRandomButtonBg.color = new Color(0.39f, 0.39f, 0.39f, 1);
					ChallengeRandomMonsterIcon.color = new Color(0.39f, 0.39f, 0.39f, 1);
					ChallengeRandomIcon.color = new Color(0.39f, 0.39f, 0.39f, 1);
				}
				else
				{
					m_buttons[(int)eButtonType.Multi].GetComponent<BoxCollider>().enabled = false;

					RandomCloseIcon.SetActive(true);
					// 色変え、ボタン
					RandomButtonBg.color = new Color(0.39f, 0.39f, 0.39f, 1);
					RandomMonsterIcon.color = new Color(0.39f, 0.39f, 0.39f, 1);
					RandomIcon.color = new Color(0.39f, 0.39f, 0.39f, 1);
				}
			}
			// The description is refreshed with the current stop state every time this runs.
			m_mcg_desc_info.StageDetailSetting(stop);
		}
	}

    /// <summary>
    /// 探索・ランダムボタンタッチ制御
    /// </summary>
    public void SetRandomButtonTouchEnable(bool enable)
    {
        // Turns touch on or off for the random multi button's collider only, without any colour
        // change.
        if (false == enable)
        {
            m_buttons[(int)eButtonType.Multi].GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            m_buttons[(int)eButtonType.Multi].GetComponent<BoxCollider>().enabled = true;
        }
    }

    /// <summary>
    /// 探索・ロビー作成ボタンタッチ制御
    /// </summary>
    public void SetRoomMakeButtonTouchEnable(bool enable)
    {
        if (false == enable)
        {
            // Changes touch only; SetRoomMakeButtonEnable also changes the colours.
            m_buttons[(int)eButtonType.RoomMake].GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            m_buttons[(int)eButtonType.RoomMake].GetComponent<BoxCollider>().enabled = true;
        }
    }

    /// <summary>
    /// 探索・ロビー作成ボタン有効制御
    /// </summary>
    public void SetRoomMakeButtonEnable(bool enable)
    {
        // Disabled uses 0.39 grey, enabled uses white, on all five room make widgets.
        SetRoomMakeButtonTouchEnable(enable);

        Color setColor;

        if (false == enable)
        {
            setColor = new Color(0.39f, 0.39f, 0.39f, 1);
        }
        else
        {
            setColor = new Color(1, 1, 1, 1);
        }
        
        RoomMakeButtonBg.color = setColor;
        RoomMakeIcon.color = setColor;
        RoomMakeMonsterIcon.color = setColor;
        RoomMakeExplanationBg.color = setColor;
        RoomMakeExplanationLabel.color = setColor;
    }

	/// <summary>
	/// ジョブ制限がかかるステージか表示・挑戦可能かを返す
	/// </summary>
	public bool SettingJobLimit()
	{
		// With no job limit nothing changes and false is returned. Otherwise the block button and
		// the visible start buttons are tweened out or in according to the deck check.
		bool use = false;

		if(m_job_limit_list.Count>0)
		{
			if(CheckJobLimitDeck())
			{
				// 挑戦可能
				JobLimitBlockBtn.GetComponent<TweenScale>().Play(false);
				// A passing deck scales the block button away and the start buttons back in.
				use = true;
			}
			else
			{
				// 不可
				JobLimitBlockBtn.GetComponent<TweenScale>().Play(true);
				JobLimitBlockBtn.SetActive(true);
				use = false;
			}

			// マルチ部分

			if(m_quest_info.is_multi)
			{
				// The button set follows EX, then ID lobby, then normal multi, which is a
				// different order from OpenProcess.
				if(m_ex_info != null)
				{
					m_buttons[(int)eButtonType.ChallengeRandom].GetComponent<TweenScale>().Play(use);
					m_buttons[(int)eButtonType.ChallengeRoomMake].GetComponent<TweenScale>().Play(use);
				}
				else if(m_is_join_lobby)
				{
					m_buttons[(int)eButtonType.IdLobby].GetComponent<TweenScale>().Play(use);
				}
				else
				{
					m_buttons[(int)eButtonType.Multi].GetComponent<TweenScale>().Play(use);
					m_buttons[(int)eButtonType.RoomMake].GetComponent<TweenScale>().Play(use);
				}
			}
			else
			{
				m_buttons[(int)eButtonType.Single].GetComponent<TweenScale>().Play(use);
			}
		}

		return use;
	}
 
	/// <summary>
	/// シェア込みのデッキがジョブ制限条件を満たしているか
	/// </summary>
	public bool CheckJobLimitDeck()
	{
		// An empty limit list always passes.
		if(m_job_limit_list.Count<=0)
		{
			return true;
		}

		bool checker = false;

		// Counters for how many limited jobs matched at least once, how many deck slots are in use
		// and how many slots have an allowed job.
		int check_count = 0;	// m_job_limit_listに含まれるジョブ履歴
		int deck_count = 0;		// 有効なデッキ数
		int chara_count = 0;	// ジョブ所持数
		string limit_moji = string.Empty;

		// シェアヒーローの情報
		long	share_unit_id		= -1;

		// 現在デッキ情報の取得
		DeckDataInfo my_deck		= DataManager.user.GetDeckData(DataManager.user.last_deck_data_id);

		// A share select id of 0 or more marks the deck slot that the friend's share hero
		// replaces.
		if(m_select_deck.m_share_select_id >= 0)
		{
			var share_info = m_select_deck.GetFriendInfo();

			PlayerMstUnit share_player_unit = DataManager.unit.GetPlayerUnit( share_info.share_unit.unit_player_mst_id );
			share_unit_id	= my_deck.deck_unit_list[ m_select_deck.m_share_select_id ].unit_player_data_id;
		}

		// 有効なデッキ数をカウント
		for(int i=0;i<my_deck.deck_unit_list.Length;++i)
		{
			// シェアヒーロー
			if(i == m_select_deck.m_share_select_id)
			{
				// The share hero slot always counts as filled.
				deck_count += 1;
			}
			else
			{
				// 通常キャラ
				UnitDataInfo data = DataManager.user.GetUnitDataByDataId( my_deck.deck_unit_list[ i ].unit_player_data_id );
				// Other slots count only when their unit data exists.
				if(data != null)
				{
					deck_count += 1;
				}
			}
		}

		// ジョブ履歴情報ループ
		for(int i=0;i<m_job_limit_list.Count;++i)
		{
			// Builds the alert's job text, for example "[A][B]" for two limited jobs.
			limit_moji += "["+FieldComm.GetJobTypeName(m_job_limit_list[i])+"]";
			// Reset for each limited job, so that job adds to check_count only on its first match.
			checker = true;

			// デッキ持ってるジョブを確認
			for(int deck_index = 0;deck_index<my_deck.deck_unit_list.Length;++deck_index)
			{
				// チェック対象ユニットの情報取得
				UnitDataInfo data = DataManager.user.GetUnitDataByDataId( my_deck.deck_unit_list[ deck_index ].unit_player_data_id );
				if(data!=null || deck_index == m_select_deck.m_share_select_id)
				{
					PlayerMstUnit unit_mst = null;
					if(deck_index == m_select_deck.m_share_select_id)
					{
						var friend_info = m_select_deck.GetFriendInfo();
						unit_mst = DataManager.unit.GetPlayerUnit( friend_info.share_unit.unit_player_mst_id );
					}
					else
					{
						unit_mst = DataManager.unit.GetPlayerUnit(data.unit_player_mst_id);
					}
					

					// ジョブ制限チェック
					if(unit_mst.unit_info.job == (int)m_job_limit_list[i])
					{
						// ジョブ一致
						chara_count += 1;

						// A unit matching several entries is counted once per entry. For example,
						// limits [A,B] and four slots A,A,B,B give chara_count 4, check_count 2
						// and deck_count 4, so the deck passes; replacing one B with C gives
						// chara_count 3, so it fails.
						if(checker)
						{
							check_count+= 1;
							checker = false;
						}
					}
				}
			}
		}

		// 有効なデッキと一致したジョブ数が一緒なら4つがジョブ充足している
		if(deck_count <= chara_count && check_count == m_job_limit_list.Count)
		{
			// 挑戦可能
			return true;
		}
		else
		{
			// ジョブ不足です
			if(m_job_limit_list.Count>=5)
			{
				// Five or more limited jobs use the one-of-each message; otherwise the message
				// lists the collected job names.
				JobLimitAlert.text = "このステージは全職業1体ずつ\n入れた構成でのみ出撃できます";
			}
			else
			{
				JobLimitAlert.text = "このステージは" + limit_moji  + "\nのみの構成でプレイできます";
			}
			return false;
		}	
	}

	private void SetCloseCallback(System.Action callback)
	{
		// Called from Create; CloseProcess invokes the callback just before destroying the popup.
		m_close_callback = callback;
	}

	/// <summary>
	/// Receives status events from SendStatus; OnDestroy clears it.
	/// </summary>
	public delegate void Observer(eStatus status);
	private Observer m_observer;

	/// <summary>
	/// SingleStart is sent after the mission data is ready, and OnClickStartMulitButton before any
	/// multi checks.
	/// </summary>
	public enum eStatus
	{
		None = 0,
		SingleStart,
		OnClickStartMulitButton,
		MulitStart,
	}

	/// <summary>
	/// Only one observer is kept; a later call replaces it.
	/// </summary>
	public void SetStatusObserver(Observer observer)
	{
		m_observer = observer;
	}

	private void SendStatus(eStatus status)
	{
		// Does nothing when no observer is set.
		if(m_observer!=null)
		{
			m_observer(status);
		}
	}

	/// <summary>
	/// Set by SetCloseCallback; it may be null.
	/// </summary>
	private System.Action m_close_callback;

	public void SettingCloseCallback()
	{
		// Points the back button at OnClickClose again, for callers that replaced the handler
		// while the popup was open.
		ApePlugin.ButtonInterface.SetBackBtnCallback(OnClickClose);
	}

	/// <summary>
	/// Reads and writes the same gate that OnClickStart checks.
	/// </summary>
	public bool ButtonEnable
	{
		get
		{
			return m_is_button_enable;
		}
		set
		{
			m_is_button_enable = value;
		}
	}
}
