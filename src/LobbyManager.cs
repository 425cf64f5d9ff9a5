/*
 * Drives a multiplayer battle lobby screen as a per-frame state machine over eMode. After Start
 * finishes its setup and sets m_init, Update opens the lobby socket, pings it while connected, and
 * steps through exit, standby, battle-info, mission-info and header states until it changes scene
 * to Battle or back to the previous scene. Button handlers, the Receive methods that take lobby
 * packets, the HTTP callbacks and the ticket effect coroutine all move things forward by writing
 * the shared mode field. Each LobbyPlayer in m_player_list is a slot keyed by its room user
 * number, and packets are matched to slots by that number or by room_user_data_id.
 */
using UnityEngine;
using System.Collections;

public class LobbyManager : MonoBehaviour
{
    /// <summary>
    /// States of the lobby flow, stepped by Update. A field of this type starts at InitSocket
    /// because that is the first member, value zero. Req states do their work in one frame and move
    /// on. Wait states idle or poll until a callback, packet handler or check moves them on. Finish
    /// is terminal, and nothing in Update acts on it.
    /// </summary>
    private enum eMode
    {
        InitSocket,
        WaitSocket,         // 接続待ち
        Room,               // ルーム中
        ReqExit,            // 退室
        WaitExit,
        ReqPreStandby,      //待機（通信前）
        WaitPreStandby,
        ReqStandby,         // 待機（通信）
        WaitStandby,
        ReqBattleInfo,      // リクエスト：バトル情報取得
        WaitBattleInfo,     // レスポンス： 〃
        ReqMissionInfo,      // リクエスト：ミッション情報リフレッシュ
        WaitMissionInfo,     // レスポンス： 〃
        ReqChat,
        WaitChat,
        ReqHeaderProcess,   // リクエスト：ヘッダー情報リフレッシュ
        Next,               // 次へ
        Exit,

        Finish,
    }

    //input field of chat
    [SerializeField] public UIInput m_input;
    //input field labels
    [SerializeField] public UILabel m_dummy_text;
    //message letter count ex "1/20"
    [SerializeField] public UILabel lblChatText;
    /// <summary>
    /// Shows the chat counter that UpdateChatText builds from lblChatText's length.
    /// </summary>
    [SerializeField] public UILabel lblChatTextLength;
    //member list
    [SerializeField] public LobbyPlayer[] m_player_list;
    //for recording button
    [SerializeField] public GameObject m_MovieRecCtr;
    //host display/hidden
    [SerializeField] public GameObject HostMark;
    //battle start button
    [SerializeField] public GameObject BattleStartBtn;
    //wating for start
    [SerializeField] public GameObject HostWaitMessage;
    //start message tab showing
    [SerializeField] public GameObject StartTab;
    [SerializeField] public GameObject ShareBtn;
    [SerializeField] public GameObject s_panel_dialog;
    [SerializeField] public UILabel m_stamina;
    //label for stage name
    [SerializeField] public UILabel m_stage_name;
    [SerializeField] public UILabel m_stage_name_bg;
    [SerializeField] public UILabel m_lobby_id;
    [SerializeField] public UILabel m_lobby_pass;
    [SerializeField] BgSkyTexture m_Bg;
    [SerializeField] public GameObject m_Header;

    /// <summary>
    /// Set only at the end of Start. Until then Update does nothing and tab clicks play no sound.
    /// </summary>
    private bool m_init = false;

    /// <summary>
    /// Seconds since the last accepted chat send, grown each frame in UpdateChatText.
    /// OnClickChatEnter needs at least 3.0, so the first message can go only 3 seconds after setup
    /// ends.
    /// </summary>
    private float m_chat_timer = 0.0f;
    /// <summary>
    /// Room user number of the selected member tab, set in OnClickMemberParty and read by
    /// GetTabIndex and TabDispChange.
    /// </summary>
    private int m_tab_active_index = 1;

    private eMode mode;

    /// <summary>
    /// Seconds until the next lobby ping. Reset to zero on entering Room, so the first ping goes
    /// out on the next frame.
    /// </summary>
    private float pingCounter = 0.0f;

