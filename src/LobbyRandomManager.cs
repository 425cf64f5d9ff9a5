/*
 * Runs the random-matching lobby as a state machine that Update advances once per frame. The
 * states run from socket open and room polling through pre-standby, standby, battle info, mission
 * info and header update, and then the Battle scene loads. Lobby packets arrive through the public
 * Receive methods, which fill the player slots and push mode forward. For example, mode moves to
 * ReqPreStandby once four players have joined or the time limit ends, and to ReqBattleInfo when a
 * standby packet arrives. Web request callbacks and the ticket effect coroutine also write mode,
 * so several transitions happen outside Update. Update does nothing until Start sets m_init.
 */
using UnityEngine;
using ApePlugin;
using System.Collections;
using System.Collections.Generic;



/// <summary>
/// LobbyRandomシーンのマネージャクラスです 
/// </summary>
public class LobbyRandomManager : MonoBehaviour {

	// ロビー状態
	public enum eLobbyRandomMode {
		/// <summary>
		/// Idle state in which Update does nothing and CheckOpenSocket skips its check; it is used
		/// while the dissolution dialog is open.
		/// </summary>
		Wait = 0,
		InitSocket,			// ソケット初期化
		WaitSocket,			// ソケット接続待ち
		Room,				// ロビー通信中
		WaitSoloStandby,	// ソロ時のスタンバイ待ち
		ReqPreStandby,		//スタンバイ準備
		WaitPreStandby,		//スタンバイ準備待ち
		ReqStandby,			// スタンバイ要求
		WaitStandby,		// スタンバイ待ち
		ReqMissionInfo,		//ミッション情報取得
		WaitMissionInfo,	//ミッション情報待ち
		ReqBattleInfo,		// バトル情報取得
		WaitBattleInfo,		// バトル情報待ち
		ReqHeaderProcess,	//ヘッダ遷移
		Next,				// 次へ
		Exit,				// 切断
		Finish,				// フィニッシュ
	}
	
	public LobbyRandomPlayer[]	m_player_list;		// プレイヤーリスト
	public UITexture			m_texture;			// テクスチャ
	public UILabel				m_title_label;		// タイトル
	public GameObject			m_root;				// root
	public GameObject			m_aricia;			// ありしあのparent
	public GameObject			m_Header;			// ヘッダーObject
	public GameObject			m_cancel;			// キャンセルボタン
	
	// ロビーモード
	eLobbyRandomMode mode = eLobbyRandomMode.InitSocket;
	/// <summary>
	/// Update compares this with mode every frame, so that modeTimer restarts at zero whenever mode
	/// changes.
	/// </summary>
	eLobbyRandomMode lastMode = eLobbyRandomMode.InitSocket;
	private float	m_remain_time;	// 残り時間
	/// <summary>
	/// Seconds left until the next lobby ping; zero or less sends a ping on the next open-socket
	/// frame.
	/// </summary>
	private float	pingCounter = 0.0f;
	private bool	isHost = false;	// ホストかどうか
	private HermesTips m_tips = null;	//ロビー小話
	private bool	m_single_play = false;
	/// <summary>
	/// Once true, ping packets stop updating the slots and enter packets are ignored, so the roster
	/// is frozen for the battle start.
	/// </summary>
	private bool	m_timeup = false;		// 時間で参加者０の解散
	private bool	m_init;					// 初期化
	/// <summary>
	/// Seconds spent in the current mode; the mock battle uses it to reveal players one by one.
	/// </summary>
	private float	modeTimer = 0f;		//モード変更
	private QuestExCampaignInfo	m_ex_info = null;	//EXクエストチケット情報
	public TreasureExTicketItemInfo m_use_ticket;	//EXクエストチケット情報
	public UISprite m_ticket_num;		//チケット数 
	
	private MissionDataManager	m_mission_mgr;		//ミッションマネージャー

