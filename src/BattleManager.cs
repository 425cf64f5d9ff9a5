/*
 * Runs one battle scene as a per-frame state machine: Update moves curSeq through loading master
 * data and asset bundles, waiting for the start signal, the opening goal event, the fight, a
 * slowed clear sequence and the result request, then changes scene. Other components call the
 * public Exec*, Ready*, Register* and Find* methods, so the sequence, the unit lists and the time
 * scale are state they all share. Socket traffic and pings run each frame until the sequence
 * passes ConnectionEnd, and stalled multi-player loading is timed out. The class also keeps
 * mission progress, time-penalty counts and passive-skill regeneration links that feed the result
 * request.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Kayac.Lobi.SDK;

/// <summary>
/// バトルで必要な情報を保持するクラス
/// </summary>
public class BattleManager : MonoBehaviour
{
	/// <summary>
	/// 倍速数の上限
	/// </summary>
	private const int TimeScaleMax = 3;

	/// <summary>
	/// 終了状態
	/// </summary>
	public enum eEndFlag
	{
		/// <summary>
		/// Each value is a bit position: ExecBattleEnd sets 1 &lt;&lt; value in battleEndFlag, so
		/// ResultComm is bit 1 and ClearEvent is bit 2, and UpdateResult moves on only when both
		/// are set (value 3).
		/// </summary>
		ResultComm = 0,
		ClearEvent = 1,
	}
	
	/// <summary>
	/// フロー
	/// </summary>
	public enum eSeq
	{
		/// <summary>
		/// Member order matters: UpdateNetwork compares with &lt;= ConnectionEnd and
		/// checkLoadingTimeOut with &lt; WaitStart, so moving or inserting a value changes which
		/// phases keep the socket alive or can time out.
		/// </summary>
		DebugSelect,		// デバック用選択
		Init,				// 初期化
        WaitTutorialInfo,   // チュートリアル用の情報待ち
		WaitStageInfo,		// ステージ情報開始待ち
		WaitRetry,			// マスターデータで認証エラーが出た時のリトライ処理
		WaitResources,		// リソース待ち
		WaitStart,			// スタート待ち
		WaitFail,			// 失敗待ち
		UserView,			// ユーザー名表示
		StageView,			// ステージ説明
		Battle,				// バトル
		BattleWaitContinue,	// バトルコンテニュー
		PreResult,			// リザルト演出直前

		/// <summary>
		/// Alias for PreResult, so PreGameOver takes the value after it; every phase up to and
		/// including PreResult still receives socket data and sends pings.
		/// </summary>
		ConnectionEnd = PreResult,
		PreGameOver,		// ゲームオーバー直前
		GameOver,			// ゲームオーバー
		Result,				// リザルト
		ErrorDialog,        // エラーダイアログ
		ErrorDialogWait,    // エラーダイアログ表示待ち
		Next,
	}
	
	/// <summary>
	/// Phase read by Update; change it only through SetSequence so the lock on Next holds.
	/// </summary>
	private eSeq curSeq = eSeq.Init;
	private List<UnitController> playerUnitList;
	private List<UnitController> enemyUnitList;
	private List<UnitController> allUnitList;

    /// <summary>
    /// Status sent with every ping; it stays Init until the opening event ends, then becomes
    /// Battle.
    /// </summary>
    private eBattleUserStatus pingStatus;
	/// <summary>
	/// Awake sets this to 0, so after Awake the first ping goes out one full PingTime after network
	/// updates begin.
	/// </summary>
	private float pingCounter = BattleDefine.PingTime;
	private float commonCounter;
	private float battleTime;
	private bool isMulti;
    /// <summary>
    /// Pending resource request count taken when WaitResources starts; the denominator of the
    /// loading bar.
    /// </summary>
    private int reqResourceNum;
    /// <summary>
    /// Bitmask of eEndFlag bits, reset to 0 in InitResult.
    /// </summary>
    private int battleEndFlag;
    public InputController inputController;
    public BattleTutorial battleTutorial;
    private DialogChecker dialogChecker = new DialogChecker();

    /// <summary>
    /// Queue of effect bundle paths still to load; null means the first ready frame of
    /// WaitStageInfo has not run yet, and InitStageInfo resets it so a retry starts over.
    /// </summary>
    List<string> effectReadList;
    /// <summary>
    /// Queue size when it was filled, kept for the batch size and the progress ratio.
    /// </summary>
    int effectReadListNum;

    /// <summary>
    /// Seconds spent in the current phase for the multi-player loading timeout.
    /// </summary>
    float seqTime = 0f;
    eSeq lastSeq = eSeq.Init;
    public GameObject battleRoot;

    /// <summary>
    /// Dead count shown by InterfaceManager; reset to 0 in Awake and on continue.
    /// </summary>
    public int m_sAllDeadNum = 0;

    public List<int> m_CacheFlagList = new List<int>();

    /// <summary>
    /// Missions tracked on the client; built in Awake only when the mission manager exists, updated
    /// by the Mission* methods and passed to CreateBattleResultReq.
    /// </summary>
    List<MissionClient> m_pMissionClients;
    int m_sMissionMaxCombo;
    int m_sMissionUsedMana;

    /// <summary>
    /// When false, the IteratePenaltyTime_* methods stop counting deaths toward the time penalty.
    /// </summary>
    bool m_bAllowTimePenalty = true;
    BattleTime m_pBattleTime = new BattleTime();

    /// <summary>
    /// Pending delayed BGM start, kept so PlayBGM and StopBGM can cancel it.
    /// </summary>
    Coroutine bgmDelayCoroutine;

    /// <summary>
    /// Instance returned by Get; only the first BattleManager to wake sets it.
    /// </summary>
    private static BattleManager _inst = null;

    //---
    public eSeq getCurSeq()
    {
        return curSeq;
    }
    public static BattleManager Get()
    {
        return _inst;
    }

    public GameObject BattleRoot { get { return battleRoot; } }
    public GameObject PlayerRoot { get; set; }
	public GameObject EnemyRoot { get; set; }
	public GameObject BulletRoot { get; set; }
	public GameObject EffectRoot { get; set; }
	public GameObject StageRoot { get; set; }
	public GameObject ObjectRoot { get; set; }
    public GameObject UiRoot { get; set; }

    public BattleTime getBattleTime()
    {
        return m_pBattleTime;
    }

    void Awake()
    {
        if(_inst == null)
        {
            _inst = this;
        }

        SetSequence( eSeq.Init );
		playerUnitList = new List<UnitController>();
		enemyUnitList = new List<UnitController>();
		allUnitList = new List<UnitController>();
		pingStatus = eBattleUserStatus.Init;
		pingCounter = 0.0f;
        battleTutorial = new BattleTutorial();
        m_sAllDeadNum = 0;
        if(InterfaceManager.Get() != null)
        {
            InterfaceManager.Get().setDeadCount(m_sAllDeadNum);
        }
        m_bAllowTimePenalty = true;//最初はペナルティを行う
        m_pBattleTime = new BattleTime();//初期状態を設定する

        m_sMissionMaxCombo = 0;
        if(Singleton<MissionDataManager>.GetInstance() != null)
        {
            List<daMission> pTemp = Singleton<MissionDataManager>.GetInstance().GetMissionList();
            m_pMissionClients = new List<MissionClient>();
            for (int i = 0; i < pTemp.Count; i++)
            {
                // Only patterns that MissionClient marks for the client get a progress object;
                // others are left out of the list sent with the result.
                if(MissionClient.isMissionShouldBeClient((daMission.ePattern)pTemp[i].sMission_pattern_mst_id))
                {
                    MissionClient pNewMission = new MissionClient();
                    pNewMission.CreateFromDaMission(pTemp[i]);
                    m_pMissionClients.Add(pNewMission);
                }
            }
            
            if(DLEF.Mission)
            {
                Debug.Log("--[BATTLE-MISSION] NUM: " + m_pMissionClients.Count);
            }
        }
        else
        {
            Debug.LogError("--[BattleManager] MissionManager is NULL!!", null);
        }
        
        //レンダリング最適化してるのでここに変更
        QualitySettings.vSyncCount = 1;
        // Frame rate stays capped at 30 in battle; OnDestroy and NextScene set the same value
        // again.
        Application.targetFrameRate = 30;

        // Container objects per category of battle object, all parented under battleRoot, which
        // must be assigned before Awake runs or the parenting below throws.
        PlayerRoot = new GameObject("PlayerRoot");
		EnemyRoot = new GameObject("EnemyRoot");
		BulletRoot = new GameObject("BulletRoot");
		EffectRoot = new GameObject("EffectRoot");
		StageRoot = new GameObject("StageRoot");
		ObjectRoot = new GameObject("ObjectRoot");
        UiRoot = new GameObject("UiRoot");
		
		PlayerRoot.transform.parent = BattleRoot.transform;
		EnemyRoot.transform.parent = BattleRoot.transform;
		BulletRoot.transform.parent = BattleRoot.transform;
		EffectRoot.transform.parent = BattleRoot.transform;
		StageRoot.transform.parent = BattleRoot.transform;
		ObjectRoot.transform.parent = BattleRoot.transform;
		UiRoot.transform.parent = BattleRoot.transform;
	}
	
	void Start()
	{
		// Shows the stage-info wait screen at 0 progress; UpdateWaitStageInfo raises it as data
		// arrives.
		InterfaceManager.Get().SetWaitScreen(BattleDefine.WaitScreenMsgStageInfo, 0.0f);

        m_CacheFlagList.Clear();
	}

    void OnDestroy()
    {
        // Capture is stopped only when recording was enabled and SceneManager does not report
        // BattleResult as the current scene.
        this.LobiRecBattleEnd();

        // Restores normal time and frame settings so a slowdown or pause from the battle does not
        // carry into the next scene.
        Time.timeScale = 1.0f;
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 30;
    }


	void Update()
	{
		// Scaled time spent in the current phase; SetSequence resets it to 0.
		commonCounter += GetDeltaTime();
		UpdateNetwork();

		// Phases with no case here (DebugSelect, WaitRetry, WaitFail, PreGameOver, Next) do no
		// per-frame work; they are left through dialog callbacks or public Exec* calls, and Next
		// is never left.
		switch( curSeq )
		{
		case eSeq.Init:
			UpdateInit();
			break;
        case eSeq.WaitTutorialInfo:
            UpdateWaitTutorialInfo();
            break;
		case eSeq.WaitStageInfo:
			UpdateWaitStageInfo();
			break;
		case eSeq.WaitResources:
			UpdateWaitResources();
			break;
		case eSeq.WaitStart:
			UpdateWaitStart();
			break;
		case eSeq.UserView:
			UpdateUserView();
			break;
		case eSeq.StageView:
			UpdateStageView();
			break;
		case eSeq.Battle:
			UpdateBattle();
			break;
		case eSeq.BattleWaitContinue:
			UpdateBattleWaitContinue();
			break;
		case eSeq.GameOver:
			UpdateGameOver();
			break;
		case eSeq.PreResult:
			UpdatePreResult();
			break;
		case eSeq.Result:
			UpdateResult();
			break;
        case eSeq.ErrorDialog:
            UpdateErrorDialog();
            break;
        case eSeq.ErrorDialogWait:
            break;
		}
        // Timeout check and tutorial step run every frame whatever the phase, after the phase
        // handler.
        checkLoadingTimeOut();
        battleTutorial.Exec();
	}

    //マルチ時タイムアウトチェック
    private void checkLoadingTimeOut()
    {
        // Counts as multi-player only when the quest is flagged multi and more than one user is in
        // the battle, so a multi quest entered alone is never timed out.
        bool isMultiBattle = false;
        if (DataManager.field != null && DataManager.room != null)
        {
            isMultiBattle = DataManager.worldInfo.GetQuestInfo(DataManager.room.quest_mst_id).is_multi && DataManager.battle.battle_user_info.Length > 1;
        }

        if (isMultiBattle)
        {
            // Only loading phases before WaitStart are timed, and each gets a full timeout because
            // the timer resets when curSeq changes. Example: with a 30 s limit, 20 s in
            // WaitStageInfo then 20 s in WaitResources does not fire.
            if (curSeq < eSeq.WaitStart)
            {
                // Unscaled time, so a time scale of 0 cannot stop the timeout.
                seqTime += Time.unscaledDeltaTime;
                if (lastSeq != curSeq)
                {
                    seqTime = 0.0f;
                    lastSeq = curSeq;
                }
                if (seqTime >= DataManager.config.battle_conf.loading_timeout_sec)
                {
                    // ErrorDialog is past WaitStart, so the next frame takes the else branch and
                    // resets the timer.
                    SetSequence(eSeq.ErrorDialog);
                }
            }
            else
            {
                seqTime = 0.0f;
            }
        }
    }

    /// <summary>
    /// 通信関連の更新
    /// </summary>
	void UpdateNetwork()
	{
		// No socket traffic happens before stage data loading starts.
		if( curSeq == eSeq.DebugSelect )
		{
			return;
		}
		
		if( curSeq == eSeq.Init )
		{
			return;
		}
        if (curSeq == eSeq.WaitTutorialInfo)
        {
            return;
        }

		// 通信は終了するまで継続
		if( curSeq <= eSeq.ConnectionEnd )
		{
			// 受信
			BattlePacketManager.Get().ReceiveSocket();
			
			// Subtracting instead of resetting carries leftover time over: if PingTime were 1 and
			// 1.2 s had built up, 0.2 s counts toward the next ping.
			pingCounter += GetDeltaTime();
			if( pingCounter >= BattleDefine.PingTime )
			{
				pingCounter -= BattleDefine.PingTime;
				BattlePacketManager.Get().SendPingPacket(pingStatus);
			}
			
			// A closed socket while socket play is on drops to solo mode; ExecSoloMode turns
			// SocketConnection off, so this fires once.
			if( Singleton<NetworkManager>.GetInstance().SocketConnection )
			{
				if( !Singleton<NetworkManager>.GetInstance().IsOpenSocket() )
				{
					ExecSoloMode();
				}
			}
		}
	}
	
	void UpdateInit()
	{
        // Waits while the change into this scene is still in progress.
        if (Singleton<SceneManager>.GetInstance().isChangeScene)
        {
            //プレロードシーン遷移中は遷移完了を待つ
            return;
        }

        TutorialManager tutorialManager = Singleton<TutorialManager>.GetInstance();

        if (tutorialManager.IsTutorial())
        {
            // Tutorial battles fetch room data first; UpdateWaitTutorialInfo calls InitStageInfo
            // once the tutorial leaves InitRoomInfo.
            battleTutorial.ReqRoomInfo();
            SetSequence(eSeq.WaitTutorialInfo);
        }
        else
        {
            InitStageInfo();
        }
	}
    void UpdateWaitTutorialInfo()
    {
        if (battleTutorial.GetMode() != BattleTutorial.eMode.InitRoomInfo)
        {
            InitStageInfo();
        }
    }

    /// <summary>
    /// チュートリアルのルームモデルのレスポンス受け取り後の処理
    /// チュートリアルバトルシーン開始直接の処理
    /// </summary>
    void InitStageInfo()
    {
        //データの初期化
        DataManager.InitBattleData();
        //ステージの情報取得開始
        SetSequence(eSeq.WaitStageInfo);
        // Clearing the queue makes UpdateWaitStageInfo redo its first-ready-frame work, which
        // matters when the retry dialog calls InitStageInfo again.
        effectReadList = null;
        effectReadListNum = 0;
    }

    /// <summary>
    /// 戦闘に必要なマスターデータを取得して初期化を完了させる
    /// </summary>
	void UpdateWaitStageInfo()
	{
		//読み込み完了まで待機
        //ユーザー情報取得
        if (DataManager.IsLoadBattleDataError())
        {
            // WaitRetry has no per-frame handler, so the battle waits until the dialog callback
            // runs InitStageInfo, which reloads data and returns to WaitStageInfo.
            SetSequence(eSeq.WaitRetry);
            MessageHandle.Handle(eMessageCode.FailToInitMasterData, delegate(bool result)
            {
                InitStageInfo();
            });
            return;
        }
        if (!DataManager.IsReadyBattleData())
        {
            // Progress shown here comes from the data loader's own rate.
            InterfaceManager.Get().SetWaitScreen(BattleDefine.WaitScreenMsgStageInfo, DataManager.GetLoadingBattleDataRate());
            return;
        }

        //初回ならば初期化
        if (effectReadList == null)
        {
            // First frame with data ready: request players, enemies, CPU units and stage, queue
            // both quest BGM bundles and build the effect queue, then return so the queue is
            // drained from the next frame on.
            PlayerManager.Get().RequestLoadPlayer();
            EnemyManager.Get().RequestLoadEnemy();
            CpuManager.Get().RequestLoadCpu();
            StageManager.Get().RequestLoadStage();
            //BGM
            QuestInfo quest = DataManager.worldInfo.GetQuestInfo(DataManager.questMstId);
            Singleton<ResourceManager>.GetInstance().OMNI_DL_AssetBundle("BGM/" + quest.lastwave_bgm, null, true);
            Singleton<ResourceManager>.GetInstance().OMNI_DL_AssetBundle("BGM/" + quest.bossbattle_bgm, null, true);

            //エフェクト読み込み
            effectReadList = Singleton<ResourceManager>.GetInstance().GetDownloadAssetBundleList("Effect");
            effectReadListNum = effectReadList.Count;
            return;
        }

        //エフェクトを数フレームに分けて読み込む
        if (effectReadList.Count > 0)
        {
            // Loads max(total/15, 10) effects per frame. Example: 300 effects gives 20 per frame,
            // about 15 frames; 60 effects gives max(4, 10) = 10.
            for(int i=0;i< Mathf.Max(effectReadListNum / 15, 10);i++)
            {
                if (effectReadList.Count == 0)
                {
                    break;
                }
                string path = effectReadList[0];
                Singleton<ResourceManager>.GetInstance().OMNI_DL_AssetBundle(path, null, true);
                effectReadList.RemoveAt(0);
            }
            // Effects fill the second half of the bar. Example: 300 total with 100 left shows 0.5
            // + 200/300*0.5 ≈ 0.83. effectReadListNum is non-zero here because the queue was
            // non-empty when filled.
            InterfaceManager.Get().SetWaitScreen(BattleDefine.WaitScreenMsgStageInfo, 0.5f + (float)(effectReadListNum - effectReadList.Count) / (float)effectReadListNum * 0.5f);
            return;
        }

        effectReadList = null;
        //次のステップ
        SetSequence(eSeq.WaitResources);
        // Taken after every load above was requested, so it is the full count UpdateWaitResources
        // measures against.
        reqResourceNum = Singleton<ResourceManager>.GetInstance().GetDataRequestNum();
    }

    /// <summary>
    /// 戦闘に必要なアセットバンドルをロードした後に、ステージにいるキャラクター初期化
    /// </summary>
	void UpdateWaitResources()
	{
		//読み込み完了まで待機
		if( Singleton<ResourceManager>.GetInstance().IsDataRequest() )
		{
			// Fraction of requests finished. Example: 40 at start and 10 pending gives 0.75; a
			// start count of 0 or less shows full instead of dividing by zero.
			float rate = (reqResourceNum <= 0) ? 1.0f : 1.0f - (float)Singleton<ResourceManager>.GetInstance().GetDataRequestNum() / reqResourceNum;
			InterfaceManager.Get().SetWaitScreen(BattleDefine.WaitScreenMsgResource, rate);
			return;
		}
		
		if( DataManager.field != null && DataManager.room != null)
		{
			// isMulti comes from the quest flag alone and stays false without field or room data.
			isMulti = DataManager.worldInfo.GetQuestInfo(DataManager.room.quest_mst_id).is_multi;
		}
		
		//プレイヤー
		PlayerManager.Get().InitUserData();
		
		//ステージ作成
		StageManager.Get().InitStage();
		
		//次のステップ
		SetSequence( eSeq.WaitStart );

		//バトル開始
		BattlePacketManager.Get().SendBattleStartPacket();
		// Wait screen stays up at full progress; ReadyBattle later moves on from WaitStart.
		InterfaceManager.Get().SetWaitScreen(isMulti ? BattleDefine.WaitScreenMsgMulti : BattleDefine.WaitScreenMsgEtc, 1.0f);
	}
	
	void UpdateWaitStart()
	{
		// Registered units keep updating while waiting for the start and during the user view.
		UpdateUnit();
	}

	void UpdateUserView()
	{
		UpdateUnit();
	}
	
    /// <summary>
    /// ステージ開始直後のズームイン演出
    /// </summary>
	void UpdateStageView()
	{
		GoalController goal = StageManager.Get().GetGoalController();
		
		// 開始演出終了待ち
		bool isEnd = false;
		
		TutorialManager tutorialManager = Singleton<TutorialManager>.GetInstance();
		
		// Tutorial openings end when BattleTutorial reaches Battle mode; otherwise when the
		// GoalObjectStart event started in StartBattle finishes.
		if (tutorialManager.IsTutorial())
		{
			isEnd = (battleTutorial.GetMode() == BattleTutorial.eMode.Battle);
		}
		else
		{
            isEnd = goal.IsEndEvent();
		}
		
		if( isEnd )
		{
            // Finish the goal event, switch pings to Battle status and start the managers and the
            // UI together.
            goal.FinishEvent();
			SetSequence( eSeq.Battle );
			pingStatus = eBattleUserStatus.Battle;
			PlayerManager.Get().StartBattle();
			EnemyManager.Get().StartBattle();
			CpuManager.Get().StartBattle();

			// バトル開始
			InterfaceManager.Get().StartBattle();
		}
	}

    void ProcessBattle_Win()
    {
        // InitPreResult leaves the Battle phase first, so UpdateBattle runs this win path only
        // once.
        InitPreResult();
        for (int i = 0; i < playerUnitList.Count; i++)
        {
            playerUnitList[i].BeInvincible(100.0f);
        }
        
        //проверка предыдущего состояния миссий для перешедших 
        Mission_ProgressOnClear();
        if (DLEF.Mission)
        {
            Debug.Log("--[BATTLE-MISSION] Mission_ProgressOnClear()!");
        }

    }

    void UpdateBattle()
	{
		// Scaled time, so slow motion and the solo-mode pause also slow or stop the battle clock.
		battleTime += GetDeltaTime();
		UpdateUnit();
		
		bool isWinFlag = false;
		// Win is checked first; when enemies are finished, the goal-HP check is skipped that frame
		// even if the goal also reached 0.
		if (EnemyManager.Get().GetMode() == EnemyManager.eMode.WaitFinish ||
            EnemyManager.Get().GetMode() == EnemyManager.eMode.Finish )
		{
			//勝ち
			isWinFlag = true;
			ProcessBattle_Win();
		}
		if(!isWinFlag)
		{
			// Goal HP at or below 0 opens the continue prompt; BattleWaitContinue has no per-frame
			// work, so the phase holds until ExecContinue or a game-over call changes it.
			if( PlayerManager.Get().GetGoalHp() <= 0 )
			{
				//コンテニュー確認
				SetSequence(eSeq.BattleWaitContinue);
				InterfaceManager.Get().SetContinue();
				EnemyManager.Get().ExecWaitContinue();
			}
		}

        // Runs every Battle frame, including the frame the phase just changed.
        dialogChecker.Update(IsMulti());
	}
	
	void UpdateBattleWaitContinue()
	{
		//ダイアログ側で継続する処理をしてくれる
	}
	
	/// <summary>
	/// Runs each GameOver frame, but NextScene returns early once the phase is Next, so the scene
	/// change is requested once.
	/// </summary>
	void UpdateGameOver()
	{
		//MainScene に戻る
		NextScene("FieldStage");
	}

    void InitPreResult()
    {
        SetSequence(eSeq.PreResult);
        //敵の勝利ポイントまで移動する時間を稼ぐ
        UnitController cameraTarget = null;
        // The camera target is the active enemy with the lowest state count, keeping the first on
        // ties; alive is not required.
        List<UnitController> enemys = GetUnitList(eUnitType.Enemy, false, true);
        foreach (UnitController enemy in enemys)
        {
            if (cameraTarget == null || cameraTarget.GetStateCnt() > enemy.GetStateCnt() )
            {
                cameraTarget = enemy;
            }
        }
        if (cameraTarget != null)
        {
            // With no active enemy the game keeps normal speed and no zoom.
            SetTimeScale(0.5f);
            CameraManager.Get().ZoomByUnitSize(cameraTarget, 2.5f);
        }
        battleTutorial.CallBattleTrigger(BattleTutorial.eTriggerId.BATTLE_CLEAR);
    }

    void UpdatePreResult()
    {
        UpdateUnit();
        // Both filters off, so this counts every registered enemy; the phase waits until all have
        // unregistered.
        List<UnitController> enemys = GetUnitList(eUnitType.Enemy, false, false);
        //敵が全部いなくなったら不要にスローを掛けないように終了処理
        if (enemys.Count <= 0)
        {
            // Restores speed once, since afterwards the scale is already 1.
            if (GetTimeScale() != 1.0f)
            {
                SetTimeScale(1.0f);
                CameraManager.Get().ResetZoom(1.0f, CameraManager.eZoomType.FirstStart, true);
            }
            // Result starts only after the zoom reset ends, no DropObject-tagged objects remain,
            // the enemy manager reports Finish and the tutorial has ended.
            if (!CameraManager.Get().IsZoom() &&
                GameObject.FindGameObjectsWithTag("DropObject").Length <= 0 &&
                EnemyManager.Get().GetMode() == EnemyManager.eMode.Finish &&
                battleTutorial.IsEndTutorial())
            {
                InitResult();
            }
        }
    }

    void InitResult()
    {
        SetSequence(eSeq.Result);
        // UpdateResult moves on only after ExecBattleEnd has been called with both ResultComm and
        // ClearEvent.
        battleEndFlag = 0;
        BattlePacketManager.Get().CloseSocket();
        StopBGM();

        NGUITools.AddChild(InterfaceManager.Get().panelCutIn, Resources.Load("2D/Battle/Prefab/BattleStageClear") as GameObject);

        //プレイヤー側のみ勝利モーションを流す
        foreach (UnitController unit in playerUnitList)
        {
            unit.SetState(eUnitState.Action, UnitModel.eState.Win, null, true);
        }

        
        //チュートリアルかどうか
        TutorialManager tutorialManager = Singleton<TutorialManager>.GetInstance();

        if (tutorialManager.IsTutorial())
        {
            battleTutorial.ReqResult();
        }
        else
        {
            //ゴールオブジェクト動作開始
            StageManager.Get().GetGoalController().StartEvent("GoalObjectClear", null);

            //リザルトのリクエストを投げる
            DataManager.battleResultResponse = null;

            m_pBattleTime.CalculateAllTime();//バトル終了タイミングでペナルティ時間を計算する

            // m_pMissionClients already holds the values fixed by Mission_ProgressOnClear, which
            // ran when PreResult began.
            WebAPIRequest.Request<HttpBattleResultRes>("battle_result/execute", 
                PlayerManager.Get().CreateBattleResultReq(m_pMissionClients),
                (WebAPIResponseBase response) => {
                    DataManager.battleResultResponse = response as HttpBattleResultRes;
                    // A failed response goes to the shared handler and the ResultComm bit is never
                    // set, so the scene stays in Result.
                    if (!DataManager.battleResultResponse.IsOk())
                    {
                        WebAPIResultHandle.Handle(response, null);
                    }
                    else
                    {
                        // 次のステップへ
                        ExecBattleEnd(eEndFlag.ResultComm);
                    }
                });
        }
    }

    void UpdateResult()
	{
        UpdateUnit();
		
		//通信チェック
		if( battleEndFlag == 3 )
		{
            //チュートリアルバトルかどうか
            TutorialManager tutorialManager = Singleton<TutorialManager>.GetInstance();

            if (tutorialManager.IsTutorial())
            {
                NextScene("Home");
            }
            else
            {
                NextScene("BattleResult");
            }
		}
	}

    void UpdateErrorDialog()
    {
        // Moving to ErrorDialogWait first makes this body run only once.
        SetSequence(eSeq.ErrorDialogWait);
        BattlePacketManager.Get().CloseSocket();

        //スタミナ使用ログ。
        QuestExCampaignInfo ex_info = DataManager.field.GetExArea(DataManager.room.area_mst_id);
        HttpBattleReturnUseItemReq req = new HttpBattleReturnUseItemReq();
        req.room_data_id = DataManager.room.room_data_id;
        WebAPIRequest.Request<HttpBattleReturnUseItemRes>("battle/loading_timeout",
            req,
               (WebAPIResponseBase response) => {
                   HttpBattleReturnUseItemRes dat = response as HttpBattleReturnUseItemRes;
                   if (dat.IsOk())
                   {
                       // A null ex-area lookup means a normal area, so the returned stamina values
                       // are stored; otherwise the ex ticket values are.
                       if (ex_info == null)
                       {
                           DataManager.user.stamina = dat.after_stamina;
                           DataManager.user.stamina_updated = dat.stamina_updated;
                       }
                       else
                       {
                           DataManager.user.ex_ticket = dat.after_ex_ticket;
                           DataManager.user.ex_ticket_updated = dat.ex_ticket_updated;
                       }
                   }
               });
        // The dialog does not wait for the request; its callback changes to FieldStage whether or
        // not the request has finished.
        MessageHandle.Handle(eMessageCode.MultiBattleLoadingTimeoutError, delegate(bool result)
        {
            Get().NextScene("FieldStage");
        });
    }

	/// <summary>
	/// Every active unit runs UpdateMain before any runs UpdatePost, so post updates see all units'
	/// main results for this frame. Units must not register or unregister inside these calls,
	/// because foreach over a List throws when it changes.
	/// </summary>
	void UpdateUnit()
	{
		//1回目の更新
		foreach(UnitController unit in allUnitList)
		{
			if( unit.IsActive() )
			{
				unit.UpdateMain();
			}
		}
		//2回目の更新
		foreach(UnitController unit in allUnitList)
		{
			if( unit.IsActive() )
			{
				unit.UpdatePost();
			}
		}
	}

    public void ReadyBattleButExTicketNopayed()
    {
        AppInit.debugSendServerLog("BattleManager::ReadyBattleButExTicketNopayed");
        // WaitFail has no per-frame handler; the dialog callback sets Next, which locks the phase,
        // and returns to the title.
        SetSequence(eSeq.WaitFail);
        MessageHandle.Handle( eMessageCode.BattleExTicketNoPayed , delegate(bool result)
        {
            Get().SetSequence(eSeq.Next);
            Singleton<SceneManager>.GetInstance().ReturnToTitle();
        });
    }
	//バトル準備完了
	public void ReadyBattle()
	{
		// Leaves WaitStart: multi-player shows the user view and drops the loading screen, solo
		// goes straight to StartBattle.
		PlayerManager.Get().ReadyBattle();
		CpuManager.Get().ReadyBattle();
		InterfaceManager.Get().ReadyBattle();
        LobiRecBattleStart();

		if( IsMulti() )
		{
			// ユーザー情報へ
			SetSequence( eSeq.UserView );
			InterfaceManager.Get().SetUserView();

			//ロード画面は外す
			InterfaceManager.Get().SetWaitScreen(null, 0f);
		}
		else
		{
			StartBattle();
		}

        // Mission start checks read PlayerManager.slotList after the phase change.
        Mission_ProgressOnInit();
        if (DLEF.Mission)
        {
            Debug.Log("--[BATTLE-MISSION] MissionProgressOnInit()!");
        }

    }
	//バトル開始
	public void StartBattle()
	{
		// 独自処理
		SetSequence( eSeq.StageView );

        TutorialManager tutorialManager = Singleton<TutorialManager>.GetInstance();
        
        // The tutorial keeps its own screen flow; otherwise the loading screen is removed and the
        // goal opening event starts, whose end UpdateStageView waits for.
        if (tutorialManager.IsTutorial())
        {
            battleTutorial.StartTutorial();
        }
        else
        {
            InterfaceManager.Get().SetWaitScreen(null, 0f);

            //ゴールオブジェクト動作開始
            StageManager.Get().GetGoalController().StartEvent("GoalObjectStart", null);
        }
	}


	//継続開始
	public void ExecContinue()
	{
        // Dead count restarts for the continued run before play resumes.
        m_sAllDeadNum = 0;
        InterfaceManager.Get().setDeadCount(m_sAllDeadNum);
		SetSequence( eSeq.Battle );
		
		PlayerManager.Get().ExecContinue();
		EnemyManager.Get().ExecContinue();
	}

	//ゲームオーバー直前
	public void ExecPreGameOver()
	{
		// PreGameOver has no per-frame handler; the socket closes now and ExecGameOver moves on.
		SetSequence(eSeq.PreGameOver);
		//通信終了
		BattlePacketManager.Get().CloseSocket();
	}
	
	//ゲームオーバー開始
	public void ExecGameOver()
	{
		SetSequence(eSeq.GameOver);
		
		//エネミー　ゲームオーバーの後の演出
		EnemyManager.Get().ExecGameOver();
		
		//通信終了
		BattlePacketManager.Get().CloseSocket();
	}

	//ソロモードへ切り替え
	public void ExecSoloMode()
	{
		// Turning this off first stops UpdateNetwork from calling ExecSoloMode again next frame.
		Singleton<NetworkManager>.GetInstance().SocketConnection = false;
		// If the battle was still waiting to start, the start packet is sent again.
		if( curSeq == eSeq.WaitStart )
		{
			BattlePacketManager.Get().SendBattleStartPacket();
		}

		PlayerManager.Get().ExecSoloMode();
		EnemyManager.Get().ExecSoloMode();
		CpuManager.Get().ExecSoloMode();
		StageManager.Get().ExecSoloMode();
		foreach(UnitController unit in allUnitList)
		{
			unit.ExecSoloMode();
		}

		//ダイアログを閉じるまで停止
		SetTimeScale(0f);
		// Time scale 0 freezes scaled time until the solo-mode dialog closes; its callback
		// restores 1.
		MessageHandle.Handle(eMessageCode.BattleChangeSoloMode, delegate(bool result)
		{
			SetTimeScale(1f);
		});
	}

	public void ExecBattleEnd(eEndFlag flag)
	{
		// OR keeps earlier bits, so the two flags may arrive in any order and repeats are
		// harmless.
		battleEndFlag |= 1 << (int)flag;
	}

	public void NextScene(string scene)
	{
		// Once Next is set, further scene changes are ignored.
		if( curSeq == eSeq.Next )
		{
			return;
		}
		// Time scale is reset before SetSequence(Next) because SetTimeScale does nothing once the
		// phase is Next.
		SetTimeScale(1f);
		SetSequence(eSeq.Next);
		Application.targetFrameRate = 30;
		BattlePacketManager.Get().CloseSocket();
		Singleton<SceneManager>.GetInstance().ChangeScene(scene, null);
	}

	/// <summary>
	/// Every non-Player type goes to the enemy list; all units also go to allUnitList, which
	/// UpdateUnit iterates.
	/// </summary>
	public void RegisterUnit(UnitController controller)
	{
		if( controller.parameter.type == eUnitType.Player )
		{
			playerUnitList.Add(controller);
		}
		else
		{
			enemyUnitList.Add(controller);
		}
		allUnitList.Add(controller);
	}

	public void UnregisterUnit(UnitController controller)
	{
		if( controller.parameter.type == eUnitType.Player )
		{
			playerUnitList.Remove(controller);
		}
		else
		{
			enemyUnitList.Remove(controller);
		}
		allUnitList.Remove(controller);
	}

	public float GetDeltaTime()
	{
		return Time.deltaTime;
	}

	public float GetBattleTime()
	{
		return battleTime;
	}

	public void SetTimeScale(float scale)
	{
		// Ignored once the phase is Next, so the scale set by NextScene stays.
		if( curSeq != eSeq.Next )
		{
			Time.timeScale = scale;
			// The sprite shows the rounded, clamped integer: 0.5 and 0 both show 1, since
			// Mathf.RoundToInt rounds 0.5 to the even 0 and the clamp lifts it to 1.
			InterfaceManager.Get().sprFast.spriteName = "hayaokuri_" + validTimeScaleInt(scale);
		}
	}

	/// <summary>
	/// Rounds to the nearest integer and clamps to 1..TimeScaleMax; 2.6 gives 3 and 5 gives 3.
	/// </summary>
	public int validTimeScaleInt(float scale)
	{
		int scaleInt = Mathf.RoundToInt(scale);
		scaleInt = Mathf.Clamp(scaleInt, 1, TimeScaleMax);
		return scaleInt;
	}

	/// <summary>
	/// Next speed in the cycle: 1 gives 2, 2 gives 3, and 3 wraps to 1 because 3 % 3 + 1 = 1.
	/// </summary>
	public int validTimeScaleInt_wrap(float scale)
	{
		int scaleInt = validTimeScaleInt(scale) % TimeScaleMax + 1;
		return scaleInt;
	}

	public float GetTimeScale()
	{
		return Time.timeScale;
	}

	public eSeq GetSequence()
	{
		return curSeq;
	}

	public void SetSequence(eSeq next)
	{
		// Next is terminal: once set, no other phase replaces it.
		if( curSeq == eSeq.Next )
		{
			return;
		}
		curSeq = next;
		// Restarts the per-phase counter on every call, even when setting the same phase.
		commonCounter = 0f;
	}

	public bool IsMulti()
	{
		return isMulti;
	}

	/// <summary>
	/// Linear search returning the first unit with the data id, or null; any type other than Player
	/// searches the enemy list.
	/// </summary>
	public UnitController GetUnit(eUnitType target, long dataid)
	{
		List<UnitController> unitList = (target == eUnitType.Player) ? playerUnitList : enemyUnitList;
		foreach(UnitController unit in unitList)
		{
			if( unit.parameter.dataId == dataid )
			{
				return unit;
			}
		}
		return null;
	}

	/// <summary>
	/// Like GetUnit but matches the master unit id, so with duplicates only the first is returned.
	/// </summary>
	public UnitController GetUnitByMstId(eUnitType target, long unitid)
	{
		List<UnitController> unitList = (target == eUnitType.Player) ? playerUnitList : enemyUnitList;
		foreach(UnitController unit in unitList)
		{
			if( unit.parameter.unitId == unitid )
			{
				return unit;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the live list, so a caller's changes alter the manager's list.
	/// </summary>
	public List<UnitController> GetAllUnitList(eUnitType target)
	{
		return (target == eUnitType.Player) ? playerUnitList : enemyUnitList;
	}

	/// <summary>
	/// Builds a new list; each flag, when true, drops units failing that check, and false applies
	/// no filter.
	/// </summary>
	public List<UnitController> GetUnitList(eUnitType target, bool isAlive, bool isActive)
	{
		List<UnitController> unitList = (target == eUnitType.Player) ? playerUnitList : enemyUnitList;
		List<UnitController> result = new List<UnitController>();
		foreach(UnitController unit in unitList)
		{
			if( isAlive && !unit.IsAlive() )
			{
				continue;
			}
			if( isActive && !unit.IsActive() )
			{
				continue;
			}
			result.Add(unit);
		}
		return result;
	}

	/// <summary>
	/// Returns the stage's goal; center is not used.
	/// </summary>
	public GoalController FindNearTargetGoal(Vector2 center)
	{
		GoalController goal = StageManager.Get().GetGoalController();
		return goal;
	}

	/// <summary>
	/// Inactive units are always skipped; alive, targetable and operated filters apply only when
	/// their flags are true. A negative distance from IsNearUnit means out of range.
	/// </summary>
	public List<UnitSearch> FindNearUnitList(eUnitType own, eUnitType target, Vector2 center, eAttackRangeType type, float param0, float param1, bool isTargetOnly = true, bool isOperateOnly = false, bool isAliveOnly = true)
	{
		List<UnitSearch> result = new List<UnitSearch>();
		List<UnitController> unitList = (target == eUnitType.Player) ? playerUnitList : enemyUnitList;
		foreach(UnitController unit in unitList)
		{
			if( isAliveOnly && !unit.IsAlive() )
			{
				continue;
			}
			if( !unit.IsActive() )
			{
				continue;
			}
			if( isTargetOnly && !unit.IsTargeted() )
			{
				continue;
			}
			if( isOperateOnly && !unit.IsOperated() )
			{
				continue;
			}
			UnitCollision collision;
			float length = IsNearUnit(own, unit, center, type, param0, param1, out collision);
			if( length < 0f )
			{
				continue;
			}
			result.Add(new UnitSearch() { unit = unit, length = length, collision = collision });
		}
		//近い順に並べる
		result.Sort((UnitSearch x, UnitSearch y) => x.length < y.length ? -1 : 1);
		return result;
	}

	/// <summary>
	/// 範囲内なら最も近い当たり判定までの距離、範囲外なら-1を返す
	/// </summary>
	public float IsNearUnit(eUnitType own, UnitController target, Vector2 center, eAttackRangeType type, float param0, float param1, out UnitCollision hitCollision)
	{
		// Tests each collision circle of the target and keeps the closest one in range; distance
		// runs from center to the circle's edge and is clamped to 0 when center lies inside it.
		bool isHit = false;
		float nearLength = float.MaxValue;
		// Fixed at 1, so offsets and radii are used as stored.
		float scale = 1f;
		hitCollision = null;
		Vector2 diff;
		foreach(UnitCollision collision in target.parameter.collision_list)
		{
			UnitCollisionMst data = collision.data;
			// A node-bound collision uses the node's position; otherwise the stored offset is
			// added to the unit's position.
			if( collision.nodeTransform != null )
			{
				diff = new Vector2(collision.nodePosition.x - center.x, collision.nodePosition.y - center.y);
			}
			else
			{
				diff = new Vector2(target.myTransform.position.x + data.posx * scale - center.x, target.myTransform.position.y + data.posy * scale - center.y);
			}
			float rad = data.rad * scale;

			switch( type )
			{
			case eAttackRangeType.Circle:
				// Stretches y so an ellipse with horizontal radius param0 and vertical radius
				// param1 becomes a circle of radius param0. Example: param0 2, param1 1, rad 0
				// doubles y, so y 0.9 becomes 1.8 and can hit while y 1.1 becomes 2.2 and misses.
				diff.y *= (param0 + rad) / (param1 + rad);
				if( Mathf.Abs(diff.x) < param0 + rad && Mathf.Abs(diff.y) < param0 + rad )
				{
					float length = diff.magnitude - rad;
					// <= lets a later, equally close circle replace the earlier one.
					if( length < param0 && length <= nearLength )
					{
						isHit = true;
						nearLength = Mathf.Max(length, 0f);
						hitCollision = collision;
					}
				}
				break;
			case eAttackRangeType.Donut:
				if( Mathf.Abs(diff.x) < param0 + rad && Mathf.Abs(diff.y) < param0 + rad )
				{
					float distance = diff.magnitude;
					// Ring test: the circle must reach inside outer radius param0 and its far edge
					// must reach inner radius param1. Example: param0 5, param1 2, rad 1 accepts
					// centers from distance 1 to just under 6.
					if( distance - rad < param0 && distance + rad >= param1 && distance - rad <= nearLength )
					{
						isHit = true;
						nearLength = Mathf.Max(distance - rad, 0f);
						hitCollision = collision;
					}
				}
				break;
			case eAttackRangeType.Square:
				{
					bool inRange = false;
					// param0 and param1 are box half-width and half-height; when a player searches
					// players the x edge is inclusive, other pairs use strict bounds.
					if( own == eUnitType.Player && target.parameter.type == eUnitType.Player )
					{
						if( Mathf.Abs(diff.x) <= param0 + rad && Mathf.Abs(diff.y) < param1 + rad )
						{
							inRange = true;
						}
					}
					else if( Mathf.Abs(diff.x) < param0 + rad && Mathf.Abs(diff.y) < param1 + rad )
					{
						inRange = true;
					}
					if( inRange )
					{
						float length = diff.magnitude - rad;
						if( length <= nearLength )
						{
							isHit = true;
							nearLength = Mathf.Max(length, 0f);
							hitCollision = collision;
						}
					}
				}
				break;
			case eAttackRangeType.Upper:
				// Upper: within param0 of center in x and no lower than one radius below center.
				if( Mathf.Abs(diff.x) < param0 + rad && diff.y > -rad )
				{
					float length = diff.magnitude - rad;
					if( !isHit || length <= nearLength )
					{
						isHit = true;
						nearLength = Mathf.Max(length, 0f);
						hitCollision = collision;
					}
				}
				break;
			case eAttackRangeType.Vertical:
				// Vertical: an x band of half-width param0 with no y limit.
				if( Mathf.Abs(diff.x) < param0 + rad )
				{
					float length = diff.magnitude - rad;
					if( !isHit || length <= nearLength )
					{
						isHit = true;
						nearLength = Mathf.Max(length, 0f);
						hitCollision = collision;
					}
				}
				break;
			case eAttackRangeType.Left:
				if( Mathf.Abs(diff.y) < param0 + rad && diff.x < param0 + rad )
				{
					float length = diff.magnitude - rad;
					// Left: only circles whose center is at or left of center count, inside a y
					// band of param0.
					if( diff.x <= 0f && (!isHit || length <= nearLength) )
					{
						isHit = true;
						nearLength = Mathf.Max(length, 0f);
						hitCollision = collision;
					}
				}
				break;
			case eAttackRangeType.Right:
				if( Mathf.Abs(diff.y) < param0 + rad && diff.x > -param0 - rad )
				{
					float length = diff.magnitude - rad;
					// Right mirrors Left: only centers at or right of center.
					if( diff.x >= 0f && (!isHit || length <= nearLength) )
					{
						isHit = true;
						nearLength = Mathf.Max(length, 0f);
						hitCollision = collision;
					}
				}
				break;
			case eAttackRangeType.Horizon:
				// Horizon: a y band of half-height param0 with no x limit.
				if( Mathf.Abs(diff.y) < param0 + rad )
				{
					float length = diff.magnitude - rad;
					if( !isHit || length <= nearLength )
					{
						isHit = true;
						nearLength = Mathf.Max(length, 0f);
						hitCollision = collision;
					}
				}
				break;
			}
		}
		// -1 marks no hit, which FindNearUnitList discards.
		return isHit ? nearLength : -1f;
	}

	/// <summary>
	/// Finds enemies moving along any of the flag's search route segments, in either direction,
	/// within len of the flag position; a unit is added once per matching route, and sorting
	/// happens only when routes exist.
	/// </summary>
	public List<UnitSearch> FindRouteEnemyUnitList(FlagPoint flagPoint, float len, eUnitJob job)
	{
		List<UnitSearch> result = new List<UnitSearch>();
		if( flagPoint.search_route != null )
		{
			foreach(SearchRoute route in flagPoint.search_route)
			{
				foreach(UnitController unit in enemyUnitList)
				{
					if( !unit.IsAlive() || !unit.IsActive() || !unit.IsTargeted() )
					{
						continue;
					}
					// Units without both a current and next route point are not on a segment, so
					// they are skipped.
					if( unit.curRoute == null || unit.nextRoute == null )
					{
						continue;
					}
					bool isOnRoute = (unit.curRoute.route_point_mst_id == route.route_a && unit.nextRoute.route_point_mst_id == route.route_b) ||
						(unit.curRoute.route_point_mst_id == route.route_b && unit.nextRoute.route_point_mst_id == route.route_a);
					if( isOnRoute )
					{
						Vector2 diff = new Vector2(unit.myTransform.position.x - flagPoint.posx, unit.myTransform.position.y - flagPoint.posy);
						float length = diff.magnitude;
						if( length <= len )
						{
							result.Add(new UnitSearch() { unit = unit, length = length, route = route });
						}
					}
				}
			}
			//近い順に並べる
			result.Sort((UnitSearch x, UnitSearch y) => x.length < y.length ? -1 : 1);
		}
		return result;
	}

	/// <summary>
	/// Cancels a pending delayed start first so that track cannot start over this one.
	/// </summary>
	public void PlayBGM(string name)
	{
		StopBGMDelay();
		Singleton<SoundManager>.GetInstance().PlayBGM(name, 0.03f);
	}

	/// <summary>
	/// Stops the current track and any pending delay, then plays after time seconds; WaitForSeconds
	/// uses scaled time, so a time scale of 0 postpones it.
	/// </summary>
	public void PlayBGMDelay(string name, float time)
	{
		StopBGM();
		bgmDelayCoroutine = StartCoroutine(DelayFunc(() =>
		{
			Singleton<SoundManager>.GetInstance().PlayBGM(name, 1f);
		}, time));
	}

	public void StopBGM()
	{
		// Cancelling the delay first keeps a queued track from starting after the stop.
		StopBGMDelay();
		Singleton<SoundManager>.GetInstance().StopBGM(0.05f);
	}

	void StopBGMDelay()
	{
		if( bgmDelayCoroutine != null )
		{
			StopCoroutine(bgmDelayCoroutine);
			bgmDelayCoroutine = null;
		}
	}

	/// <summary>
	/// Waits time seconds, then runs func once.
	/// </summary>
	IEnumerator DelayFunc(Action func, float time)
	{
		yield return new WaitForSeconds(time);
		func();
	}

	/// <summary>
	/// Player units owned by the local user, as judged by PlayerManager.IsOwn.
	/// </summary>
	public List<UnitController> GetSelfUnitsOnStage()
	{
		List<UnitController> result = new List<UnitController>();
		for (int i = 0; i < playerUnitList.Count; i++)
		{
			if( PlayerManager.Get().IsOwn(playerUnitList[i].parameter.userId) )
			{
				result.Add(playerUnitList[i]);
			}
		}
		return result;
	}

	/// <summary>
	/// Player units whose userId matches; empty when none do.
	/// </summary>
	public List<UnitController> GetUnitsOnStageByUserId(long sUserId)
	{
		List<UnitController> result = new List<UnitController>();
		for (int i = 0; i < playerUnitList.Count; i++)
		{
			if( playerUnitList[i].parameter.userId == sUserId )
			{
				result.Add(playerUnitList[i]);
			}
		}
		return result;
	}

	/// <summary>
	/// Passive66Owner and Passive66HealTime are parallel lists, so entries are removed from both at
	/// one index; pSelf's own entry is skipped by the loop and left in place.
	/// </summary>
	public void UnRegisterPassiveSkill66(UnitController pSelf)
	{
		for (int i = 0; i < playerUnitList.Count; i++)
		{
			UnitController unit = playerUnitList[i];
			if( unit == pSelf )
			{
				continue;
			}
			int index = unit.Passive66Owner.IndexOf(pSelf);
			if( index >= 0 )
			{
				unit.Passive66Owner.RemoveAt(index);
				unit.Passive66HealTime.RemoveAt(index);
			}
		}
	}

	public void RegisterAutoHealFromPassiveSkill66(UnitController pSelf)
	{
		// healTime ends as the last positive param_f1 among the skills; if none is positive it
		// stays 0 and each such entry is logged. Example: values 3, 0, 5 give 5.
		float healTime = 0f;
		List<PassiveSkillInfo> skillList = pSelf.parameter.GetPassiveSkill(eUnitPsvSkill.AddRegeneToAllAllies, pSelf, null);
		if( skillList.Count <= 0 )
		{
			return;
		}
		for (int i = 0; i < skillList.Count; i++)
		{
			if( skillList[i].param_f1 > 0f )
			{
				healTime = skillList[i].param_f1;
			}
			else
			{
				Debug.Log("--[ERROR] Skill66[" + i + "]: HealTime <= 0.0f !!!!!!!!!!!!!!");
			}
		}

		//自分自身
		if( !pSelf.Passive66Owner.Contains(pSelf) )
		{
			// Heal time and owner are appended together so both lists keep the same index; the
			// Contains check prevents a duplicate registration.
			pSelf.Passive66HealTime.Add(healTime);
			pSelf.Passive66Owner.Add(pSelf);
		}

		//味方全員
		for (int i = 0; i < playerUnitList.Count; i++)
		{
			UnitController unit = playerUnitList[i];
			// Only player units present now are linked.
			if( unit != pSelf && !unit.Passive66Owner.Contains(pSelf) )
			{
				if( DLEF.Battle )
				{
					Debug.Log("ADDED!!! >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
				}
				unit.Passive66HealTime.Add(healTime);
				unit.Passive66Owner.Add(pSelf);
			}
		}
	}

	void LobiRecBattleStart()
	{
		// Capture starts only when a recording type is chosen; the microphone is on only for
		// RecMic.
		if(Singleton<LobiManager>.GetInstance().RecType != eLobiRecType.RecNone)
		{
			LobiRecBridge.SetMicEnable(Singleton<LobiManager>.GetInstance().RecType == eLobiRecType.RecMic);
			LobiRecBridge.SetMicVolume(1.0f);
            LobiRecBridge.SetGameSoundVolume(0.2f);
			LobiRecBridge.SetLiveWipeStatus(LobiRecBridge.LiveWipeStatus.None);
            LobiRecBridge.SetPreventSpoiler(false);
			LobiRecBridge.SetCapturePerFrame (2);
			
			LobiRecBridge.StartCapturing();
		}
	}
	void LobiRecBattleEnd()
	{
		// Capture keeps running when SceneManager reports BattleResult as the current scene.
		if(Singleton<LobiManager>.GetInstance().RecType != eLobiRecType.RecNone && Singleton<SceneManager>.GetInstance().getCurrentScene() != "BattleResult")
		{
			LobiRecBridge.StopCapturing();
		}
	}

    // Mission functions

    public void MisionIterateLaunchUnit(eUnitJob eJob)
    {
        // Counts each launched unit against UnitGeneration missions whose clear value equals its
        // job.
        for (int i = 0; i < m_pMissionClients.Count; i++)
        {
            if(m_pMissionClients[i].sMissionPatternId == (int)daMission.ePattern.UnitGeneration && m_pMissionClients[i].sClearValue == (int)eJob)
            {
                m_pMissionClients[i].sProgressCount++;
            }
        }
    }
    public void MissionUpdatePoittoVoice()
    {
        for (int i = 0; i < m_pMissionClients.Count; i++)
        {
            if (m_pMissionClients[i].sMissionPatternId == (int)daMission.ePattern.PoittoVoice )
            {
                // Set rather than incremented, so repeated calls still give 1.
                m_pMissionClients[i].sProgressCount = 1;
            }
        }
    }
    public void MissionIterateUsedMana(int sManaUsed)
    {
        // Total mana spent; Mission_ProgressOnClear compares it with ManaCost missions.
        m_sMissionUsedMana += sManaUsed;
    }
    public void MissionUpdateMaxCombo(int sCombo)
    {
        // Counts how many combos reached SkillComboMax, not the highest combo;
        // Mission_ProgressOnClear copies this count into Combo missions.
        if (sCombo >= BattleDefine.SkillComboMax)
        {
            m_sMissionMaxCombo ++;
        }
    }
    public void MissionUpdateSkillCost(int sSkillCost)
    {
        for (int i = 0; i < m_pMissionClients.Count; i++)
        {
            // Counts skill uses whose cost equals the mission's clear value.
            if (m_pMissionClients[i].sMissionPatternId == (int)daMission.ePattern.SkillRound &&
                m_pMissionClients[i].sClearValue == sSkillCost )
            {
                m_pMissionClients[i].sProgressCount++;
            }
        }
    }
    public void MissionIterateSkillCount()
    {
        for (int i = 0; i < m_pMissionClients.Count; i++)
        {
            if (m_pMissionClients[i].sMissionPatternId == (int)daMission.ePattern.HighlightUsage)
            {
                m_pMissionClients[i].sProgressCount++;
            }
        }
    }
    public void MissionUpdateTribeKill(eUnitTribe eTribe)
    {
        for (int i = 0; i < m_pMissionClients.Count; i++)
        {
            if (m_pMissionClients[i].sMissionPatternId == (int)daMission.ePattern.AttributeKill &&
                m_pMissionClients[i].sClearValue == (int)eTribe)
            {
                m_pMissionClients[i].sProgressCount++;
            }
        }
    }

    public void MissionCheckDamage(int sDamage)
    {
        for (int i = 0; i < m_pMissionClients.Count; i++)
        {
            if (m_pMissionClients[i].sMissionPatternId == (int)daMission.ePattern.Damage )
            {
                // Counts hits whose damage is at least the clear value.
                if (sDamage >= m_pMissionClients[i].sClearValue  )
                {
                    m_pMissionClients[i].sProgressCount++;
                }
            }
        }
    }

    public void MissionIterateDestroyedBossPart()
    {
        for (int i = 0; i < m_pMissionClients.Count; i++)
        {
            if (m_pMissionClients[i].sMissionPatternId == (int)daMission.ePattern.DestroyParts )
            {
                m_pMissionClients[i].sProgressCount++;
            }
        }
    }

    // MISSION_PROGRESSON_INIT:
    // - подготовительные проверки на наличие условий выполнения. В этой функции не ставятся флаги VICTORY для побед
    private void Mission_ProgressOnInit()
    {
        // Reads the slot list once from ReadyBattle; missions here only get bOK_beforeClear, which
        // Mission_ProgressOnClear turns into progress on a win.
        List<PanelSlotInfo> pList = PlayerManager.Get().slotList;
        List<MissionClient> pMissions = m_pMissionClients;
        for (int i = 0; i < pMissions.Count; i++)
        {
            if( pMissions[i].sMissionPatternId == (int)daMission.ePattern.JobTypes )
            {
                // JobTypes passes if any slotted unit has the required job.
                for (int iCheckId = 0; iCheckId < pList.Count; iCheckId++)
                {
                    UnitDataInfo pInfo = pList[iCheckId].GetUnitDataInfo();
                    UnitMstInfo unitMst = DataManager.unit.GetUnit(eUnitType.Player, pInfo.unit_player_mst_id);
                    if (unitMst.job == pMissions[i].sClearValue )
                    {
                        pMissions[i].bOK_beforeClear = true;
                    }
                }
            }
            else if (pMissions[i].sMissionPatternId == (int)daMission.ePattern.JobOnly )
            {
                bool bOK = true;
                // JobOnly passes only if every slotted unit has the job; an empty slot list
                // passes.
                for (int iCheckId = 0; iCheckId < pList.Count; iCheckId++)
                {
                    UnitDataInfo pInfo = pList[iCheckId].GetUnitDataInfo();
                    UnitMstInfo unitMst = DataManager.unit.GetUnit(eUnitType.Player, pInfo.unit_player_mst_id);
                    if (unitMst.job != pMissions[i].sClearValue)
                    {
                        bOK = false;
                        break;
                    }
                }
                if(bOK == true)
                {
                    pMissions[i].bOK_beforeClear = true;
                }
                
            }
            else if (pMissions[i].sMissionPatternId == (int)daMission.ePattern.UnitCount)
            {
                // UnitCount needs exactly that many slots.
                if(pList.Count == pMissions[i].sClearValue)
                {
                    pMissions[i].bOK_beforeClear = true;
                }
            }
            else if (pMissions[i].sMissionPatternId == (int)daMission.ePattern.Rarity)
            {
                // Rarity and Level pass when the highest value among the slots is at or below the
                // clear value. Example: levels 10, 25, 18 with clear value 20 fail because 25 >
                // 20.
                UnitDataInfo pInfo = pList[0].GetUnitDataInfo();
                PlayerMstUnit acticUnit = DataManager.unit.GetPlayerUnit(pInfo.unit_player_mst_id);
                int sMaxRarity = acticUnit.rarity;
                for (int iCheckId = 1; iCheckId < pList.Count; iCheckId++)
                {
                    pInfo = pList[iCheckId].GetUnitDataInfo();
                    acticUnit = DataManager.unit.GetPlayerUnit(pInfo.unit_player_mst_id);
                    if(sMaxRarity < acticUnit.rarity)
                    {
                        sMaxRarity = acticUnit.rarity;
                    }
                }
                if (sMaxRarity <= pMissions[i].sClearValue)
                {
                    pMissions[i].bOK_beforeClear = true;
                }
            }
            else if (pMissions[i].sMissionPatternId == (int)daMission.ePattern.Level)
            {
                UnitDataInfo pInfo = pList[0].GetUnitDataInfo();
                int sMaxLevel = pInfo.level;
                for (int iCheckId = 1; iCheckId < pList.Count; iCheckId++)
                {
                    pInfo = pList[iCheckId].GetUnitDataInfo();
                    if (sMaxLevel < pInfo.level)
                    {
                        sMaxLevel = pInfo.level;
                    }
                }
                if (sMaxLevel <= pMissions[i].sClearValue)
                {
                    pMissions[i].bOK_beforeClear = true;
                }
            }
        }
        pMissions = null;
    }

    // MISSION_PROGRESSON_CLEAR
    // - подтверждение выведенного бонуса/условий в общем результате.
    // сюда добавлены события про COMBO и расход маны.
    private void Mission_ProgressOnClear()
    {
        List<MissionClient> pMissions = m_pMissionClients;
        for (int i = 0; i < pMissions.Count; i++)
        {
            // A mission met at start gets progress 1 unless events already counted it.
            if(pMissions[i].bOK_beforeClear == true && pMissions[i].sProgressCount <=0)
                pMissions[i].sProgressCount = 1;

            // Combo progress is overwritten with the counter even if the line above set it.
            if(pMissions[i].sMissionPatternId == (int)daMission.ePattern.Combo)
            {
                pMissions[i].sProgressCount = m_sMissionMaxCombo;
            }
            else if(pMissions[i].sMissionPatternId == (int)daMission.ePattern.ManaCost)
            {
                // ManaCost passes when total mana spent stays at or below the clear value.
                if(m_sMissionUsedMana <= pMissions[i].sClearValue )
                {
                    pMissions[i].sProgressCount = 1;
                }
            }
        }
        pMissions = null;
    }


    // for mission
    public void EnableTimePenalty( bool bON)
    {
        m_bAllowTimePenalty = bON;
    }

    /// <summary>
    /// Deaths count only while penalties are allowed; InitResult turns the counts into time through
    /// CalculateAllTime.
    /// </summary>
    public void IteratePenaltyTime_Unit()
    {
        if(m_bAllowTimePenalty == true )
            m_pBattleTime.sUnitDeadNum++;
    }
    public void IteratePenaltyTime_Hermes()
    {
        if(m_bAllowTimePenalty == true )
            m_pBattleTime.sHermesDeadNum++;
    }

    public BattleTime GetBattleTimeResult()
    {
        return m_pBattleTime;
    }
    //----

    public List<PassiveSkillInfo> SearchUnitPassiveSkill(eUnitPsvSkill[] pPsvList, eUnitType eSearchType, UnitController pSearcher, bool bIsMyParty=true)
    {
        //自己一考察（探している）人は初期化済みでこの中に入るから次に必要なのは場にいる人
        List<UnitController> allUnitList = GetAllUnitList(eSearchType);
        //メンバー以外を除く
        if(eSearchType == eUnitType.Player && bIsMyParty == true )
        {
            // For own-party player searches only units sharing the searcher's userId are kept;
            // this local list shadows the allUnitList field.
            List<UnitController> myUnitList = new List<UnitController>();
            for (int i = 0; i < allUnitList.Count; i++)
            {
                if (pSearcher.parameter.userId == allUnitList[i].parameter.userId )
                {
                    myUnitList.Add(allUnitList[i]);
                }
            }
            allUnitList = myUnitList;
        }
        
        List<PassiveSkillInfo> pResultList = new List<PassiveSkillInfo>();
        for (int i = 0; i < allUnitList.Count; i++)
        {
            List<PassiveSkillInfo> pPassiveInfoTemp = allUnitList[i].parameter.GetPassiveSkill(pPsvList, allUnitList[i], pSearcher);
            if (pPassiveInfoTemp.Count > 0)
            {
                for (int iCopy = 0; iCopy < pPassiveInfoTemp.Count; iCopy++)
                {
                    pResultList.Add(pPassiveInfoTemp[iCopy]);
                }
            }
        }
        return pResultList;
    }

    public List<PassiveSkillInfo> SearchUnitPassiveSkill(eUnitPsvSkill ePsvType, eUnitType eSearchType, UnitController pSearcher, bool bIsMyParty=true)
    {
        // Single-type form wraps the type in a one-element array.
        return SearchUnitPassiveSkill(new eUnitPsvSkill[] { ePsvType }, eSearchType, pSearcher, bIsMyParty);
    }
}