    /// <summary>
    /// Recomputed on each ping reply. Decides host-only steps such as the battle/draw_eneset
    /// request and the exit confirmation.
    /// </summary>
    private bool isHost = false;

    /// <summary>
    /// Copy-ID notice dialog from OnClickCopy, closed by ReceiveBattleStandby if it is still open.
    /// </summary>
    private DialogDesc m_dialog;

    /// <summary>
    /// Counts refreshed by UpdateMemberCnt: entered slots and slots whose m_init is set.
    /// </summary>
    private int m_member_cnt = 0;
    private int m_ready_cnt = 0;
    /// <summary>
    /// Ex campaign data for the room's area, looked up in Awake. When not null, the lobby shows a
    /// ticket instead of stamina and several branches below take the ex path.
    /// </summary>
    private QuestExCampaignInfo m_ex_info;

    /// <summary>
    /// Ticket item the effect is attached to at battle start in ex mode. TicketEffectWait hides its
    /// Ticket object.
    /// </summary>
    public TreasureExTicketItemInfo m_use_ticket = null;
    public GameObject m_ex_ticket_label;
    public GameObject m_stamina_label;
    /// <summary>
    /// Area of the room's quest, set in Start. Its is_lock flag decides the host exit confirmation
    /// and whether a master disconnect dissolves a non-ex lobby.
    /// </summary>
    private BattleAreaInfo m_area_info = null;

    public UnitDetailWindowController m_unit_detail = null;
    /// <summary>
    /// Holds the room_user_data_id of the member whose unit detail is open, or 0.
    /// ReceivePlayerClose compares it with the leaving member, and CloseHeroDetail resets it.
    /// </summary>
    public long m_detail_open_user_id = 0;

    private SceneManager m_scene_mgr;
    private LobiManager m_lobi_mgr;
    private MissionDataManager m_mission_mgr;

    /// <summary>
    /// Holds the first LobbyManager to run Awake; later instances leave it unchanged.
    /// </summary>
    static LobbyManager _inst = null;
    public static LobbyManager Get() { return _inst; }

    public int GetTabIndex() { return m_tab_active_index; }

    /// <summary>
    /// Wires the back button to OnClickReturn, numbers the slots, caches managers and hides
    /// host-only UI until a ping reply decides the host. Fade-in is turned off here and turned back
    /// on near the end of Start.
    /// </summary>
    void Awake()
    {
        if (_inst == null)
        {
            _inst = this;
        }
        ApePlugin.ButtonInterface.SetBackBtnCallback(OnClickReturn);

        //init player list event
        for (int i = 0; i < m_player_list.Length; i++)
        {
            // Slot i gets room user number i+1, so index 0 is user 1. Every packet match by room
            // user number relies on this mapping.
            m_player_list[i].Init(i + 1, this);
        }

        m_scene_mgr = Singleton<SceneManager>.GetInstance();
        m_mission_mgr = Singleton<MissionDataManager>.GetInstance();

        BattleStartBtn.SetActive(false);
        HostWaitMessage.SetActive(false);
        HostMark.SetActive(false);

        m_MovieRecCtr.SetActive(false);      
        m_ex_info = DataManager.@field.GetExArea(DataManager.room.area_mst_id);
        // Selects the StartTab tab. m_init is still false, so no click sound plays.
        OnClickMemberParty(StartTab);

        if (DataManager.isReview())
        {
            ShareBtn.SetActive(false);
        }

        //initial fade-in is disabled
        Singleton<SceneManager>.GetInstance().EnableFadeIn(false);
    }