	/// <summary>
	/// The first instance to wake keeps the reference; OnDestroy sets it back to null.
	/// </summary>
	private static LobbyRandomManager _inst = null;
	public static LobbyRandomManager Get() { return _inst; }
	
	void Awake(){
		if( _inst == null ){
			_inst = this;
		}
		HeaderController.createInstance(m_Header);
		m_mission_mgr = Singleton<MissionDataManager>.GetInstance();
		//android back button
		ButtonInterface.SetBackBtnCallback( null );
		
		// Mock battles hide the cancel button; the Room state fakes the other players instead.
		if (FieldComm.isMockBattle())
		{
			m_cancel.SetActive(false);
		}
	}
	
	
	void OnDestroy(){
		_inst = null;
	}

	IEnumerator Start(){
		//ロビースキップパケットフラグon
		LobbyPacketManager.Get().SetRandomLobbyMode(true);
		// Slot index i gets room user number i+1, so index 0 is user 1. Packets are matched
		// against these numbers, and SetActive uses them to pick the slot colour.
		for(int i=0;i<m_player_list.Length;i++){
			m_player_list[i].Init(i+1);
		}
		
		//マッチングキャンセルボタン
		MatchingCancelControll ();

		CommonUtil.SetCommonBg( m_texture );
		m_tips = HermesTips.Create(m_aricia);
		m_tips.transform.localPosition = new Vector3(0,-400,-10);
		m_tips.Add(DataManager.room.tips_list);
		//ExQuestなら
		m_ex_info = DataManager.field.GetExArea(DataManager.room.area_mst_id);
		// Only EX quest areas show the ticket presentation, after a 0.3 s delay; m_init is set
		// afterwards, so the state machine starts only once it is built.
		if(m_ex_info != null){
			yield return new WaitForSeconds(0.3f);
			//チケットの数演出
			TreasureQuestTicketInfo info = TreasureQuestTicketInfo.Create(m_root);
			info.CreateTicketItem(this);
		}
		m_init = true;

		yield break;
	}
	
