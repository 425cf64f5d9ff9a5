/*
 * Runs the wave sequence of a battle as a state machine driven by Update. Each section shows its
 * number, spawns its enemies on a timer and waits until they are gone; it then waits an interval
 * and reports the clear over the network. Enemy entries come from DataManager.eneset, and their
 * is_generate flags record which are spawned or cancelled: StartBattle resets them, and
 * ExecContinue clears them again for enemies sent back out. The network reply arrives through
 * StartNextSection, which moves to the next section or, after the last one, to Finish. Continue,
 * solo play, mission shortcuts and the gate and enemy queries read or change the same mode,
 * section number and counter.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// エネミーマネージャー
/// </summary>
public class EnemyManager : MonoBehaviour {
	//=========================================================================
	// クラス定義
	//=========================================================================
	public enum eMode {
		Init = 0,
		StartSection,			// ウェーブ開始
		Generate,				// ウェーブ中
		Battle,					// ウェブ中(敵を全部生成終了後)
		Interval,				// ウェーブ終了直後のインターバル
		WaitNetwork,			// ネットワークの応答待ち
		SectionResult,			// ウェーブ結果
		WaitContinue,			// コンテニューの応答待ち
		WaitFinish,				// ゲーム終了完了待ち
		Finish,					// ゲーム終了完了
	};

	//=========================================================================
	// メンバ変数
	//=========================================================================
	private eMode			mode;		// 本来のモード
	/// <summary>
	/// Mode saved by ExecWaitContinue and read by ExecContinue to decide where play resumes.
	/// </summary>
	private eMode			contMode;	// コンテニュー用
	/// <summary>
	/// Zero-based index into the section list; clear packets carry it plus one.
	/// </summary>
	private int				sectionCnt;	// 現在のBSセット番号
	/// <summary>
	/// Seconds into the current section while generating; during Interval, seconds since the
	/// section was cleared.
	/// </summary>
	private float			counter;	// 経過時間
	/// <summary>
	/// Set by ReqFinishSection; while connected, UpdateBattle only ends a section once this is set.
	/// </summary>
	private bool			reqFinishSection;
	private PanelSectionInfo	sectionInfo;
	private PanelSectionResult	sectionResult;
	private ClearRetPacket		clearRetPacket;

	//=========================================================================
	// シングルトン対応
	//=========================================================================
	static private EnemyManager _inst = null;
	static public EnemyManager Get() { return _inst; }

	//=========================================================================
	// Unity定義
	//=========================================================================
	private void Awake() {
		// Only the first instance registers as the singleton; mode starts at Init, where Update
		// does nothing until StartBattle.
		if (_inst == null) {
			_inst = this;
		}
		mode = eMode.Init;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Init, WaitNetwork, WaitContinue, WaitFinish and Finish do nothing here; the mode leaves
		// them only through calls from outside.
		switch (mode) {
		case eMode.StartSection:
			UpdateStartSection();
			break;
		case eMode.Generate:
			UpdateGenerate();
			break;
		case eMode.Battle:
			UpdateBattle();
			break;
		case eMode.Interval:
			UpdateInterval();
			break;
		case eMode.WaitNetwork:
			break;
		case eMode.SectionResult:
			UpdateSectionResult();
			break;
		}
	}

	//=========================================================================
	// メンバー関数
	//=========================================================================
	/// <summary>
	/// ウェーブ開始の初期化処理
	/// </summary>
	private void InitStartSection() {
		mode = eMode.StartSection;
		reqFinishSection = false;
		// ウェーブ番号を表示
		sectionInfo = InterfaceManager.Get().SetSectionInfo();
	}

	/// <summary>
	/// ウェーブ開始時の更新処理
	/// </summary>
	private void UpdateStartSection() {
		// ウェーブ番号の表示が終了したので進める
		if (sectionInfo.IsEnd()) {
			sectionInfo.Dismiss();
			sectionInfo = null;

			// The section timer restarts at zero before each player unit receives the new section
			// number and its section bonus.
			mode = eMode.Generate;
			counter = 0f;

			// 全員のウェーブ情報を更新
			List<UnitController>	unitList = BattleManager.Get().GetAllUnitList( eUnitType.Player );
			for ( int i = 0; i < unitList.Count; ++i ) {
				unitList[i].parameter.SetSectionNo( sectionCnt );
				unitList[i].ExecSectionBonus();
			}
		}
	}

	/// <summary>
	/// ウェーブ更新処理
	/// </summary>
	private void UpdateGenerate() {
		// Each frame tests the half-open window from counter up to but not including timeNext;
		// when time is held, timeNext equals counter, the window is empty and nothing spawns.
		float timeNext = counter;
		if (!BattleManager.Get().battleTutorial.IsEnemyStop()) {
			// Time only advances while fewer than EnemyMax enemies are counted, so spawning pauses
			// at the cap instead of skipping entries.
			if (BattleManager.Get().GetUnitList(eUnitType.Enemy, true, true).Count <= BattleDefine.EnemyMax - 1) {
				timeNext += BattleManager.Get().GetDeltaTime();
			}
		}
		daEneset	eneset = DataManager.eneset;
		BattleSection	section = eneset.section_list[ sectionCnt ];
		int aliveCnt = 0;
		foreach ( EnemyInfo info in section.enemy_list ) {
			if ( info.is_generate ) {
				continue;
			}

			// このタイミングで登場
			if ( counter <= info.appear_time && info.appear_time < timeNext ) {
				GenerateEnemy( info );
				info.is_generate = true;
				GateController gate = StageManager.Get().GetGateController( info.pattern_mst_id );
				if ( gate != null ) {	// ゲートを消す
					gate.DisappearGate();
				}
			}
			// これから登場する敵がいる
			else if ( timeNext <= info.appear_time ) {
				aliveCnt++;
				if (info.IsGateAppear()) {
					// The gate is hidden two seconds before the enemy appears and shown one second
					// before; for appear_time 5 the marks are 3 and 4. If one window covers both
					// marks, only the hiding branch runs.
					if (counter <= (info.appear_time - 2f) && (info.appear_time - 2f) < timeNext) {
						GateController gate = StageManager.Get().GetGateController(info.pattern_mst_id);
						if (gate != null) {	// ゲートを消す
							gate.SetActive(false);
						}
					} else
					if (counter <= (info.appear_time - 1f) && (info.appear_time - 1f) < timeNext) {
						GateController gate = StageManager.Get().GetGateController(info.pattern_mst_id);
						if (gate != null) {	// ゲートを表示
							gate.SetActive(true);
						}
					}
				}
			}

		}
		// 生成予定なし
		if ( aliveCnt <= 0 ) {
			mode = eMode.Battle;
		}

		// Committed after the loop so that every entry is tested against the same window.
		counter = timeNext;
	}

	/// <summary>
	/// バトル中更新
	/// </summary>
	private void UpdateBattle() {
		// ネットワーク未接続の場合
		if (!Singleton<NetworkManager>.GetInstance().SocketConnection || this.reqFinishSection) {
			// 敵がいなくなったらウェーブクリア
			if (BattleManager.Get().GetUnitList(eUnitType.Enemy, true, false).Count <= 0) {
				// Offline, a section ends as soon as no enemies are listed; while connected,
				// ReqFinishSection must also have been called.
				FinishSection();
			}
		}
	}

	/// <summary>
	/// インターバル中更新
	/// </summary>
	private void UpdateInterval() {
		counter += BattleManager.Get().GetDeltaTime();
		// Two-second pause after a clear, then the clear packet for section sectionCnt + 1 is sent
		// and the reply awaited.
		if ( counter >= 2f ) {
			mode = eMode.WaitNetwork;
			BattlePacketManager.Get().SendClearPacket( sectionCnt + 1 );
		}
	}

	/// <summary>
	/// With two or more users in the room, the result panel shows the top attack and support units
	/// before the next section starts; a single user goes straight to the next section.
	/// </summary>
	private void InitSectionResult( ClearRetPacket packet ) {
		if ( packet.room_user_num >= 2 ) {
			mode = eMode.SectionResult;
			counter = 0f;
			sectionResult = InterfaceManager.Get().SetSectionResult();
			sectionResult.Initialize( packet.top_attack_rank.unit_player_data_id, packet.top_support_rank.unit_player_data_id );
		}
		else {
			InitStartSection();
		}
	}

	private void UpdateSectionResult() {
		if ( sectionResult.IsEnd() ) {
			sectionResult.Dismiss();
			sectionResult = null;
			InitStartSection();
		}
	}

	/// <summary>
	/// エネミー生成
	/// </summary>
	private void GenerateEnemy( EnemyInfo info ) {
		// 脱出したならその位置から生成
		UnitController unit = BattleManager.Get().GetUnit( eUnitType.Enemy, info.bs_enemy_info_mst_id );
		// A unit already holding this entry id, such as one hidden by ExecContinue, is shown again
		// and re-initialised without type data; otherwise a new unit is built from the base
		// prefab.
		if( unit != null ) {
			unit.SetVisibility( true );
			unit.InitEnemy( info, null );
		}
		// 新規に生成
		else {
			GameObject obj = Instantiate( Resources.Load( "Stage/Prefabs/UnitBase" ) ) as GameObject;
			obj.name = "UnitEnemy:" + info.bs_enemy_info_mst_id;
			obj.transform.parent = BattleManager.Get().EnemyRoot.transform;
			unit = obj.GetComponent<UnitController>();
			unit.Initialize( eUnitType.Enemy, info.unit_enemy_mst_id, 0, info.bs_enemy_info_mst_id );
			EnemyTypeInfo enemyInfo = DataManager.eneset.GetEnemyTypeInfo(info.unit_enemy_mst_id);
			unit.InitEnemy( info, enemyInfo );
		}
		//ボスウェーブ
		if (info.IsBoss()) {
			PanelBossWarning warning = InterfaceManager.Get().SetBossWarning();
			warning.InitWarning(PanelBossWarning.eType.APPEAR, null);
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.BOSS_APPEAR_2);
			QuestInfo questInfo = DataManager.worldInfo.GetQuestInfo(DataManager.questMstId);
			// The boss music starts three seconds later, after the warning and its sound.
			BattleManager.Get().PlayBGMDelay( questInfo.bossbattle_bgm, 3f );
		} else {
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.ENEMY);
		}
	}

	/// <summary>
	/// 全セクションの敵のロード要求
	/// </summary>
	public void RequestLoadEnemy() {
		foreach ( BattleSection section in DataManager.eneset.section_list ) {
			foreach ( EnemyInfo info in section.enemy_list ) {
				// Requested once per entry, so an enemy type used by several entries is requested
				// several times.
				UnitFactory.RequestLoadUnit( eUnitType.Enemy, info.unit_enemy_mst_id, 1, eResourceTag.None );
			}
		}
	}

	public void StartBattle() {
		sectionCnt = 0;
		// 一度全部falseにする（前回の情報が残ってるため）
		foreach ( BattleSection section in DataManager.eneset.section_list ) {
			foreach ( EnemyInfo info in section.enemy_list ) {
				// EnemyInfo objects stay in DataManager between battles, so their flags are
				// cleared before the first section starts.
				info.is_generate = false;
			}
		}
		InitStartSection();
	}

	/// <summary>
	/// Marks the matching entry of the current section as generated so UpdateGenerate skips it;
	/// IsGenerateEnemy then also reports it as generated.
	/// </summary>
	public void CancelGenerate( long enemy_data_id ) {
		if (DataManager.eneset == null) {// ゲームを抜けた可能性あり
			return;
		}
		// Nothing is cancelled when the current section is past the last one.
		if ( sectionCnt >= DataManager.eneset.section_list.Length ) {
			return;
		}
		BattleSection section = DataManager.eneset.section_list[ sectionCnt ];
		if ( section != null ) {
			foreach ( EnemyInfo info in section.enemy_list ) {
				if( info == null ) {
					continue;
				}
				if ( info.bs_enemy_info_mst_id == enemy_data_id ) {
					info.is_generate = true;
				}
			}
		}
	}

	/// <summary>
	/// セクション終了要求
	/// </summary>
	public void ReqFinishSection() {
		this.reqFinishSection = true;

	}

	/// <summary>
	/// ウェーブクリアー処理
	/// </summary>
	private void FinishSection() {
		this.reqFinishSection = false;
		// Acts only while generating or fighting, so a call in another mode just clears the
		// request.
		if ( Get().GetMode() == eMode.Generate ||
			 Get().GetMode() == eMode.Battle ) {
			if( DLEF.Battle ) {
				Debug.Log( "===EnemyManager FinishSection" );
			}
			// If more sections remain, play waits in Interval; after the last one the clear packet
			// goes out at once, and its reply moves WaitFinish to Finish.
			if( sectionCnt + 1 < DataManager.eneset.section_list.Length ) {
				// インターバルに移行してネットワーク応答待つ
				mode = eMode.Interval;
				counter = 0f;
			}
			else {
				// 全クリア処理
				mode = eMode.WaitFinish;
				counter = 0f;
				BattlePacketManager.Get().SendClearPacket( sectionCnt + 1 );
			}
			// チュートリアルにウェーブクリアを通知
			BattleManager.Get().battleTutorial.CallBattleTrigger(BattleTutorial.eTriggerId.WAVE_CLEAR);
		}
	}

	/// <summary>
	/// ミッション用の強制終了
	/// </summary>
	public void ForceEndSection() {
		ReqFinishSection();
		// Battle mode with the request set ends the section once no enemies are listed, even while
		// connected.
		mode = eMode.Battle;
	}

	/// <summary>
	/// ミッション用の強制クリア
	/// </summary>
	public void ForceBattleWin() {
		ReqFinishSection();
		mode = eMode.Battle;
		// Moving past the last index makes the next FinishSection take the final-clear branch.
		sectionCnt = DataManager.eneset.section_list.Length;
		List<UnitController> list = BattleManager.Get().GetUnitList( eUnitType.Enemy, true, true );
		foreach( UnitController unit in list ) {
			AttackDesc desc = new AttackDesc( 0, eAttackType.OwnDamage );
			desc.atkHitFlag = BattleDefine.AddAttackHitFlag( desc.atkHitFlag, eAttackHitFlag.Death );
			// Each enemy attacks itself with zero damage plus the Death hit flag.
			unit.Attack( desc, unit );
		}
	}

	public void StartNextSection( ClearRetPacket packet ) {
		// The reply is expected to be for the section just cleared, numbered sectionCnt + 1.
		DebugUtils.Assert( packet.bs_no == sectionCnt + 1, "ClearRetPacketError!! bs_no:" + packet.bs_no.ToString() );

		// Stored in every mode so GetClearResult can return it.
		clearRetPacket = packet;

		if ( mode == eMode.WaitNetwork ) {
			int max = DataManager.eneset.section_list.Length;
			// A reply that would move past the last section leaves the mode and section unchanged.
			if( sectionCnt + 1 >= max ) {
				return;
			}
			sectionCnt++;
			InitSectionResult( packet );
		}
		else if ( mode == eMode.WaitFinish ) {
			// ゲーム終了
			mode = eMode.Finish;
		}
	}

	/// <summary>
	/// コンテニュー演出に入る処理
	/// </summary>
	public void ExecWaitContinue() {
		contMode = mode;
		mode = eMode.WaitContinue;
	}

	/// <summary>
	/// コンテニュー演出でOK押して復帰した時の処理
	/// </summary>
	public void ExecContinue() {
		BattleSection section = DataManager.eneset.section_list[ sectionCnt ];

		// 生存しているユニットの座標を調整
		BattleManager.Get().EnableTimePenalty( false );

		foreach( EnemyInfo info in section.enemy_list ) {
			UnitController unit = BattleManager.Get().GetUnit( eUnitType.Enemy, info.bs_enemy_info_mst_id );
			if ( unit != null ) {
				// Surviving enemies are hidden and marked ungenerated so they come out of their
				// gate again; GenerateEnemy later reuses these units.
				if ( unit.IsAlive() ) {		// 脱出したことにする
					unit.SetVisibility( false );
					info.is_generate = false;
					GateController gate = StageManager.Get().GetGateController( info.pattern_mst_id );
					if ( gate != null ) {	// ゲートを表示
						gate.AppearGate();
					}
				}
				else {						// 自身を破棄
					unit.Dismiss();
				}
			}
		}

		// A continue taken during the interval skips the rest of it and sends the clear packet at
		// once.
		if ( contMode == eMode.Interval ) {
			mode = eMode.WaitNetwork;	// モードを戻す
			// クリア通知を送信して応答を待つ
			BattlePacketManager.Get().SendClearPacket(sectionCnt + 1);
		}
		else {
			mode = eMode.Generate;	// モードを戻す
			// -1 means no pending entry has been seen yet; the loop sets it to the earliest
			// appear_time minus one second, floored at zero. With pending times 3 and 7 it becomes
			// 2, so the gate-show mark falls in the first window. If nothing is pending it stays
			// -1, and UpdateGenerate moves to Battle.
			counter = -1;
			foreach ( EnemyInfo info in section.enemy_list ) {
				if ( !info.is_generate ) {
					float minTime = UnityEngine.Mathf.Max( 0f, info.appear_time - 1f );
					if ( counter < 0 || minTime < counter ) {
						counter = minTime;
					}
				}
			}
		}

		InterfaceManager.Get().clearBossWarning();
	}

	public void ExecGameOver() {
		mode = eMode.Finish;
	}

	public void ExecSoloMode() {
		// Resends the clear packet when a reply was being awaited.
		if (mode == eMode.WaitNetwork || mode == eMode.WaitFinish) {
			BattlePacketManager.Get().SendClearPacket(sectionCnt + 1);
		}
	}

	public eMode GetMode() { return mode; }
	public bool IsBattleMode() {
		switch ( Get().GetMode() ) {
		case eMode.Generate:
		case eMode.Battle:
			return true;
		default:
			return false;
		}
	}
	public void SetMode(eMode next) { mode = next; }
	public int GetSectionCnt() { return sectionCnt; }
	public bool IsLastSection() {
		int max = DataManager.eneset.section_list.Length;
		// Also true once ForceBattleWin has moved sectionCnt past the end.
		if( sectionCnt >= max - 1 ) {
			return true;
		}
		return false;
	}
	public float GetSectionTime() { return counter; }
	public ClearRetPacket GetClearResult() { return clearRetPacket; }

	/// <summary>
	/// ボスのいるセクションか
	/// </summary>
	public bool IsBossSection() {
		bool bIsBoss = false;
		foreach ( EnemyInfo info in DataManager.eneset.section_list[ sectionCnt ].enemy_list ) {
			bIsBoss = bIsBoss || info.IsBoss();
		}
		return bIsBoss;
	}

	/// <summary>
	/// 現在のセクションの敵出現ゲートリストを取得
	/// </summary>
	public List<GateController> GetSectionGateControllerList() {
		List<GateController>	list = new List<GateController>();

		foreach (EnemyInfo info in DataManager.eneset.section_list[sectionCnt].enemy_list) {
			if (info.IsGateAppear()) {
				GateController gate = StageManager.Get().GetGateController(info.pattern_mst_id);
				// Each gate is listed once even when several entries use it.
				if (gate != null && !list.Contains(gate)) {
					list.Add(gate);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// 現在のセクションの敵出現ゲート１番目を取得
	/// </summary>
	public GateController GetSectionGateControllerFirst() {
		GateController firstGate = null;
		float firstTime = 0;

		foreach (EnemyInfo info in DataManager.eneset.section_list[sectionCnt].enemy_list) {
			if (info.IsGateAppear()) {
				// Strict comparison keeps the earlier entry when appear times are equal; entries
				// whose gate is missing are skipped.
				if (firstGate == null || info.appear_time < firstTime) {
					GateController gate = StageManager.Get().GetGateController(info.pattern_mst_id);
					if (gate != null) {
						firstTime = info.appear_time;
						firstGate = gate;
					}
				}
			}
		}
		if (firstGate == null) {
			Debug.LogWarning("GetSectionGateControllerFirst :: 敵が登場するゲートが見つかりません！");
		}
		return firstGate;
	}

	/// <summary>
	/// 現在のセクションの敵出現ゲートIDリストの敵の総数を取得
	/// </summary>
	public int GetSectionGateEnemyNum(List<int> pattern_mst_id_list) {
		int result = 0;

		foreach (EnemyInfo info in DataManager.eneset.section_list[sectionCnt].enemy_list) {
			// Counts pending entries only; spawned or cancelled ones are left out.
			if (!info.is_generate && pattern_mst_id_list.Contains(info.pattern_mst_id)) {
				result++;
			}
		}
		return result;
	}

	/// <summary>
	/// 敵が居るか、生成する予定か
	/// </summary>
	public bool IsAliveEnemy( long bs_enemy_info_mst_id ) {
		// Searches every section, so an ungenerated entry in any section counts as alive.
		foreach ( BattleSection bs in DataManager.eneset.section_list ) {
			EnemyInfo info = bs.GetEnemyInfo( bs_enemy_info_mst_id );
			if ( info != null ) {
				// 生成予定である
				if ( !info.is_generate ) {
					return true;
				}
				// 生成済みの敵が生きている
				UnitController unit = BattleManager.Get().GetUnit( eUnitType.Enemy, info.bs_enemy_info_mst_id );
				if ( unit != null && unit.IsAlive() ) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 敵を生成済みか（倒されているか分からない）
	/// </summary>
	public bool IsGenerateEnemy( long bs_enemy_info_mst_id ) {
		// Cancelled entries also count, since CancelGenerate sets the same flag.
		foreach ( BattleSection bs in DataManager.eneset.section_list ) {
			EnemyInfo info = bs.GetEnemyInfo( bs_enemy_info_mst_id );
			if ( info != null) {
				// 生成済み
				if ( info.is_generate ) {
					return true;
				}
			}
		}
		return false;
	}
};
