/*
 * Runs the screen where the player picks a battle stage inside one area. Awake and the Start
 * coroutine resolve the world, area and any EX campaign from DataManager, then decide whether any
 * quest can be shown. If one can, Start loads the background, waits for resource requests and the
 * scene change, and calls SetupStageList, which picks the difficulty and fills its grid. The three
 * difficulty grids (Normal, Hard, Hell) sit side by side 670 units apart, and the grid for a mode
 * is filled the first time that mode is shown. After m_init is set, Update steps the post-clear
 * sequence in UpdateStageAnim and refills EX tickets at the daily reset. The lead drama players
 * are moved forward by callbacks from the stage detail card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using ApePlugin;

/// <summary>
/// バトル詳細選択画面。
/// </summary>
public class FieldStage : MonoBehaviour
{
	// 初期化完了してたらTrue.
	private bool m_init = false;
	/// <summary>
	/// While true, each quest entry's tap handler returns at once and no detail card opens; Start
	/// sets it before the automatic open and clears it only when no automatic open happens.
	/// </summary>
	public	bool m_is_block_sdi;
	/// <summary>
	/// Area shown on this screen; null when the world lookup fails or the area is missing, which
	/// makes m_is_no_quest true.
	/// </summary>
	private BattleAreaInfo m_area_info;

	/// <summary>
	/// Local position of m_scroll_panel_trans when SettingQuestBattle last ran; the tap handler
	/// subtracts it from the current position to get the scroll offset.
	/// </summary>
	private Vector3 m_init_panel_pos;
	/// <summary>
	/// Parent of the grid last passed to SettingQuestBattle, so it follows the most recently filled
	/// difficulty.
	/// </summary>
	private Transform m_scroll_panel_trans;
	/// <summary>
	/// Created in Start only when the world is found; used for the area name and the difficulty
	/// icon.
	/// </summary>
	private FieldStageDispInfo m_stage_disp_info;
	/// <summary>
	/// Entry for the quest just cleared (matched against DataManager.preQuestClearInfo); step 1 of
	/// UpdateStageAnim waits for its animations.
	/// </summary>
	private QuestBattleInfo m_clear_questbattle;

	public GameObject m_panel_main;
	public	GameObject	m_panel_stage_detail;
	public	GameObject	m_quest_panel;
	public	GameObject	m_panel_dialog;

	/// <summary>
	/// Filled in Start from FieldComm.UpdateRewardGetAnim; m_is_get_reward keeps the tap mask on
	/// after Start and makes UpdateStageAnim hide the header and wait for animations.
	/// </summary>
	private StageAnim m_animation_info;
	public UITexture TextureTop;
	public Material m_mat_blur;

	// スクロールバー
	public GameObject m_scroll_bar;

	/// <summary>
	/// Grid for Normal and for event areas (mode None); the other two grids hold Hard and Hell
	/// entries.
	/// </summary>
	public UIGrid m_scroll_grid;
	public UIGrid m_hard_scroll_grid;
	public UIGrid m_hell_scroll_grid;

	/// <summary>
	/// Difficulty unlock flags set by SetClearMode and read by CheckModeOpen; they stay false for
	/// areas whose open type is not 1.
	/// </summary>
	private bool m_is_clear_normal;
	private bool m_is_clear_hard;
	private bool m_is_clear_hell;
	/// <summary>
	/// True when there is no world, no area, or a closed EX challenge; Start then shows a message
	/// whose callback returns to FieldTop.
	/// </summary>
	private bool m_is_no_quest;

	/// <summary>
	/// Step index for UpdateStageAnim; it goes 0 to 5, and at 5 the switch does nothing.
	/// </summary>
	private int m_seq_no;

	/// <summary>
	/// Number of entries created per difficulty, written by CreateQuestBattleInfo;
	/// ScrollPanelUpdate locks dragging when a count is below 5.
	/// </summary>
	private int m_n_quest_cnt;
	private int m_h_quest_cnt;
	private int m_vh_quest_cnt;

	/// <summary>
	/// Quest ids that may be shown for the difficulty being built; SetupOpenQuestList rebuilds it
	/// before each grid is filled.
	/// </summary>
	public List<int> m_open_quest_list = new List<int>();

	private int m_world_id = FieldDefine.FirstWorldId;
	private eQuestDifficultMode m_cur_mode = eQuestDifficultMode.Normal;
	private BattleWorldInfo m_world_info = new BattleWorldInfo();
	// 選択バトル情報リスト.
	private List<QuestBattleInfo> m_quest_battle_list = new List<QuestBattleInfo>();
	/// <summary>
	/// Difficulties unlocked by SetClearMode, in the order they were found.
	/// </summary>
	private List<eQuestDifficultMode> m_diff_list = new List<eQuestDifficultMode>();

	/// <summary>
	/// Area of the quest cleared before entering this screen; -1 when there was none, so
	/// UpdateStageAnim runs only after a clear in this same area.
	/// </summary>
	private int m_pre_area_mst_id = -1;

	/// <summary>
	/// Non-null for an EX campaign; then the quests come from m_ex_info.quests, the title from the
	/// campaign name, and the ticket display and reset are enabled.
	/// </summary>
	private QuestExCampaignInfo m_ex_info;

	private FieldStageLeadFirstStageDramaPlayer   m_lead_first_stage_drama_player;
	private FieldStageLeadShamBattleDramaPlayer   m_lead_sham_battle_drama_player;
	/// <summary>
	/// Set in Awake when the forced sham battle dialog must appear after Start finishes its setup.
	/// </summary>
	private bool m_show_sham_battle_dialog = false;
	/// <summary>
	/// Set in Start for the sham battle area; UpdateStageAnim step 4 shows the dialog.
	/// </summary>
	private bool m_show_multi_play_dialog  = false;

	/// <summary>
	/// Current Unix time, refreshed each frame by Update.
	/// </summary>
	private long m_ts_now = long.MinValue;
	/// <summary>
	/// Unix time of the next 17:00 ticket reset, computed once in Start.
	/// </summary>
	private long m_reset_time = long.MinValue;
	/// <summary>
	/// Cleared after the first refill, so the tickets are refilled at most once per visit to this
	/// screen.
	/// </summary>
	private bool m_check_ticket_update = false;
	/// <summary>
	/// Created by TicketTween 0.4 seconds after setup; Update does not refill until this is set.
	/// </summary>
	private TreasureQuestTicketInfo m_treasure_ticket_info = null;

	/// <summary>
	/// Seconds left after a mode change; while it is positive, checkGridEnable repositions all
	/// three grids.
	/// </summary>
	private float m_changeEnableTimer;

	/// <summary>
	/// Runs before Start: it holds the fade-in and masks taps until setup is done.
	/// </summary>
	private void Awake()
	{
		Singleton<SceneManager>.GetInstance().EnableFadeIn(false);
		// 初期化まではタップイベントをおさせない
		Menu.ReqSetEnableMask(true, this.gameObject);

		if( Singleton<TutorialManager>.GetInstance().IsTutorial() ) {
			// Tutorial play always uses the fixed tutorial world and area, whatever was selected
			// before.
			DataManager.worldId = FieldDefine.TutorialWorldID;
			DataManager.areaMstId = FieldDefine.TutorialAreaMstID;
		} else {
			// チュートリアル中じゃなくて、ソロでもなく、魔王討伐戦「初級」でもなく、初回でもない。かつラスボス討伐一回もやってない。
			if( DataManager.battleMode != eSpecialBattleMode.Solo
				&& FieldDefine.ShamBattleAreaMstId != DataManager.areaMstId
				&& FieldDefine.FirstAreaMstId      != DataManager.areaMstId
				&& FieldComm.IsLeadShamBattle()
			) {
				// Start shows the forced sham battle dialog at its end when this is set.
				m_show_sham_battle_dialog = true;
			}
		}
	}

	private void OnDestroy()
	{
		// Removes the background texture that SettingBg loaded into the blur material, so the
		// material no longer refers to it after this screen is gone.
		if( m_mat_blur != null)
		{
			m_mat_blur.mainTexture = null;
		}
	}

	/// <summary>
	/// Coroutine that builds the screen. It has three outcomes: hand control to the tutorial, build
	/// the stage list, or show the no-quest message.
	/// </summary>
	private IEnumerator Start()
	{
		// ロビー起動前に情報を設定した場合、ロビーでダイアログが出るのを避けるためにここで情報を送る
		LobiManager man_lobi = Singleton<LobiManager>.GetInstance();
		man_lobi.LobiBattleRecExec();

		// This lookup may return null; everything after it is guarded by m_is_no_quest.
		m_world_info = DataManager.field.GetWorldByAreaMstId(DataManager.areaMstId);

		if( m_world_info != null ) {
			m_area_info = m_world_info.GetAreaInfo( DataManager.areaMstId );

			// 固定情報セッティング
			m_stage_disp_info = FieldStageDispInfo.Create( this.m_panel_main );
			
			m_stage_disp_info.m_field_stage = this;

			// EXクエストだったら。
			m_ex_info = DataManager.field.GetExQuest( DataManager.questExCampaignMstId );
		}

			// An EX campaign counts as empty when its challenge is not open; a normal area counts
			// as empty when its world or area is missing.
			if( m_ex_info != null ) {
				m_is_no_quest = ! FieldComm.IsOpenChallengeQuest( m_ex_info, m_world_info );
			} else {
				m_is_no_quest = ( m_world_info == null || m_area_info == null );
			}

		if (!m_is_no_quest)
		{
			// The reset is today at 17:00 by TimeUtil.Now. If the last ticket update is at or
			// after it, the reset moves to tomorrow. Example: updated at 17:30 today gives
			// tomorrow 17:00; updated yesterday gives today 17:00, so Update refills on the first
			// frame if it is already past 17:00.
			DateTime next_reset = new DateTime(TimeUtil.Now.Year, TimeUtil.Now.Month, TimeUtil.Now.Day, 17, 0, 0);
			if (DataManager.user.ex_ticket_updated >= TimeUtil.GetUnixtime(next_reset))
			{
				next_reset = next_reset.AddDays(1);
			}
			m_reset_time = TimeUtil.GetUnixtime(next_reset);
			m_check_ticket_update = true;
			// SettingBg reads m_world_id and m_area_info, so both must be set before the call.
			m_world_id = m_world_info.world_id;
			SettingBg();
			// データ取得リクエストが終わるまで待つ
			while( Singleton<ResourceManager>.GetInstance().IsDataRequest() ) {
				yield return 0;
			}
		}

		// チュートリアルを再生。
		TutorialFieldStagePlayer tutorial_player = Singleton<TutorialManager>.GetInstance().PlayTutorial() as TutorialFieldStagePlayer;
		// The tutorial gets the screen's objects and runs it itself; no stage list is built on
		// this path.
		if(tutorial_player != null) {
			Menu.ReqSetEnableMask(false);
			Singleton<SceneManager>.GetInstance().EnableFadeIn(true);
			tutorial_player.Set(this, this.m_stage_disp_info, this.m_scroll_grid.gameObject, this.m_panel_stage_detail, this.m_quest_panel, this.TextureTop, this.m_mat_blur);
		}
		else if( !m_is_no_quest && FieldComm.IsOpenArea( m_area_info ) ){
			// Reached only when there is a quest and FieldComm.IsOpenArea accepts the area.
			ButtonInterface.SetBackBtnCallback(OnClickBack);
			m_is_block_sdi = true;
			m_world_id = m_world_info.world_id;

			m_animation_info = FieldComm.UpdateRewardGetAnim( m_area_info );
			if( DataManager.preQuestClearInfo != null ) {
				// m_pre_area_mst_id stays -1 when there was no previous clear, which turns off
				// UpdateStageAnim.
				m_pre_area_mst_id = m_world_info.GetAreaMstId( DataManager.preQuestClearInfo.quest_mst_id );
			}

			// Sorts by QuestInfo's own ordering and then reverses, so quest_list ends up in
			// descending order; entries are created in this order.
			Array.Sort(m_area_info.quest_list);
			Array.Reverse(m_area_info.quest_list);

			// Only areas with open type 1 compute which difficulties are unlocked.
			if ( m_area_info.quest_open_type == 1 ) {
				SetClearMode();
			}

			// The EX banner and layout may start resource loads, so the coroutine waits for them
			// before it goes on.
			if( m_ex_info != null ) {
				SettingExInfo();
				while( Singleton<ResourceManager>.GetInstance().IsDataRequest() ) {
					yield return 0;
				}
			}
			bool is_drama_play = false;

			// リード初回クエストの演劇
			if( FieldDefine.FirstAreaMstId == m_area_info.area_mst_id ) {
				// The first area plays its lead drama only until the user has played the first
				// quest.
				if( !DataManager.user.IsPlayedFirstQuest() ) {
					m_lead_first_stage_drama_player = FieldStageLeadFirstStageDramaPlayer.Create();
					if( null != m_lead_first_stage_drama_player ) {
						m_lead_first_stage_drama_player.SetObject( m_scroll_grid.gameObject , m_panel_stage_detail , m_quest_panel );
						is_drama_play = true;
					}
				}
			}

			// リードラスボス討伐戦ソロの演劇
			if( FieldDefine.ShamBattleAreaMstId == m_area_info.area_mst_id ) {
				// Plays the sham battle drama while FieldComm.IsLeadShamBattle holds; otherwise it
				// may queue the multiplayer dialog for UpdateStageAnim step 4.
				if( FieldComm.IsLeadShamBattle() ) {
					m_lead_sham_battle_drama_player = FieldStageLeadShamBattleDramaPlayer.Create();
					if( null != m_lead_sham_battle_drama_player ) {
						m_lead_sham_battle_drama_player.SetObject( m_scroll_grid.gameObject , m_panel_stage_detail , m_quest_panel );
						is_drama_play = true;
					}
				} else {
					// マルチプレイダイアログを表示するか？
					m_show_multi_play_dialog = IsNecessaryShowLeadMulitPlayDialog();
				}
			}

			Singleton<SceneManager>.GetInstance().EnableFadeIn(true);

			// The stage list is built only after the scene change has finished.
			while( Singleton<SceneManager>.GetInstance().isChangeScene ) {
				yield return 0;
			}

			SetupStageList();

			string prev_scene = Singleton<SceneManager>.GetInstance().getPrevScene();

			// バトルホームからの遷移で、演劇再生中でなければ詳細を自動で開く
			bool is_auto_open = ( prev_scene == "BattleLobby" || prev_scene == "BattleRandomLobby" ) && !is_drama_play;
			// Coming back from a battle lobby reopens the detail card for DataManager.questMstId,
			// unless a lead drama is playing; m_is_block_sdi stays set in that case.
			if( is_auto_open ) {
				StageDetailInfo sdi = StageDetailInfo.Create(false, m_world_info, DataManager.questMstId, null, this.m_panel_stage_detail);
				sdi.m_field_stage = this;
			} else {
				m_is_block_sdi = false;
			}
			// With a reward animation pending, the tap mask stays on until UpdateStageAnim step 3
			// releases it.
			if( !m_animation_info.m_is_get_reward ) {
				Menu.ReqSetEnableMask(false);
			}

			// リードアニメーション再生
			if( null != m_lead_first_stage_drama_player ) {
				m_lead_first_stage_drama_player.DramaPlay();
			}
			if( null != m_lead_sham_battle_drama_player ) {
				m_lead_sham_battle_drama_player.DramaPlay();
			}

			// 魔王討伐戦「初級」ダイアログ表示要請？
			if( m_show_sham_battle_dialog ) {
				LeadMultiDialog.Create( this.m_panel_dialog, LeadMultiDialog.eDialogType.ForceLeadShamBattle, null );
			}
		} else {
			// Closed area or no quest: fade in and show the no-quest message below.
			Singleton<SceneManager>.GetInstance().EnableFadeIn(true);
			Debug.LogWarning("WorldInfo is NULL@1");
			m_is_no_quest = true;
		}

		if( m_is_no_quest ) {
			MessageHandle.Handle( eMessageCode.BattleNoneOfEventStage, CallBackHandle, null ,null);
		}

		// Set on every path, so Update begins its work even after a failure.
		m_init = true;
	}

	private void CallBackHandle(bool result)
	{
		// The dialog result is ignored; closing the message always returns to FieldTop.
		Singleton<SceneManager>.GetInstance().ChangeScene("FieldTop", null);
	}

	/// <summary>
	/// Sets the title, chooses the current difficulty, places the grids and fills the grid for that
	/// difficulty.
	/// </summary>
	private void SetupStageList()
	{
		DebugUtils.Assert(m_area_info!=null, "area_info がnullですプログラム処理の確認！！");
		if( m_area_info == null ) {
			return;
		}
		string area_name_text = m_area_info.area_name;

		if( m_ex_info != null ) {
			// An EX campaign shows its campaign name instead of the area name.
			area_name_text = m_ex_info.ex_campaign_name;
		}

		m_stage_disp_info.SettingAreaName(area_name_text);

		bool is_event = m_area_info.is_event;

		// Event areas keep mode None; they have no difficulty selection.
		m_cur_mode = eQuestDifficultMode.None;

		if( !m_area_info.is_event ) {
			// Restores the difficulty last saved for this area; on the first visit it saves Normal
			// so the same value comes back next time.
			eQuestDifficultMode eLastDiff = DataManager.option.GetAreaDifficultyMode(m_area_info.area_mst_id);
			if( eLastDiff == eQuestDifficultMode.None) {
				m_cur_mode = eQuestDifficultMode.Normal;
				DataManager.option.SaveAreaDifficultyMode(m_area_info.area_mst_id , m_cur_mode );
			} else {
				m_cur_mode = eLastDiff;
			}
		}

		m_stage_disp_info.DispModeChange(is_event, m_cur_mode);

		// With mode None the switch in InitPanelPos matches no case, so event grids stay where
		// they already are.
		InitPanelPos( m_cur_mode );

		if( m_area_info.is_event ) {
			// イベントは難易度モードなし。スクロールボックスNormal（Grid_01）優先設定。
			SettingQuestBattle( eQuestDifficultMode.None );

			// After an event battle result, the scroll lock follows the difficulty of the cleared
			// quest, not m_cur_mode.
			if( DataManager.preQuestClearInfo != null && (SceneManager.GetInstance().getPrevScene() == "BattleResult") ) {
				// クリアしたクエストのモードでスクロールパネルを更新する
				QuestInfo info = m_world_info.GetQuestInfo( DataManager.preQuestClearInfo.quest_mst_id );
				if( info != null ) {
					eQuestDifficultMode eDiff = FieldComm.CheckDiffModeByQuestId( info.quest_mst_id );
					ScrollPanelUpdate( eDiff );
				}
			}
		} else {
			// スクロールボックスは現モードを優先設定。
			SettingQuestBattle( m_cur_mode );
		}

		// The ticket display exists only for EX campaigns, and the refill in Update depends on it.
		if (m_ex_info != null) {
			StartCoroutine(TicketTween());
		}
	}

	private void Update()
	{
		// Nothing runs until Start has finished.
		if( !m_init ) {
			return;
		}

		// ステージアニメーション
		UpdateStageAnim();
		// Counts down the window after a mode change in which checkGridEnable repositions every
		// grid.
		if (m_changeEnableTimer > 0f) {
			m_changeEnableTimer -= Time.deltaTime;
		}
		m_ts_now = TimeUtil.GetUnixtime(TimeUtil.Now);
		// Once now reaches the reset time, the tickets are set to the maximum on screen and in
		// DataManager, and the reset time is recorded as the last update.
		if (m_check_ticket_update && m_treasure_ticket_info != null &&  m_ts_now >= m_reset_time) {
			m_treasure_ticket_info.UpdateExTicket(FieldConst.ExTicketMaxNum);
			m_check_ticket_update = false;
			DataManager.user.ex_ticket = FieldConst.ExTicketMaxNum;
			DataManager.user.ex_ticket_updated = m_reset_time;
		}
	}

	// <summary>
	/// バトルクリア時のステージのアニメーション処理
	/// </summary>
	private void UpdateStageAnim()
	{
		// Frame-driven sequence after a clear. Step 0 masks taps and hides the header if a reward
		// is shown, else jumps to step 2. Step 1 waits for the cleared entry's animations. Step 2
		// shows the clear popup. Step 3 clears the clear state and unmasks. Step 4 may show the
		// multiplayer dialog.
		if( Singleton<SceneManager>.GetInstance().isChangeScene || Singleton<TutorialManager>.GetInstance().IsTutorial() ) {
			return;
		}
		// 違うエリアだったら処理しない
		if( m_area_info == null || m_pre_area_mst_id != m_area_info.area_mst_id ) {
			return;
		}

		switch (m_seq_no) {
		case 0:
			Menu.ReqSetEnableMask(true, this.gameObject);
			if( m_animation_info.m_is_get_reward ) {
				HeaderController.GetInstance().SetHide();
				m_seq_no++;
			} else
			{
				m_seq_no = 2;
			}
			break;
		case 1:
			// When no entry matches the cleared quest, there is nothing to wait for and the step
			// moves on at once.
			if( m_clear_questbattle != null ) {
				m_animation_info.m_is_comp_anim = m_clear_questbattle.IsCompAnimPlaying();
				m_animation_info.m_is_drop_anim = m_clear_questbattle.IsDropRewardAnimPlaying();
				if( !m_animation_info.m_is_drop_anim && !m_animation_info.m_is_comp_anim ) {
					m_seq_no++;
				}
			} else {
				m_seq_no++;
			}
			break;
		case 2:
			// クリア時の難易度によってポップアップのメッセージ変更
			ModeOpenInfo(DataManager.clearMode);
			m_seq_no++;
			break;
		case 3:
			m_animation_info.m_is_get_reward = false;
			// Clearing these stops a later visit from replaying the sequence.
			DataManager.preQuestClearInfo = null;
			DataManager.clearMode = eQuestDifficultMode.None;
			Menu.ReqSetEnableMask(false);
			m_seq_no++;
			break;
		case 4:
            if( m_show_multi_play_dialog ){
				ShowLeadMultiPlayDialog();
			}
			m_seq_no++;
			break;
		default:
			break;
		}
	}

	private void checkGridEnable()
	{
		// Each grid's children are shown or hidden by its position, and the grid is repositioned
		// when something changed or during the 1.5 second window after a mode change.
		bool enable = false;
		enable = checkGridEnable(m_scroll_grid.gameObject) || m_changeEnableTimer > 0;
		if (enable) m_scroll_grid.repositionNow = enable;
		enable = checkGridEnable(m_hard_scroll_grid.gameObject) || m_changeEnableTimer > 0;
		if (enable) m_hard_scroll_grid.repositionNow = enable;
		enable = checkGridEnable(m_hell_scroll_grid.gameObject) || m_changeEnableTimer > 0;
		if (enable) m_hell_scroll_grid.repositionNow = enable;
	}

	/// <summary>
	/// Turns each child on when the grid's world-space x lies within ±1.15, and off otherwise; it
	/// returns true only when at least one child's active state flipped.
	/// </summary>
	private bool checkGridEnable(GameObject go)
	{
		bool change = false;
		bool enable;
		Vector3 pos = go.transform.position;
		enable = MathUtil.isInside(pos.x, -1.15f, 1.15f);
		foreach (Transform gg in go.transform)
		{
			if (gg.gameObject.activeSelf != enable)
			{
				gg.gameObject.SetActive(enable);
				change = true;
			}
		}
		return change;
	}


	/// <summary>
	/// モード難易度毎の表示ポップアップ
	/// （EVENTには構成上、難易度機能が実装されているが、
	/// イベント種別クエストでは使用しない。）
	/// </summary>
	private void ModeOpenInfo(eQuestDifficultMode clear_mode)
	{
		// None means there was no clear, so no popup is shown.
		if (clear_mode == eQuestDifficultMode.None)
		{
			return;
		}
		eMessageCode eCode = eMessageCode.None;

		switch (clear_mode) 
		{
		case eQuestDifficultMode.Normal:
			eCode = eMessageCode.BattleNormalClearInfo;
			break;
		case eQuestDifficultMode.Hard:
			eCode = eMessageCode.BattleHardClearInfo;
			break;
		case eQuestDifficultMode.Hell:
			// Hell uses the message code named VHard.
			eCode = eMessageCode.BattleVHardClearInfo;
			break;
		}

		MessageHandle.Handle( eCode, (r) =>
		{
			// After a Normal clear popup closes, a second popup follows when the area has a next
			// area.
			if (clear_mode == eQuestDifficultMode.Normal && m_area_info.next_area_mst_id > 0)
			{
				MessageHandle.Handle(eMessageCode.BattleAreaOpeninfo, null, null, null);
			}
		}, null, null);
	}

	public void OnClickBack()
	{
		SoundManager sm = SoundManager.GetInstance();
		sm.PlaySE (eSound.BUTTON_6, null);
		// Looks up the area by DataManager.areaMstId; an event area returns to the special area
		// list, and any other area returns to the area list.
		BattleAreaInfo area_info = m_world_info.GetAreaInfo (DataManager.areaMstId);
		if( area_info != null && area_info.is_event ) {
			Singleton<SceneManager>.GetInstance().ChangeScene("FieldSpArea", null);
		} else {
			Singleton<SceneManager>.GetInstance().ChangeScene("FieldArea", null);
		}
	}

	public bool CheckModeOpen(eQuestDifficultMode mode)
	{
		bool OpenFlag = false;

		// Reports the unlock flags from SetClearMode; any mode not listed, such as None, reports
		// false.
		switch (mode) {
		case eQuestDifficultMode.Normal:
			OpenFlag = m_is_clear_normal;
			break;
		case eQuestDifficultMode.Hard:
			OpenFlag = m_is_clear_hard;
			break;
		case eQuestDifficultMode.Hell:
			OpenFlag = m_is_clear_hell;
			break;
		}

		return OpenFlag;
	}

	public void OnClickModeChange()
	{
		// Opens the difficulty popup with the current mode and this screen.
		ModePopUpInfo.Create(m_panel_dialog,m_cur_mode, this);
	}

	public void ModeChange(eQuestDifficultMode change_mode)
	{
		// Choosing the current mode does nothing.
		if (m_cur_mode == change_mode)
		{
			return;
		}

		// m_cur_mode changes only 0.3 seconds into StartModeChange, while the saved option changes
		// at once.
		StartCoroutine(StartModeChange(change_mode));

		DataManager.option.SaveAreaDifficultyMode(m_area_info.area_mst_id , change_mode );

		m_changeEnableTimer = 1.5f;

	}

	private IEnumerator StartModeChange(eQuestDifficultMode change_mode)
	{
		// Taps stay masked until all three tweens finish.
		Menu.ReqSetEnableMask(true, this.gameObject);

		// アイコン変更
		m_stage_disp_info.DispModeChange(false, change_mode);

		// The offset is the difference between the two modes' enum values times 670, the spacing
		// used by InitPanelPos; every grid tweens by the same offset in 0.22 seconds, so their
		// spacing stays the same.
		int             move = ((int)m_cur_mode - (int)change_mode) * 670;

		// アニメーションにて移動開始
		TweenPosition n_tw = TweenPosition.Begin(m_scroll_grid.gameObject, 0.22f, new Vector3(m_scroll_grid.transform.localPosition.x + move, m_scroll_grid.gameObject.transform.localPosition.y, m_scroll_grid.gameObject.transform.localPosition.z));
		TweenPosition h_tw = TweenPosition.Begin(m_hard_scroll_grid.gameObject, 0.22f, new Vector3(m_hard_scroll_grid.transform.localPosition.x + move, m_hard_scroll_grid.gameObject.transform.localPosition.y, m_hard_scroll_grid.gameObject.transform.localPosition.z));
		TweenPosition v_tw = TweenPosition.Begin(m_hell_scroll_grid.gameObject, 0.22f, new Vector3(m_hell_scroll_grid.transform.localPosition.x + move, m_hell_scroll_grid.gameObject.transform.localPosition.y, m_hell_scroll_grid.gameObject.transform.localPosition.z));

		// スクロールバーを隠す為にさっくりと
		m_quest_panel.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 650f, 850f);
		// Resets the quest panel's clip range and scroll position; the draggable scale (0,1,0)
		// allows vertical dragging only.
		m_quest_panel.transform.localPosition = new Vector3(0f, 0f, 0f);
		m_quest_panel.GetComponent<UIDraggablePanel>().scale =  new Vector3(0f, 1f , 0f);

		// Fills the target grid if it is still empty, with entry animations skipped.
		SettingQuestBattle(change_mode, true);

		// Waits longer than the 0.22 second tween before the scroll lock is set for the new mode.
		yield return new WaitForSeconds(0.3f);
		ScrollPanelUpdate(change_mode);
		m_cur_mode = change_mode;

		// Each tween is done when its tweenFactor reaches 1.
		while(n_tw.tweenFactor < 1f || h_tw.tweenFactor < 1f || v_tw.tweenFactor < 1f)
		{
			yield return 0;
		}

		Menu.ReqSetEnableMask(false, null);
		ButtonInterface.SetBackBtnCallback(OnClickBack);

		// Hides the entries of grids that have slid off screen.
		checkGridEnable();
	}


	public void SettingQuestBattle(eQuestDifficultMode d_mode
								   ,bool skip_anim = false
								   )
	{
		UIGrid grid = null;

		// None and Normal share the main grid.
		switch( d_mode )
		{
		case eQuestDifficultMode.None:
		case eQuestDifficultMode.Normal:
			grid = m_scroll_grid;
			break;
		case eQuestDifficultMode.Hard:
			grid = m_hard_scroll_grid;
			break;
		case eQuestDifficultMode.Hell:
			grid = m_hell_scroll_grid;
			break;
		}

		// Whichever mode was last passed here decides the scroll offset used by later taps.
		m_scroll_panel_trans = grid.transform.parent;
		m_init_panel_pos = m_scroll_panel_trans.localPosition;

			// Each grid is filled only while it has no children, so each difficulty is built once
			// per visit.
			if( grid.transform.childCount == 0 ) {
				WidgetUtil.Destroy.Children( grid.gameObject );

				if (m_area_info != null && m_area_info.quest_list != null )
				{
					// Builds the open id list for this mode first, because CreateQuestBattleInfo
					// creates entries only for ids in it.
					SetupOpenQuestList(m_area_info, d_mode);

					CreateQuestBattleInfo(grid, d_mode, skip_anim);
				}
			}
	}


	/// <summary>
	/// クエストバトル情報セットアップ
	/// </summary>
	/// <date>2014/10/9</date>

	/// <param name="grid">グリッド</param>
	/// <param name="d_mode">モード</param>
	/// <param name="anim_skip">アニメーションスキップ</param>
	private void CreateQuestBattleInfo(UIGrid grid, eQuestDifficultMode d_mode, bool anim_skip = false)
	{
		// Creates one entry per quest that is in m_open_quest_list and open, in source order; cnt
		// is the index of the next entry.
		int cnt = 0, open_cnt = 0;
		int quest_size = 0;
		QuestBattleInfo last_q_battle = null;

		if( m_ex_info != null ) {
			// EX campaigns list quest ids that are looked up across worlds; other areas use their
			// own quest_list.
			quest_size = m_ex_info.quests.Length;
		} else {
			quest_size = m_area_info.quest_list.Length;
		}

		for (int i = 0; i<quest_size; i++)
		{
			QuestInfo quest_info = null;

			if( m_ex_info != null ) {
				quest_info = DataManager.field.GetQuestInfoByWorld( m_ex_info.quests[i] );
			} else {
				quest_info = m_area_info.quest_list[i];
			}

			if (quest_info == null)
			{
				continue;
			}
			QuestClearInfo clear_info = DataManager.user.GetQuestClearInfo(quest_info.quest_mst_id, quest_info.schedule_no);

			if( m_open_quest_list.Contains(quest_info.quest_mst_id) && quest_info.IsOpen() )
			{
				// Tap handler: it checks IsOpen again at tap time, and a quest that has since
				// closed shows the out-of-date message instead.
				QuestBattleInfo battle = QuestBattleInfo.Create(m_area_info, quest_info, clear_info, cnt, (mine) => {

					if( m_is_block_sdi ) {
						return;
					}

					if( mine.GetQuestInfo().IsOpen() ) {
						DataManager.questMstId = mine.GetQuestInfo().quest_mst_id;
						// The detail card starts from the entry position plus the grid position
						// plus the distance scrolled since SettingQuestBattle.
						Vector3 scroll_offset = m_scroll_panel_trans.localPosition - m_init_panel_pos;
						StageDetailInfo sdi = StageDetailInfo.Create(false, m_world_info, mine.GetQuestInfo().quest_mst_id, mine.transform.localPosition + grid.transform.localPosition + scroll_offset, this.m_panel_stage_detail, new System.Action(OnStageDetailInfoClose), new StageDetailInfo.Observer(StageDetailInfoObserver));
						sdi.m_field_stage = this;

						// リード初回クエストの詳細カード出た
						if( null != m_lead_first_stage_drama_player
						&& m_lead_first_stage_drama_player.Step == FieldStageLeadFirstStageDramaPlayer.eStep.StageTapWait ){
							// ステージタップアニメーションの終わりを待つ
							m_lead_first_stage_drama_player.Step = FieldStageLeadFirstStageDramaPlayer.eStep.StageOnTap;
						}

						// リードラスボス討伐戦の詳細カード出た
						if( null != m_lead_sham_battle_drama_player
						&& m_lead_sham_battle_drama_player.Step == FieldStageLeadShamBattleDramaPlayer.eStep.StageTapWait ){
							// ステージタップアニメーションの終わりを待つ
							m_lead_sham_battle_drama_player.Step = FieldStageLeadShamBattleDramaPlayer.eStep.StageOnTap;
						}
					} else {
						MessageHandle.Handle(eMessageCode.BattleEventOutOfDate, null, null, null);
					}
				}, grid.gameObject, anim_skip);

				battle.SetParent(m_panel_dialog);

				// Remembers the entry of the quest just cleared for UpdateStageAnim step 1.
				if( DataManager.preQuestClearInfo != null && DataManager.preQuestClearInfo.quest_mst_id == quest_info.quest_mst_id ) {
					m_clear_questbattle = battle;
				}

				last_q_battle = battle;
				m_quest_battle_list.Add(battle);
				cnt++;
				open_cnt++;
			}
		}

		// モードメニュー削除のため、スクロールを最後まで動かせるような措置
		if( (open_cnt >= 4) && (last_q_battle != null) ){
			// With four or more entries, the last entry's dummy object is turned on so the list
			// can scroll to its end.
			last_q_battle.m_dummy_object.SetActive( true );
		}

		// Mode None stores no count, so event areas leave these counts unchanged.
		switch (d_mode)
		{
		case eQuestDifficultMode.Normal:
			m_n_quest_cnt = cnt;
			break;
		case eQuestDifficultMode.Hard:
			m_h_quest_cnt = cnt;
			break;
		case eQuestDifficultMode.Hell:
			m_vh_quest_cnt = cnt;
			break;
		}

		// Asks the grid to lay out the new entries.
		grid.repositionNow = true;
	}

	
	/// <summary>
	/// ステージ詳細を閉じた時に呼ばれます。
	/// </summary>
	/// <date>2015/04/28</date>
	public void OnStageDetailInfoClose()
	{
		// リード初回クエストでは詳細カードを閉じるのを待った、とする。
		if( null != m_lead_first_stage_drama_player
		&&  m_lead_first_stage_drama_player.Step == FieldStageLeadFirstStageDramaPlayer.eStep.CloseWait ){
			// Closing the card moves each lead drama from its waiting step to Finish; other steps
			// are left as they are.
			m_lead_first_stage_drama_player.Step = FieldStageLeadFirstStageDramaPlayer.eStep.Finish;
		}
		// リードラスボス討伐戦では詳細カードを閉じるのを待った、とする。
		if( null != m_lead_sham_battle_drama_player
		&&  m_lead_sham_battle_drama_player.Step == FieldStageLeadShamBattleDramaPlayer.eStep.BattelStartWait ){
			m_lead_sham_battle_drama_player.Step = FieldStageLeadShamBattleDramaPlayer.eStep.Finish;
		}
	}
	
	/// <summary>
	/// 共闘クエスト（ホスト）のステータスを取る。
	/// 共闘クエストに入る場合、Statusと別スレッドでやっているので
	/// そのための対策としての操作になる。
	/// </summary>
	/// <date>2015/05/11</date>
	public void StageDetailInfoObserver( StageDetailInfo.eStatus status )
	{
		// リード初回クエストでは詳細カードで「ストーリーをスキップしてバトルを開始」ボタンタップ時」を待った、として演出再開。
		if( status == StageDetailInfo.eStatus.SingleStart ){
			// Maps detail card statuses to drama steps: a single start resumes the first-quest
			// drama, and a multiplayer start moves the sham battle drama to its random match step.
			if( null != m_lead_first_stage_drama_player 
			&&  m_lead_first_stage_drama_player.Step == FieldStageLeadFirstStageDramaPlayer.eStep.StageStartProcWait ){
				m_lead_first_stage_drama_player.Step = FieldStageLeadFirstStageDramaPlayer.eStep.StageStartProcEnd;
			}
		}
		
		// リードラスボス討伐戦では詳細カードで「ランダムマッチ開始」ボタンタップ時」を待った、として演出再開。
		if( status == StageDetailInfo.eStatus.OnClickStartMulitButton ){
			if( null != m_lead_sham_battle_drama_player 
			&&  m_lead_sham_battle_drama_player.Step == FieldStageLeadShamBattleDramaPlayer.eStep.BattelStartWait ){
				m_lead_sham_battle_drama_player.Step = FieldStageLeadShamBattleDramaPlayer.eStep.RandomMatchButtonOnTap;
			}
		}
	}

	// 挑戦できるクエストのリストを作る
	private void SetupOpenQuestList(BattleAreaInfo areaMst, eQuestDifficultMode d_mode)
	{
		// Tracks whether the first quest of this mode has been added yet.
		bool first_flg = false;

		if (m_open_quest_list.Count > 0)
		{
			// The list is rebuilt for each difficulty, so ids from another mode never remain.
			m_open_quest_list.Clear();
		}

		foreach (QuestInfo qi in areaMst.quest_list)
		{
			eQuestDifficultMode mode = FieldComm.CheckDiffModeByQuestId(qi.quest_mst_id);

			// Only quests of the requested difficulty count.
			if (mode != d_mode )
			{
				continue;
			}
			// Open type 0 opens every quest of the mode.
			if (areaMst.quest_open_type == 0)
			{
				m_open_quest_list.Add(qi.quest_mst_id);
				continue;
			}

			if (!first_flg)
			{
				// Otherwise the mode's first quest is open, and so is the next quest of every
				// cleared quest. Example: chain A→B→C with only A cleared gives {A, B}.
				QuestInfo qb = areaMst.GetFirstQuestInfo(d_mode);
				if (qb.quest_mst_id == qi.quest_mst_id)
				{
					m_open_quest_list.Add(qi.quest_mst_id);
					first_flg = true;
				}
			}

			QuestClearInfo clear_info = DataManager.user.GetQuestClearInfo( qi.quest_mst_id , qi.schedule_no );
			// A duplicate id would do no harm, because the list is only checked with Contains.
			if (clear_info != null && qi.next_quest_mst_id > 0 && clear_info.IsClear())
			{
				m_open_quest_list.Add(qi.next_quest_mst_id);
			}
		}

	}

	

	// クリアフラグをセットし、開くべきモードを出していく
	private void SetClearMode()
	{
		// Normal is always open; the loop adds Hard and Hell from the player's clear records.
		m_is_clear_normal = true;
		m_diff_list.Add(eQuestDifficultMode.Normal);


		foreach (QuestInfo qi in m_area_info.quest_list)
		{
			QuestClearInfo clear_info = DataManager.user.GetQuestClearInfo( qi.quest_mst_id , qi.schedule_no );
			if( clear_info != null )
			{
				eQuestDifficultMode mode = FieldComm.CheckDiffModeByQuestId(qi.quest_mst_id);

				// Clearing the Normal quest that has no next quest, the end of the chain, unlocks
				// Hard.
				if (mode == eQuestDifficultMode.Normal && qi.next_quest_mst_id == 0 && clear_info.IsClear())
				{
					m_is_clear_hard = true;
					m_diff_list.Add(eQuestDifficultMode.Hard);
				}

				// The first cleared Hard quest found, while Hard is not yet set, unlocks Hard; if
				// that quest has no next quest it also unlocks Hell.
				if (mode == eQuestDifficultMode.Hard && !m_is_clear_hard && clear_info.IsClear())
				{
					m_is_clear_hard = true;
					m_diff_list.Add(eQuestDifficultMode.Hard);

					if (qi.next_quest_mst_id == 0)
					{
						m_is_clear_hell = true;
						m_diff_list.Add(eQuestDifficultMode.Hell);
					}
				}

				// The first cleared Hell quest found, while Hell is not yet set, unlocks Hell.
				if (mode == eQuestDifficultMode.Hell && !m_is_clear_hell && clear_info.IsClear())
				{
					m_is_clear_hell = true;
					m_diff_list.Add(eQuestDifficultMode.Hell);
				}
			}

		}

	}

	/// <summary>
	/// Puts the grid for the given mode at x 0 and the others 670 apart. Example: Hard puts Normal
	/// at -670, Hard at 0 and Hell at 670, all at y 330 and z -2.
	/// </summary>
	private void InitPanelPos(eQuestDifficultMode mode)
	{
		switch( mode )
		{
			case eQuestDifficultMode.Normal:
				m_scroll_grid.gameObject.transform.localPosition = new Vector3(0f, 330f, -2f);
				m_hard_scroll_grid.gameObject.transform.localPosition = new Vector3(670, 330, -2f);
				m_hell_scroll_grid.gameObject.transform.localPosition = new Vector3(670 * 2, 330, -2f);
				break;
			case eQuestDifficultMode.Hard:
				m_scroll_grid.gameObject.transform.localPosition = new Vector3(-670, 330, -2f);
				m_hard_scroll_grid.gameObject.transform.localPosition = new Vector3(0f, 330f, -2f);
				m_hell_scroll_grid.gameObject.transform.localPosition = new Vector3(670, 330, -2f);
				break;
			case eQuestDifficultMode.Hell:
				m_scroll_grid.gameObject.transform.localPosition = new Vector3(-670 * 2, 330, -2f);
				m_hard_scroll_grid.gameObject.transform.localPosition = new Vector3(-670, 330, -2f);
				m_hell_scroll_grid.gameObject.transform.localPosition = new Vector3(0f, 330f, -2f);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// BGを設定
	/// </summary>
	/// <date>2016/04/06</date>
	public void SettingBg() {

		// Tutorial, event and normal areas each take their texture, color, position and scale from
		// a parts table; area_pos_id minus 1 is used as the table index.
		if( Singleton<TutorialManager>.GetInstance().IsTutorial() ) {
			AreaParts area_parts = FieldConst.GetAreaParts( FieldDefine.TutorialWorldID , 0 );
			
			// Loads the texture into the blur material asynchronously, while TextureTop's layout
			// is set at once.
			ResourceManagerUtil.LoadTextureAsync(this,
                                                 "Image/" + Path.GetFileName(area_parts.m_texture_name), 
                                                 m_mat_blur, 
                                                 eResourceTag.WorldMap
                                                );
			
			TextureTop.color = area_parts.m_stage_texture_color;
			TextureTop.transform.localPosition = area_parts.m_stage_texture_pos;
			TextureTop.transform.localScale = area_parts.m_stage_texture_scale;
		} else {

			if( m_area_info.is_event ) {
				SpAreaParts area_parts = FieldConst.GetSpAreaParts( (m_area_info.area_pos_id-1) );

				ResourceManagerUtil.LoadTextureAsync(this,
				                                     CommonUtil.GetBgTextureName( eBgType.QuestSpecial ), 
				                                     m_mat_blur, 
				                                     eResourceTag.WorldMap
				                                     );

				TextureTop.color = area_parts.m_stage_texture_color;
				TextureTop.transform.localPosition = area_parts.m_stage_texture_pos;
				TextureTop.transform.localScale = area_parts.m_stage_texture_scale;
			} else {
				AreaParts area_parts = FieldConst.GetAreaParts( m_world_id , (m_area_info.area_pos_id-1) );

				ResourceManagerUtil.LoadTextureAsync(this,
				                                     "Image/" + Path.GetFileName(area_parts.m_texture_name), 
				                                     m_mat_blur, 
				                                     eResourceTag.WorldMap
				                                     );

				TextureTop.color = area_parts.m_stage_texture_color;
				TextureTop.transform.localPosition = area_parts.m_stage_texture_pos;
				TextureTop.transform.localScale = area_parts.m_stage_texture_scale;
			}

		}
	}

	/// <summary>
	/// スクロールパネルのサイズ調整
	/// </summary>
	/// <param name="mode">クエストモード</param>
	private void ScrollPanelUpdate(eQuestDifficultMode mode)
	{

		// Locks dragging when the mode has fewer than 5 entries. Example: Hard with 3 entries sets
		// the draggable scale to zero; with 5 or more, the scale set earlier stays.
		bool set_flag = false;

		switch (mode)
		{
		case eQuestDifficultMode.Normal:
			if (m_n_quest_cnt < 5 )
			{
				set_flag = true;
			}
			break;
		case eQuestDifficultMode.Hard:
			if (m_h_quest_cnt < 5)
			{
				set_flag = true;
			}
			break;
		case eQuestDifficultMode.Hell:
			if (m_vh_quest_cnt < 5)
			{
				set_flag = true;
			}
			break;
		}

		if (set_flag)
		{
			m_quest_panel.GetComponent<UIDraggablePanel>().scale = new Vector3(0f, 0f, 0f);
		}
	}

	/// <summary>
	/// Recolors every entry created so far, across all filled grids.
	/// </summary>
	public void ChangeDiffColor()
	{
		if (m_quest_battle_list != null)
		{
			foreach (QuestBattleInfo qb in m_quest_battle_list)
			{
				FieldComm.ChangeDiffColor(qb, qb.GetQuestInfo());
			}
		}
	}

	/// <summary>
	/// EXクエストの場合の設定。
	/// </summary>
	/// <date>2015/04/08</date>
	private void SettingExInfo() {
		// Adds the EX banner, moves the grid up, shortens the clip height to 540 and fits the
		// scroll bar to the smaller area.
		TreasureQuestBannerInfo.Create( this.m_panel_main , m_ex_info , this );

		this.m_scroll_grid.transform.localPosition = new Vector3(0,155f,0);
		UnityEngine.Vector4 clip_range = this.m_quest_panel.GetComponent<UIPanel>().clipRange;
		this.m_quest_panel.GetComponent<UIPanel>().clipRange = new Vector4(
			clip_range.x , -23f , clip_range.z , 540f
		);

		this.m_scroll_bar.transform.localPosition = new Vector3( 310 , 235 , this.m_scroll_bar.transform.localPosition.z );
		this.m_scroll_bar.transform.localScale = new Vector3( this.m_scroll_bar.transform.localScale.x , 0.95f , this.m_scroll_bar.transform.localScale.z );

		bool IsTicketQuest = false;
		// The layout counts as a ticket layout when any campaign quest has rewards; otherwise the
		// row height is 160.
		foreach(int mst_id in m_ex_info.quests){
			QuestInfo info = DataManager.field.GetQuestInfoByWorld( mst_id );
			if( info != null && info.reward_list != null && info.reward_list.Length > 0 ){
				IsTicketQuest = true;
				break;
			}
		}

		if( !IsTicketQuest ){
			m_scroll_grid.cellHeight = 160f;
		}
	}

	private IEnumerator TicketTween() {
		// Waits 0.4 seconds before the ticket display is created; until then Update does not
		// refill tickets.
		yield return new WaitForSeconds(0.4f);
		m_treasure_ticket_info = TreasureQuestTicketInfo.Create(m_panel_main);
		m_treasure_ticket_info.CreateTicketItem(null);
	}

	/// <summary>
	/// リードマルチプレイのダイアログを表示すべきかどうかの判定を行います。
	/// </summary>
	/// <returns><c>true</c>, if show lead multi play dialog was neceded, <c>false</c> otherwise.</returns>
	private bool IsNecessaryShowLeadMulitPlayDialog()
	{
		// ダイアログを既に表示済みかどうか？
		bool bAlreadyPlayed = Singleton<TutorialManager>.GetInstance().IsPlayMiniTutorial( TutorialManager.eFirstTutorialBit.Multi );
		// The dialog is shown only when the multiplayer mini-tutorial has not been played and
		// DataManager.user.IsLeadShamBattle returns false.
		if( bAlreadyPlayed ){
			return	false;	// ダイアログを表示しない
		}
		
		// ラスボスソロ討伐済みか？
		bool bAlready = DataManager.user.IsLeadShamBattle();
		
		if( bAlready ){
			return	false;	// ダイアログを表示しない
		}

		return	true;	// ダイアログを表示する
	}
	/// <summary>
	/// リードマルチプレイダイアログを表示します。
	/// </summary>
	private void ShowLeadMultiPlayDialog()
	{
		// Records the multiplayer tutorial bit on the server first; the dialog opens only after a
		// successful response, and a failed response goes to the common error handler.
		TutorialManager tutMane = Singleton<TutorialManager>.GetInstance();
		HttpUpdateFirstTutorialReq param = tutMane.CreateUpdateFirstTutorialRequestParam( TutorialManager.eFirstTutorialBit.Multi );
		HttpUpdateFirstTutorialRes res = null;
		
		WebAPIRequest.Request<HttpUpdateFirstTutorialRes>(
			"user/update_first_tutorial",
			param,
			delegate(WebAPIResponseBase _response) {
				res = _response as HttpUpdateFirstTutorialRes;
				// レスポンス時のハンドリング
				if( res.IsOk() ){
					// Stores the server's bit set, so the next IsNecessaryShowLeadMulitPlayDialog
					// check returns false.
					DataManager.user.first_tutorial_bits = res.first_tutorial_bits;
					
					// ドラマ再生
					LeadMultiDialog.Create( this.m_panel_dialog, LeadMultiDialog.eDialogType.LeadMultiPlay, null );
				} else {
					// 共通のエラーダイアログを出す
					WebAPIResultHandle.Handle( res, null );
				}
			}
		);
	}
}