	void Update(){
		if(!m_init){
			return;
		}
		//シーン取得
		SceneManager scene_mgr = Singleton<SceneManager>.GetInstance();
		//socket状態取得
		this.CheckOpenSocket();

		//オープン中なら
		if ( Singleton<NetworkManager>.GetInstance().IsOpenSocket() ) {
			// Counts down only while the socket is open and resets to BattleDefine.PingTime after
			// each ping.
			pingCounter -= Time.deltaTime;
			if ( pingCounter <= 0.0f ) {
				pingCounter = BattleDefine.PingTime;
				//pingを送る
				LobbyPacketManager.Get().SendLobbyPing();
			}
		}
		
		// The time is added before the change check, so after a mode change the timer starts from
		// zero on the following frame.
		modeTimer += Time.deltaTime;
		if(lastMode != mode){
			modeTimer = 0;
			lastMode = mode;
		}
		switch (mode) {
		case eLobbyRandomMode.Wait: break;
		// The socket opens only after any scene transition finishes; until then, each frame
		// retries.
		case eLobbyRandomMode.InitSocket:
			//シーン遷移中
			if( scene_mgr.isChangeScene ) {
				break;
			}
			LobbyPacketManager.Get().OpenSocket();
			mode = eLobbyRandomMode.WaitSocket;
			break;
		case eLobbyRandomMode.WaitSocket:
			//オープン検出したら
			if ( Singleton<NetworkManager>.GetInstance().IsOpenSocket() ) {
				mode = eLobbyRandomMode.Room;
				// Setting zero makes the first ping go out on the next frame.
				pingCounter = 0.0f;
			}
			//エラー検出したら
			else if ( Singleton<NetworkManager>.GetInstance().GetSocketState() == eWebSocketState.CLOSE ) {
				// タイムアウトメッセージ
				MessageHandle.Handle( eMessageCode.BattleLobbyMatchingFailed, delegate(bool result) {
					scene_mgr.ChangeScene( scene_mgr.getPrevScene(), null );
				} );
				mode = eLobbyRandomMode.Exit;
			}
			break;
		// Incoming packets are handled by the Receive methods. In a mock battle, slots 2, 3 and 4
		// appear after 1, 2 and 3 seconds and pre-standby starts at 4 seconds, so m_player_list
		// needs at least four entries.
		case eLobbyRandomMode.Room:
			//定期的にパケット投げる
			LobbyPacketManager.Get().ReceiveSocket();
			
			//↑でReceive
			if (FieldComm.isMockBattle())
			{
				m_player_list[1].SetActive(modeTimer > 1f);
				m_player_list[2].SetActive(modeTimer > 2f);
				m_player_list[3].SetActive(modeTimer > 3f);
				if (modeTimer > 4f)
				{
					mode = eLobbyRandomMode.ReqPreStandby;
				}
			}
			break;
		case eLobbyRandomMode.WaitSoloStandby:
			break;
		case eLobbyRandomMode.ReqPreStandby:
			// Only the host asks the server to draw the enemy set. Mode then parks in
			// WaitPreStandby, and the callback moves it to ReqStandby on success or to Exit after
			// showing the error.
			if( isHost ){
				//Battle　enesetを要求
				HttpBattleDrawEnesetReq eneset_request = new HttpBattleDrawEnesetReq();
				eneset_request.room_data_id = DataManager.room.room_data_id;
				WebAPIRequest.Request<WebAPIResponseBase>( "battle/draw_eneset", eneset_request, delegate (WebAPIResponseBase response) {
					if (response == null || !response.IsOk())
					{
						WebAPIResultHandle.Handle(response, null);
						mode = eLobbyRandomMode.Exit;
					}
					else
					{
						mode = eLobbyRandomMode.ReqStandby;
					}
				  } );
				mode = eLobbyRandomMode.WaitPreStandby;
			}
			else{
				// Non-hosts go straight to standby without a server call.
				mode = eLobbyRandomMode.ReqStandby;
			}
			break;
		case eLobbyRandomMode.WaitPreStandby:
			break;
		// Only the host sends the standby packet; every client then waits in WaitStandby until
		// ReceiveBattleStandby moves it on.
		case eLobbyRandomMode.ReqStandby:
			//hostならスタンバイ要求
			if( isHost ){
				LobbyPacketManager.Get().SendBattleStandby();
			}
			mode = eLobbyRandomMode.WaitStandby;
			break;
		case eLobbyRandomMode.WaitStandby: 
			//待機ロビー中
			LobbyPacketManager.Get().ReceiveSocket();
			break;
		case eLobbyRandomMode.ReqBattleInfo:
			// 通常バトルなら;
			if (m_ex_info == null) {
				//ヘッダーフェード出し
				HeaderController.GetInstance().FadeIn();
			}
			// Mode is set to WaitBattleInfo before the request is made, so the request goes out
			// once and not every frame.
			mode = eLobbyRandomMode.WaitBattleInfo;
			HttpBattleInfoReq request = new HttpBattleInfoReq();
			request.room_data_id 	= DataManager.room.room_data_id;
			request.area_mst_id 	= DataManager.room.area_mst_id;		// 枠ID
			request.quest_mst_id 	= DataManager.room.quest_mst_id;	// クエストID
			//受信
			WebAPIRequest.Request<daBattleInfo>( "battle/quest_unit", request, delegate (WebAPIResponseBase response) {
				daBattleInfo battleInfo = response as daBattleInfo;
				// On success, an EX quest plays the ticket effect and TicketEffectWait moves on to
				// mission info. A normal quest stops the stamina update and moves on at once. On
				// failure, an error dialog is shown and the lobby returns to Room.
				if (battleInfo.IsOk()) {
					//ExQuestならOKだった場合、チケットを１枚減らすEffを出す。			
					if(m_ex_info != null){
						GameObject ticket_eff = Instantiate(Resources.Load("Effect/Prefabs/CmnEff_challenge_ticket")) as GameObject;
						ticket_eff.transform.parent = m_use_ticket.gameObject.transform;
						ticket_eff.transform.localPosition = new Vector3(0f,0f,0f);
						ticket_eff.transform.localScale = new Vector3(1f,1f,1f);
						StartCoroutine(TicketEffectWait(ticket_eff));
					}else{
						HeaderController.GetInstance ().StopStaminaUpdate ();
						mode = eLobbyRandomMode.ReqMissionInfo;
					}
					// ソロプレイならソケット切断する
					if (m_single_play) {
						NetworkManager network = Singleton<NetworkManager>.GetInstance();
						network.CloseSocket();
						network.SocketConnection = false;
					}
				}
				else {
					WebAPIResultHandle.Handle( (eWebAPIResultCode)battleInfo.result, battleInfo.err_msg, delegate (bool result)
					{
						mode = eLobbyRandomMode.Room;
					} );
				}
			} );	
			break;
		case eLobbyRandomMode.WaitBattleInfo: break;
			//ミッションデータ取得リクエストを送る
		case eLobbyRandomMode.ReqMissionInfo:
			// The mission list is fetched from the server; WaitMissionInfo then polls IsDataReady
			// each frame.
			m_mission_mgr.RequestListFromServer(false);
			mode = eLobbyRandomMode.WaitMissionInfo;
			break;
		case eLobbyRandomMode.WaitMissionInfo:
			//ミッション情報取得
			if (m_mission_mgr.IsDataReady() == true ) 
			{
				//ExQuestならヘッダー更新処理は省く
				if(m_ex_info != null){
					// EX quests skip the header update and go straight to Next.
					mode = eLobbyRandomMode.Next;
				}else{
					mode = eLobbyRandomMode.ReqHeaderProcess;
				}
			}
			break;
		case eLobbyRandomMode.ReqHeaderProcess:
			//体力の更新が完了してから、兵士の更新を開始する
			HeaderController.GetInstance().ReqUpdateProcess();
			mode = eLobbyRandomMode.Next;
			break;
		case eLobbyRandomMode.Next:
			// The scene does not change while the header is still updating; the return skips the
			// rest of Update for this frame.
			if(HeaderController.GetInstance().IsUpdate()){
				return;
			}
			//処理後
			Singleton<SceneManager>.GetInstance().ChangeScene("Battle", null);
			mode = eLobbyRandomMode.Finish;
			break;
		}
	}
	