    /// <summary>
    /// Runs as a coroutine. It waits for the sky background, then fills the labels for quest,
    /// stamina or ticket, room ID and password, and sets up recording. Finally it enables fade-in
    /// and waits for the scene change to finish before setting m_init, which lets Update start the
    /// socket.
    /// </summary>
    IEnumerator Start()
    {
        HeaderController.createInstance( m_Header );
        LobbyPacketManager.Get().SetRandomLobbyMode(false);

        // Yields one frame at a time until the background reports it is set.
        while (!m_Bg.IsSetBg())
        {
            yield return null;
        }

        //init player list event
        for (int i = 0; i < m_player_list.Length; i++)
        {
            m_player_list[i].Init(i + 1, this);
        }

        OnClickMemberParty(StartTab);

        var info = DataManager.worldInfo.GetQuestInfo(DataManager.room.quest_mst_id);
        m_area_info = DataManager.worldInfo.GetAreaInfo(info.area_mst_id);
        // Ex areas show the ticket label. Others show the stamina label with the cost computed
        // from the quest by FieldComm.GetBattleStamina.
        if ((m_ex_info) != null)
        {
            m_ex_ticket_label.SetActive(true);
            m_stamina_label.SetActive(false);
        }
        else
        {
            m_ex_ticket_label.SetActive(false);
            m_stamina_label.SetActive(true);
            int need_stamina = FieldComm.GetBattleStamina(info);
            m_stamina.text = need_stamina.ToString();
        }
        m_stage_name.text = info.detail.quest_name;
        m_stage_name_bg.text = info.detail.quest_name;
        m_lobby_id.text = CommonUtil.GetMyIdString(DataManager.room.my_id);
        // The password is passed through SupplyNumberLength with length 3 before display.
        m_lobby_pass.text = InputUtil.SupplyNumberLength(DataManager.room.pass.ToString(), 3);
        m_lobi_mgr = Singleton<LobiManager>.GetInstance();
        // The recording type starts cleared each time the lobby opens. The toggle is shown only
        // when the device reports recording as supported.
        m_lobi_mgr.RecType = eLobiRecType.None;
        if (Singleton<LobiManager>.GetInstance().IsRecSupported())
        {
            m_MovieRecCtr.SetActive(true);
            var ctr = m_MovieRecCtr.GetComponent<MovieRecordToggleController>();
            ctr.Init();
            ctr.Refresh(false);
        }

        Singleton<SceneManager>.GetInstance().EnableFadeIn(true);
        // m_init stays false while the scene change is running, so no socket traffic starts in the
        // middle of the transition.
        while (Singleton<SceneManager>.GetInstance().isChangeScene)
        {
            yield return null;
        }
        m_init = true;
    }

    /// <summary>
    /// Clears the recording type unless the scene manager reports Battle as the current scene. A
    /// recording choice made in the lobby therefore carries into the battle but into no other
    /// scene.
    /// </summary>
    void OnDestroy()
    {
        if (m_scene_mgr != null)
        {
            string scene = m_scene_mgr.getCurrentScene();

            if (scene != "Battle")
            {
                m_lobi_mgr.RecType = eLobiRecType.None;
            }

        }
    }