	//キャンセルボタン押したら
	public void OnClickCancel(){
		CancelProc ();
	}
	//キャンセル処理
	public void CancelProc(){
		// With four entries, cancel is ignored, because the match is already formed. With three,
		// for example, the socket closes and the game returns to FieldStage.
		int join_num = 0;
		for(int i=0;i<m_player_list.Length;i++){
			if(m_player_list[i].IsEntry()){
				join_num++;
			}
		}
		//４人揃っていたらキャンセルできない
		if(join_num == 4){
			return;
		}
		SoundManager sound_mgr = Singleton<SoundManager>.GetInstance();
		sound_mgr.PlaySE(eSound.BUTTON_6);
		
		//シーン取得
		SceneManager scene_mgr = Singleton<SceneManager>.GetInstance();
		NetworkManager network = Singleton<NetworkManager>.GetInstance();
		network.CloseSocket();
		network.SocketConnection = false;

		//画面遷移
		mode = eLobbyRandomMode.Exit;
		scene_mgr.ChangeScene("FieldStage", null);
	}

	public void BattleStartFailed()
	{
		NetworkManager network = Singleton<NetworkManager>.GetInstance();
		network.CloseSocket();
		network.SocketConnection = false;
		// Exit is set before the dialog so the state machine and the socket check stop while the
		// error is shown.
		mode = eLobbyRandomMode.Exit;
		MessageHandle.Handle( eMessageCode.RandomBattleStartError, delegate(bool result)
		{
		Singleton<SceneManager>.GetInstance().ChangeScene("FieldStage", null);
		}
		);
	}
	
	//ソケットチェック
	private void CheckOpenSocket(){
		// These states have no open socket to check: either it is not yet connected or it has been
		// closed on purpose.
		if ( mode == eLobbyRandomMode.Wait ||
             mode == eLobbyRandomMode.InitSocket ||
		     mode == eLobbyRandomMode.WaitSocket ||
		     mode == eLobbyRandomMode.WaitSoloStandby ||
		     mode == eLobbyRandomMode.Exit ||
				mode == eLobbyRandomMode.Finish ){
			
			return;
		}
		//socketが開いてなかったら
		if(!Singleton<NetworkManager>.GetInstance().IsOpenSocket()){
			// In any other state, a closed socket means the match is lost: the dialog leads back
			// to FieldStage, and Exit stops the checks.
			MessageHandle.Handle( eMessageCode.BattleLobbyMatchingFailed, delegate(bool result) {
				SceneManager scene_mgr = Singleton<SceneManager>.GetInstance();
				scene_mgr.ChangeScene("FieldStage", null);	
			} );
			mode = eLobbyRandomMode.Exit;
		}
	}
	
	// ユーザ情報を更新
	private void UpdatePlayerInfo( LobbyPingRetPacket packet ){
		SoundManager	sound_mgr = Singleton<SoundManager>.GetInstance();
		//シーン取得
		SceneManager scene_mgr = Singleton<SceneManager>.GetInstance();
		
		for(int i=0; i<m_player_list.Length; i++ ) {
			// Each slot looks up its data by its own room user number. Null data marks the slot as
			// empty, so players who left disappear here.
			PacketLobbyPlayerData data = packet.GetPlayerData( m_player_list[i].GetRoomUserNo() );
			m_player_list[i].SetUserInfo(data);
		}
	
		//マッチングキャンセルボタン 表示
		MatchingCancelControll ();

		int join_num = 0;
		for(int i=0;i<m_player_list.Length;i++){
			if(m_player_list[i].IsEntry()){
				join_num++;
			}
		}
		// 残り時間
		m_remain_time = DataManager.room.limit_sec - packet.elapsed_sec;
		if ( m_remain_time <= 0.0f ) {
			m_remain_time = 0.0f;
			m_timeup = true;
			//人数が４人以上だったら開始
			if(join_num >= 4){
				mode = eLobbyRandomMode.ReqPreStandby;
			}else{
				//足りないのでロビー解散
				//socket切断
				NetworkManager network = Singleton<NetworkManager>.GetInstance();
				network.CloseSocket();
				network.SocketConnection = false;
				// Wait is used so that, while the dissolution dialog is open, CheckOpenSocket
				// ignores the socket closed just above; Exit is set only when the dialog closes.
				mode = eLobbyRandomMode.Wait;
				
				// 解散メッセージ
				MessageHandle.Handle( eMessageCode.BattleRandomLobbyDissolution, delegate(bool result) {
					mode = eLobbyRandomMode.Exit;
					scene_mgr.ChangeScene( scene_mgr.getPrevScene(), null );
				} );
			}
		}else if(join_num >= 4){
			//人数が四人以上だったら開始
			m_timeup = true;
			mode = eLobbyRandomMode.ReqPreStandby;
		}
	}


	public void ReceivePingPacket( LobbyPingRetPacket packet ) {
		// The host role is recomputed on every ping, so it follows whatever host number the server
		// reports.
		isHost = ( DataManager.room.room_user_data_no == packet.host_room_user_no );
		//時間以下なら
		if(m_timeup == false){
			this.UpdatePlayerInfo( packet );
		}
	}
	