    /// <summary>
    /// Leaves only from Room, and only when at least one slot is entered and the ready count
    /// reaches the member count. For example, 3 entered slots with 3 initialized slots pass, while
    /// 3 with 2 do not. A host with other members present first gets a confirmation dialog when the
    /// area is ex or locked, and mode becomes ReqExit only on a positive answer; in all other cases
    /// ReqExit is set at once.
    /// </summary>
    public void OnClickReturn()
    {
        UpdateMemberCnt();
        if (m_member_cnt > 0 && m_ready_cnt >= m_member_cnt) //don't allow send req exit if any member not ready
        {
            if (mode == eMode.Room)
            {
                Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);

                if (m_member_cnt > 1 && isHost)
                {
                    if (m_ex_info != null)
                    {
                        MessageHandle.Handle(eMessageCode.BattleLobbyHostExitConfirm, (result) =>
                        {
                            if (result)
                            {
                                mode = eMode.ReqExit;
                            }
                        });
                        // Returning here keeps mode in Room while the dialog is open; its callback
                        // sets ReqExit later.
                        return;
                    }

                    if (m_area_info.is_lock)
                    {
                        MessageHandle.Handle(eMessageCode.BattleLobbyHostExitConfirm, (result) =>
                        {
                            if (result)
                            {
                                mode = eMode.ReqExit;
                            }
                        });
                        return;
                    }
                }

                mode = eMode.ReqExit;
            }
        }
    }

    /// <summary>
    /// Moves Room to ReqPreStandby and is ignored in any other mode, so repeated clicks start
    /// nothing extra.
    /// </summary>
    public void OnClickReady()
    {
        if (mode == eMode.Room)
        {
            mode = eMode.ReqPreStandby;
        }
    }

    /// <summary>
    /// Sends the typed line as a lobby voice packet stamped with the current Unix time. The timer
    /// is reset before the empty check, so pressing with empty text still starts a new 3-second
    /// wait.
    /// </summary>
    public void OnClickChatEnter()
    {
        if (mode != eMode.Room)
        {
            return;
        }
        if (m_chat_timer < 3.0f)
        {
            return;
        }
        m_chat_timer = 0.0f;

        if (mode == eMode.Room)
        {
            long now = TimeUtil.GetUnixtime(TimeUtil.Now);
            if (lblChatText.text.Length > 0)
            {
                LobbyPacketManager.Get().SendLBVoice(lblChatText.text, now);
                // Clearing the label lets UpdateChatText show the placeholder again when the input
                // is not focused.
                lblChatText.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Works only in Room. Copies the room ID to the clipboard and keeps the notice dialog in
    /// m_dialog so battle start can close it.
    /// </summary>
    void OnClickCopy()
    {
        if (mode != eMode.Room)
        {
            return;
        }
        Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_1);
        NativePlugin.SetTextToClipboad(DataManager.room.my_id.ToString());
        m_dialog = MessageHandle.Handle(eMessageCode.BattleCopyId);
    }

    void OnClickShare()
    {
        SharePopup.Create(s_panel_dialog, m_stage_name.text, isHost);
    }

    /// <summary>
    /// The sender's name is matched against each slot's tab object name. The match becomes active
    /// and its room user number goes into m_tab_active_index, and every other slot is set inactive.
    /// If no name matches, all tabs go inactive and the index keeps its old value.
    /// </summary>
    public void OnClickMemberParty(GameObject sender)
    {
        if (m_init == true)
        {
            Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);
        }
        //TabActiveを呼ぶ
        foreach (var lb in m_player_list)
        {
            bool b_active = false;
            if (lb.GetTabObjectName() == sender.name)
            {
                m_tab_active_index = lb.GetRoomUserNo();
                b_active = true;
            }

            lb.SetTabActive(b_active);
            SetPlayerEmpty(lb, b_active);
        }
    }

    void SetPlayerEmpty(LobbyPlayer pl, bool b_sender)
    {
        if (b_sender)
        {
            if (pl.GetLobbyStatus() == LobbyPlayer.eLobbyPlayerStatus.Exit)
            {
                return;
            }
            if (pl.GetLobbyStatus() == LobbyPlayer.eLobbyPlayerStatus.NotEntry)
            {
                return;
            }
        }
    }

    //通信処理

    //ソケットタイマアップデート
    void UpdateSocket()
    {
        // No ping is sent before the socket is open or once leaving has begun. In every other mode
        // a closed socket forces Exit. An open socket sends a ping whenever the countdown reaches
        // zero, then restarts the countdown at BattleDefine.PingTime.
        if (mode == eMode.InitSocket
        || mode == eMode.WaitSocket)
        {
            return;
        }
        if (mode == eMode.Exit)
        {
            return;
        }
        if (mode == eMode.Finish)
        {
            return;
        }
        if (Singleton<NetworkManager>.GetInstance().IsOpenSocket())
        {
            this.pingCounter -= Time.deltaTime;
            if (this.pingCounter <= 0f)
            {
                this.pingCounter = BattleDefine.PingTime;
                LobbyPacketManager.Get().SendLobbyPing();
            }
        }
        else
        {
            mode = eMode.Exit;
        }
    }

    /// <summary>
    /// Refreshes the counter and placeholder each frame and advances the chat cooldown.
    /// </summary>
    void UpdateChatText()
    {
        // The counter shows length minus one, floored at 0. Text of length 3 shows 2/20, and an
        // empty label shows 0/20.
        int ln = lblChatText.text.Length - 1;
        if ( ln < 0 ) ln = 0;
        lblChatTextLength.text = ln +"/20";
        // The placeholder shows only when the input is unfocused and the label is empty.
        if (m_input.selected == false && lblChatText.text.Length <= 0)
        {
             m_dummy_text.gameObject.SetActive(true);
        }else{
             m_dummy_text.gameObject.SetActive(false);
        }
        m_chat_timer += Time.deltaTime;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing runs until Start has set m_init.
        if (m_init == false)
        {
            return;
        }

        SceneManager scene_mgr = Singleton<SceneManager>.GetInstance();

        // The socket check runs before the switch, so a dropped connection that sets Exit is
        // handled in this same frame.
        UpdateSocket(); 

        UpdateChatText();

        switch (mode)
        {
            case eMode.InitSocket:
                // Opening the socket waits for any scene change to finish.
                if (scene_mgr.isChangeScene)
                {
                    break;
                }
                LobbyPacketManager.Get().OpenSocket();
                mode = eMode.WaitSocket;
                break;
            case eMode.WaitSocket:
                if (Singleton<NetworkManager>.GetInstance().IsOpenSocket())
                {
                    mode = eMode.Room;
                    this.pingCounter = 0.0f;
                }
                else
                {
                    // A socket that reaches CLOSE while connecting ends the lobby through Exit.
                    // Any other state keeps waiting.
                    if (Singleton<NetworkManager>.GetInstance().GetSocketState() == eWebSocketState.CLOSE)
                    {
                        CloseHeroDetail();
                        mode = eMode.Exit;
                    }
                }
                break;
            case eMode.Room:
                LobbyPacketManager.Get().ReceiveSocket();
                break;
            case eMode.ReqExit:
                //退室通知
                LobbyPacketManager.Get().SendLobbyExit();
                // After the exit notice, mode goes to WaitStandby, which keeps pulling socket
                // packets each frame.
                mode = eMode.WaitStandby;
                break;
            case eMode.WaitExit:
                break;
            case eMode.ReqPreStandby:
                // Only the host calls battle/draw_eneset before standby. WaitPreStandby idles
                // until the callback sets ReqStandby on success, or shows the error and sets Exit.
                // Non-hosts go straight to ReqStandby.
                if (isHost)
                {
                    HttpBattleDrawEnesetReq param = new HttpBattleDrawEnesetReq();
                    param.room_data_id = DataManager.room.room_data_id;

                    WebAPIRequest.Request<WebAPIResponseBase>("battle/draw_eneset", param, (response) =>
                    {
                        if (!response.IsOk())
                        {
                            WebAPIResultHandle.Handle(response, null);
                            mode = eMode.Exit;
                        }
                        else
                        {
            			    mode = eMode.ReqStandby;
                        }
                    });
                    mode = eMode.WaitPreStandby;
                }
                else
                {
                    mode = eMode.ReqStandby;
                }
                break;
            case eMode.WaitPreStandby:
                break;
            case eMode.ReqStandby:
                //待機(戦闘開始(仮))
                LobbyPacketManager.Get().SendBattleStandby();
                // WaitStandby keeps receiving packets until ReceiveBattleStandby switches mode to
                // ReqBattleInfo.
                mode = eMode.WaitStandby;
                break;
            case eMode.WaitStandby:
                LobbyPacketManager.Get().ReceiveSocket();
                break;
            case eMode.ReqBattleInfo:
                {
                    // The header fades in only outside ex mode.
                    if (m_ex_info == null)
                    {
                        HeaderController.GetInstance().FadeIn();
                    }
                    // Mode changes before the request is sent so this case runs only once; the
                    // response callback moves it on.
                    mode = eMode.WaitBattleInfo;
                    HttpBattleInfoReq param = new HttpBattleInfoReq();
                    param.room_data_id = DataManager.room.room_data_id;
                    param.area_mst_id = DataManager.room.area_mst_id;
                    param.quest_mst_id = DataManager.room.quest_mst_id;
                    WebAPIRequest.Request<daBattleInfo>("battle/quest_unit", param, (response) =>
                    {
                        var responseBase = response as daBattleInfo;
                        if (responseBase.IsOk())
                        {
                            // In ex mode the ticket effect plays on m_use_ticket, and
                            // TicketEffectWait sets ReqMissionInfo when the effect ends. Otherwise
                            // stamina updates stop and mission info is requested at once.
                            if (m_ex_info != null)
                            {
                                var setEff = Instantiate(Resources.Load("Effect/Prefabs/CmnEff_challenge_ticket")) as GameObject;
                                setEff.transform.parent = m_use_ticket.gameObject.transform;
                                setEff.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                                setEff.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                                StartCoroutine(TicketEffectWait(setEff));
                            }
                            else
                            {
                                HeaderController.GetInstance().StopStaminaUpdate();
                                mode = eMode.ReqMissionInfo;
                            }
                        }
                        else
                        {
                            // On failure the error dialog is shown, and Exit is set from its
                            // callback. Until then the lobby stays in WaitBattleInfo.
                            WebAPIResultHandle.Handle((eWebAPIResultCode)responseBase.result, responseBase.err_msg, (result) =>
                            {
                                mode = eMode.Exit;
                            });
                        }
                    });
                }
                break;
            case eMode.WaitBattleInfo:
                break;
            case eMode.ReqMissionInfo:
                // Requests the mission list with false, then WaitMissionInfo polls IsDataReady
                // each frame.
                m_mission_mgr.RequestListFromServer( false );
                mode = eMode.WaitMissionInfo;
                break;
            case eMode.WaitMissionInfo:
                if (m_mission_mgr.IsDataReady())
                {
                    mode = eMode.ReqHeaderProcess;
                }
                break;
            case eMode.ReqHeaderProcess:
                HeaderController.GetInstance().ReqUpdateProcess();
                mode = eMode.Next;
                break;
            case eMode.Next:
                // Outside ex mode, the scene change waits while the header reports an update in
                // progress. The return leaves Update for this frame.
                if (m_ex_info == null && HeaderController.GetInstance().IsUpdate())
                {
                    return;
                }
                scene_mgr.ChangeScene( "Battle", null );
                mode = eMode.Finish;
                // Lifts the block set by ReceiveBattleStandby once the change to Battle has been
                // requested.
                Singleton<SceneManager>.GetInstance().SetBlock(false);
                break;
            case eMode.Exit:
                // Counts entered slots before closing the socket. With one or none left, the
                // lobby-deletion dialog is shown and its callback returns to the previous scene;
                // with more, the return is immediate. Mode becomes Finish first, so this case runs
                // once.
                int cnt = 0;
                foreach (var pl in m_player_list)
                {
                    if (pl.IsEntry())
                    {
                        cnt++;
                    }
                }
                Singleton<SceneManager>.GetInstance().SetBlock(false);

                LobbyPacketManager.Get().CloseSocket();
                mode = eMode.Finish;

                if (cnt <= 1)
                {
                    MessageHandle.Handle(eMessageCode.BattleDeleteLobbyConfirm, (result) =>
                    {
                        // 回線が落ちても BattleDeleteLobbyConfirmDialog で戻る
                        scene_mgr.ChangeScene( scene_mgr.getPrevScene(), null );
                    });
                }
                else
                {
                    Singleton<SceneManager>.GetInstance().ChangeScene( scene_mgr.getPrevScene(), null );
                }
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Each slot whose room user number appears in user_data is updated with that player's data and
    /// a host flag; slots not listed stay as they are. isHost is then set by comparing this
    /// client's room_user_data_no with host_room_user_no, and the host mark, start button and wait
    /// message follow it.
    /// </summary>
    public void ReceivePingPacket( LobbyPingRetPacket packet )
    {
        //プレイヤーごとの状態を反映
        if (packet.user_data != null)
        {
            foreach (LobbyPlayer lpl in this.m_player_list)
            {
                foreach (PacketLobbyPlayerData pl in packet.user_data)
                {
                    if (lpl.GetRoomUserNo() == pl.room_user_no)
                    {
                        bool b_host = false;
                        if (pl.room_user_no == packet.host_room_user_no)
                        {
                            b_host = true;
                        }
                        else
                        {
                            b_host = false;
                        }
                        lpl.UpdateInfo(packet.GetPlayerData(lpl.GetRoomUserNo()), b_host);
                        break;
                    }
                }
            }
        }

        if(DataManager.room.room_user_data_no == packet.host_room_user_no){
            isHost = true;
        }else{
            isHost = false;
        }

        if ( isHost )
        {
            HostMark.SetActive( true );
            BattleStartBtn.SetActive( true );

            HostWaitMessage.SetActive( false );
        }
        else
        {
            HostMark.SetActive( false );
            BattleStartBtn.SetActive( false );

            HostWaitMessage.SetActive( true );
        }
    }

    /// <summary>
    /// A coroutine for a join packet. It finds the slot with the joining room user number, plays
    /// its enter effect, fills it with the packet's data as non-host, and sends SendLbDeck with
    /// that member's room_user_data_id and number.
    /// </summary>
    public IEnumerator ReceivePlayerEnter( LobbyEnterRetPacket packet )
    {
        foreach (LobbyPlayer pl in this.m_player_list)
        {
            if (pl.GetRoomUserNo() == packet.user_data.room_user_no)
            {
                StartCoroutine(pl.EnterSEPlay());

                if (packet.user_data != null)
                {
                    while(pl == null)
                    {
                        yield return null;
                    }
                    pl.UpdateInfo(packet.user_data, false);
                    TabDispChange(pl.GetRoomUserNo(), false);

                    LobbyPacketManager.Get().SendLbDeck( pl.GetUserData().room_user_data_id, pl.GetRoomUserNo() );
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Handles a disconnect. If the closed uid is the room master's, the lobby dissolves: always in
    /// ex mode, otherwise only when the area is locked. Dissolution sets ReqExit, closes any unit
    /// detail and shows a dialog whose callback returns to the previous scene. Separately, the
    /// entered slot with the packet's room_user_data_id is emptied, a leave sound plays, and the
    /// detail window closes if it belonged to that member.
    /// </summary>
    public void ReceivePlayerClose( CloseRetPacket packet )
    {
        if ( m_ex_info == null )
        {
            if ( m_area_info.is_lock == true )
            {
                if ( packet.uid == DataManager.room.master_uid )
                {
                    mode = eMode.ReqExit;

                    CloseHeroDetail();

                    MessageHandle.Handle( eMessageCode.BattleLobbyDissolution , ( result ) =>
                    {
                        //解散ダイアログの「OK」か規定回数以上の通信失敗時に戻る
                        Singleton<SceneManager>.GetInstance().ChangeScene( Singleton<SceneManager>.GetInstance().getPrevScene() );
                    });

                }
            }
        }
        else
        {
            if (packet.uid == DataManager.room.master_uid)
            {
                mode = eMode.ReqExit;

                CloseHeroDetail();

                MessageHandle.Handle(eMessageCode.BattleLobbyDissolution, (result) =>
                {
                    //解散ダイアログの「OK」か規定回数以上の通信失敗時に戻る
                    Singleton<SceneManager>.GetInstance().ChangeScene(Singleton<SceneManager>.GetInstance().getPrevScene());
                });
            }
        }

        foreach (LobbyPlayer pl in this.m_player_list)
        {
            if (pl.IsEntry()
            && pl.GetUserData().room_user_data_id == packet.room_user_data_id)
            {
                pl.UpdateInfo(null, false);
                TabDispChange(pl.GetRoomUserNo(), true);

                Singleton<SoundManager>.GetInstance().PlaySE(eSound.CUTIN_CHARA_OUT);

                if ( packet.room_user_data_id == m_detail_open_user_id )
                {
                    CloseHeroDetail();
                }

                break;
            }
        }
    }

    /// <summary>
    /// Shows a chat line over the speaker's slot, matched by room user number, with an attack
    /// motion and a sound. Packets for numbers with no slot are ignored.
    /// </summary>
    public void ReceiveLbVoice( LbVoiceRetPacket packet )
    {
        foreach (LobbyPlayer pl in this.m_player_list)
        {
            if (pl.GetRoomUserNo() == packet.room_user_no)
            {
                pl.SetChatText(packet.lb_voice_data.voice);
                pl.PlayMotion(eUnitMotion.AttackNormal);

                Singleton<SoundManager>.GetInstance().PlaySE(eSound.CUTIN_WORD_IN);

                break;
            }
        }
    }

    /// <summary>
    /// Sets the scene manager's block, which Next or Exit lifts later. It then closes the copy
    /// dialog and any unit detail, and calls StartBattle on every slot. Mode becomes ReqBattleInfo,
    /// so Update fetches battle data on its next run.
    /// </summary>
    public void ReceiveBattleStandby(BattleStandbyRetPacket packet)
    {
        Singleton<SceneManager>.GetInstance().SetBlock(true);
        Singleton<SoundManager>.GetInstance().PlaySE(eSound.BATTLE_START);

        if (m_dialog != null)
        {
            m_dialog.ReqClose();
            m_dialog = null;
        }

        CloseHeroDetail();

        //バトル情報取得
        mode = eMode.ReqBattleInfo;

        foreach (var player in m_player_list)
        {
            player.StartBattle();
        }
    }

    /// <summary>
    /// A coroutine for a deck reply. Slots without user data are skipped. The first slot matching
    /// both room user number and room_user_data_id receives the deck unit list, so a reply whose
    /// room_user_data_id no longer matches the slot's member is dropped.
    /// </summary>
    public IEnumerator RecieveDeckPacket(LbDeckDataRetPacket packet)
    {
        foreach (LobbyPlayer pl in this.m_player_list)
        {
            while(pl == null)
			{
				yield return null;
			}
			if( pl.m_user_data == null )
			{
				continue;
			}
            if (pl.GetRoomUserNo() == packet.room_user_no
            && pl.GetUserData().room_user_data_id == packet.room_user_data_id)
            {
                pl.UpdateDeckInfo(packet.deck_unit_data_list);
                break;
            }
        }
    }

    /// <summary>
    /// Recounts from zero. m_member_cnt counts entered slots and m_ready_cnt counts slots with
    /// m_init set, each checked on its own.
    /// </summary>
    public void UpdateMemberCnt()
    {
        m_member_cnt = 0;
        m_ready_cnt = 0;
        foreach (var pl in m_player_list)
        {
            if(pl.IsEntry())
            {
                m_member_cnt++;
            }

            if ( pl.m_init )
            {
                m_ready_cnt++;
            }
        }
    }

    void TabDispChange(int user_no, bool b_disp)
    {
        if (m_tab_active_index == user_no)
        {
            foreach (var pl in m_player_list)
            {
                if (pl.GetRoomUserNo() == user_no)
                {
                }
            }
        }
    }

    /// <summary>
    /// Destroys the open unit detail window, if there is one, and resets m_detail_open_user_id to
    /// 0. With no window it does nothing.
    /// </summary>
    void CloseHeroDetail()
    {
        if ( m_unit_detail != null )
        {
            m_detail_open_user_id = 0;

            foreach( LobbyPlayer lpl in this.m_player_list )
            {
                if( lpl.m_user_data != null && lpl.m_user_data.uid == DataManager.user.uid )
                {
                }
            }

            Object.DestroyObject( m_unit_detail.gameObject );
        }
    }

    /// <summary>
    /// Plays a sound, waits 1.8 seconds, plays a second sound and hides the ticket. It then yields
    /// one frame at a time until the effect's particle system stops. Only then does mode become
    /// ReqMissionInfo, so the move to Battle waits for the whole effect.
    /// </summary>
    IEnumerator TicketEffectWait(GameObject ticket_eff)
    {
        var ps = ticket_eff.GetComponentInChildren<ParticleSystem>();
        Singleton<SoundManager>.GetInstance().PlaySE(eSound.HANETOBASHI);
        yield return new WaitForSeconds(1.8f);
        Singleton<SoundManager>.GetInstance().PlaySE(eSound.KYOUKA_3);
        m_use_ticket.Ticket.SetActive(false);
        while (ps.isPlaying)
        {
            yield return null;
        }

        mode = eMode.ReqMissionInfo;
        yield break;
    }
}