    public void ReceivePlayerEnter(LobbyEnterRetPacket packet)
    {
        // After time-up, new entrants are ignored so the roster stays at the started four.
        if (m_timeup)
        {
            return;
        }

		SoundManager sound_mgr = Singleton<SoundManager>.GetInstance();
		sound_mgr.PlaySE(eSound.LOBBY_ENTER);

        foreach (LobbyRandomPlayer member in m_player_list)
        {
            // The slot is chosen by room user number; the deck is then requested for that user. If
            // no slot matches, only the sound plays and the label refreshes.
            if (member.GetRoomUserNo() == packet.user_data.room_user_no)
            {
                member.SetUserInfo(packet.user_data);
				LobbyPacketManager.Get().SendLbDeck(member.GetUserData().room_user_data_id, member.GetRoomUserNo());
                break;
            }
        }
		
		//マッチングキャンセルボタン 表示
		MatchingCancelControll ();
    }

    public void ReceivePlayerClose(CloseRetPacket packet)
    {
		SoundManager sound_mgr = Singleton<SoundManager>.GetInstance();
		sound_mgr.PlaySE(eSound.CUTIN_CHARA_OUT);

        foreach (LobbyRandomPlayer member in m_player_list)
        {
            PacketLobbyPlayerData data = member.GetUserData();
            // Leaving players are matched by room_user_data_id, not by slot number, and empty
            // slots are skipped.
            if (data != null && data.room_user_data_id == packet.room_user_data_id)
            {
                member.SetUserInfo(null);
                break;
            }
        }
		
		//マッチングキャンセルボタン 表示
		MatchingCancelControll ();
    }
	
	//ロビーのスタンバイ
	public void ReceiveBattleStandby (BattleStandbyRetPacket packet){
		//SE再生
		SoundManager sound_mgr = Singleton<SoundManager>.GetInstance();
		sound_mgr.PlaySE(eSound.BATTLE_START);

		// The sound always plays, but mode moves to ReqBattleInfo only from Room or the standby
		// states, so a repeated standby packet does not start a second battle-info request.
		if(mode == eLobbyRandomMode.ReqStandby
		|| 	mode == eLobbyRandomMode.WaitStandby
		|| 	mode == eLobbyRandomMode.Room){
			m_remain_time = 0;
			m_timeup = true;
			mode = eLobbyRandomMode.ReqBattleInfo;
		}
	}

	//ロビーの参加人数取得
	private int GetJoinNum(){
		// A slot counts as joined when it holds user data.
		int join_num = 0;
		for(int i=0;i<m_player_list.Length;i++){
			if(m_player_list[i].IsEntry()){
				join_num++;
			}
		}			
		return join_num;
	}

	//マッチングキャンセルコントロール
	private void MatchingCancelControll(){
		//プレイヤー4人以上いたら
		if(GetJoinNum() >= 4){
			//文言変える
			m_title_label.text = "プレイヤーが見つかりました...";
		}else{
			//文言変える
			m_title_label.text = "プレイヤーを探しています...";
		}
	}

	//チケットの数を減らす演出 
	private IEnumerator TicketEffectWait(GameObject ticket_eff)
	{
		//パーティクルシステム取得
		ParticleSystem ps	= ticket_eff.GetComponentInChildren<ParticleSystem>();
		
		// Plays one sound, waits 1.8 s and plays a second, then hides the ticket that was used.
		SoundManager sound_mgr = Singleton<SoundManager>.GetInstance();
		sound_mgr.PlaySE(eSound.HANETOBASHI);
		yield return new WaitForSeconds(1.8f);
		sound_mgr.PlaySE(eSound.KYOUKA_3);
		//チケットの使用前のチケット消しとく
		m_use_ticket.Ticket.SetActive(false);
		// The sprite name is the current ticket count as text (3 becomes "3"), so the atlas needs
		// a sprite named for each count.
		m_ticket_num.spriteName = DataManager.user.ex_ticket.ToString();
		// Waits one frame at a time until the effect's particles finish before mission info is
		// requested.
		while ( ps.isPlaying ) {
			yield return 0;
		}
		mode = LobbyRandomManager.eLobbyRandomMode.ReqMissionInfo;
	}
}
