/*
 * Runs the tutorial battle as a mode machine driven by a DramaManager. StartTutorial loads the
 * drama for the current tutorial step, and Exec, polled each frame, starts playback once loading
 * ends. The drama then sends numbered commands to DramaCallback, which pauses time, stops enemies,
 * moves the camera, sets input permissions and switches to Battle. In Battle mode, Exec checks the
 * trigger the drama is waiting on, and CallBattleTrigger reports battle events back to the drama.
 * ReqRoomInfo and ReqResult wrap the server calls made before and after the battle.
 */
using UnityEngine;

/// <summary>
/// チュートリアル用のバトル処理をしてくれるやつ
/// </summary>
public class BattleTutorial
{
	//バトルチュートリアル経由機能ドラマコールバックIDs... (BTC)
	public enum eDramaCallbackId
	{
		//ゴール
		GOAL_START_EVENT = 1,	// ゴールのイベント開始
		GOAL_SET_LOOP = 2,		// ゴールのイベント終了後のループを設定する

		//バトル
		BATTLE_START = 100,	// バトルスタート

		//バトル.タイム制御
		BATTLE_TIME_PAUSE = 110,	// タイム停止
		BATTLE_TIME_RESUME = 111,	// タイム再開

		//バトル.敵
		BATTLE_ENEMY_STOP = 120,	// 敵の停止
		BATTLE_ENEMY_RESUME = 121,	// 敵の再開

		//バトル.カメラ
		BATTLE_CAMERA_MOVE = 130,	// カメラ移動

		BATTLE_INPUT_MODE = 140,	// 制御モード、説明：BattleManager.Get().inputController.SetPermission();への設定を行う

		//バトル.ユニット
		BATTLE_UNIT_ATK_AREA = 150,	//ユニット出現に伴う攻撃範囲の操作
	}

	//モード
	public enum eMode
	{
		Disable = 0,
		InitRoomInfo,
		Ready,
		Loading,
		Drama,
		Battle
	}
	/// <summary>
	/// Stays Disable until ReqRoomInfo or StartTutorial sets a mode. CallBattleTrigger drops every
	/// trigger while the mode is Disable.
	/// </summary>
	private eMode mode = eMode.Disable;

	//バトルトリガーID
	public enum eTriggerId
	{
		GOAL_EVENT_END	= 1,	//Goalのイベント、最後まで再生が終了した

		UNIT_SET		= 100,	// ユニットを召喚したら
		UNIT_MOVE		= 101,	// ユニットを移動させたら
		UNIT_SPECIAL	= 102,	// ユニットの必殺技を発動させたら
		UNIT_DEAD		= 103,	// ユニットの死亡
		UNIT_PRE_SPECIAL= 104,	// BossActionのトリガー、必殺技発動前
		UNIT_DRAG		= 105,	// マップスクロールしたか
		UNIT_SELECT		= 106,	// ユニットを選択したか

		ENEMY_GENERATE	= 150,	//	敵出現

		//以下ほかで使われているもの
		BATTLE_CLEAR	= 200,	// クェストクリア時	戦闘(Wave)終了ドラマ用
		WAVE_CLEAR		= 201,	// WAVE単位でのクリア時
	}


	//ドラママネージャ
	private DramaManager dramaMgr;

	//敵が停止していますか？
	private bool isEnemyStop = false;

	public class BattleTutorialParam
	{
		public int quest_mst_id;			// クェストデータのID、これを使われて、バトルリクエストをサーバーに送る
		public string result_url;			// リザルトのURL
		public int drama_mst_id;			// ドラマデータのID
		public eTipsCharaType tips_chara;	// ヒント表示するキャラクタ
		public string tips_msg;				// ヒント表示テキスト
	};

	/// <summary>
	/// GetTutorialParam picks entries 0, 1 and 2 for the three tutorial steps. The third entry sets
	/// no quest_mst_id, so it keeps 0 and ReqRoomInfo makes no server requests for it.
	/// </summary>
	public BattleTutorialParam[] tutorialParamList = new BattleTutorialParam[] {
		new BattleTutorialParam
		{
			quest_mst_id = FieldDefine.TutorialQuestMstID_01,
			result_url = "tutorial/battle1_result",
			drama_mst_id = 30,
			tips_chara = eTipsCharaType.Areece,
			tips_msg = "ヒーローアイコンをポイッとすると\nヒーローを召喚できるぞ。"
		},

		new BattleTutorialParam
		{
			quest_mst_id = FieldDefine.TutorialQuestMstID_02,
			result_url = "tutorial/battle2_result",
			drama_mst_id = 500,
			tips_chara = eTipsCharaType.Areece,
			tips_msg = "ヒーロー同士を重ねることで\nヒーローのスキルが発動するぞ。"
		},

		new BattleTutorialParam
		{
			result_url = "tutorial/battle3_result",
			drama_mst_id = 620,
			tips_chara = eTipsCharaType.Areece,
			tips_msg = "画面上でスワイプすればマップの移動\nピンチで拡大・縮小ができるぞ。"
		},
	};

	public BattleTutorial()
	{
	}

	public DramaManager getDramaManager(){ return dramaMgr;}

	/// <summary>
	/// Does nothing until StartTutorial has created the drama manager. Only the Loading and Battle
	/// modes do work here.
	/// </summary>
	public void Exec()
	{
		if( dramaMgr != null ){
			switch( mode ){
			case eMode.Loading:
				if( dramaMgr._IsLoadEnd ){
					dramaMgr.PlayLoadedDrama();
					InterfaceManager.Get().SetWaitScreen(null, 0.0f);
					mode = eMode.Drama;
				}
				break;

			case eMode.Battle:
				// The waiting trigger's string holds an enemy id. The trigger fires once that
				// enemy is no longer alive (UNIT_DEAD) or has been generated (ENEMY_GENERATE). A
				// string that does not parse as a number never fires.
				if( dramaMgr._IsWaitTrigger ){
					long strLong = 0;
					switch( (eTriggerId)dramaMgr._WaitTriggerID ){
					case eTriggerId.UNIT_DEAD:
						if( long.TryParse(dramaMgr._WaitTriggerStr, out strLong) ){
							if( !EnemyManager.Get().IsAliveEnemy( strLong) ){
								CallBattleTrigger(eTriggerId.UNIT_DEAD);
							}
						}
						break;
					case eTriggerId.ENEMY_GENERATE:
						if( long.TryParse(dramaMgr._WaitTriggerStr, out strLong) ){
							if( EnemyManager.Get().IsGenerateEnemy( strLong) ){
								CallBattleTrigger(eTriggerId.ENEMY_GENERATE);
							}
						}
						break;
					}
				}
				break;
			}
		}
	}

	public eMode GetMode(){ return mode; }

	public bool IsEnemyStop(){ return isEnemyStop; }


	public bool IsEndTutorial()
	{
		// Also reports true before StartTutorial, because no drama exists yet.
		if( dramaMgr == null || dramaMgr._IsEnd ){
			return true;
		}
		return false;
	}

	//チュートリアル情報取得
	private BattleTutorialParam GetTutorialParam()
	{

		// Any step other than these three asserts and returns null. Every caller reads fields of
		// the result, so callers need one of these steps.
		switch( Singleton<TutorialManager>.GetInstance().GetTutorialStep() ){
		case TutorialManager.eStep.S001_Intro:	// バトルチュートリアル１回目
			return tutorialParamList[0];
		case TutorialManager.eStep.S500_Hermes: // バトルチュートリアル２回目
			return tutorialParamList[1];
		case TutorialManager.eStep.S600_Hermes2:	// バトルチュートリアル３回目
			return tutorialParamList[2];
		default:
			DebugUtils.Assert( false, "TutorialStepError! : "+Singleton<TutorialManager>.GetInstance().GetTutorialStep());
		break;
		}
		return null;
	}

	public void SetTips( HermesTips tipsWindow )
	{
		var param = GetTutorialParam();

		//ヒントウィンドウ設定
		tipsWindow.SetCharacter( param.tips_chara);
		tipsWindow.Add( param.tips_msg);

	}

	//ルーム情報のリクエスト
	public void ReqRoomInfo()
	{
		var param = GetTutorialParam();

		// A quest id of 0 skips the server setup and goes straight to Ready.
		if( param.quest_mst_id == 0 ){
			mode = eMode.Ready;
		} else {
			DataManager.worldInfo = DataManager.field.GetWorldByAreaMstId(FieldDefine.TutorialAreaMstID);
			mode = eMode.InitRoomInfo;
			Singleton<NetworkManager>.GetInstance().SocketConnection = false;

			HttpSoloBattleReq req = new HttpSoloBattleReq();
			req.quest_mst_id = param.quest_mst_id;
			req.deck_data_id = DataManager.user.last_deck_data_id;
			req.select_deck_unit_data_id = 0;
			req.share_uid = 0;
			req.share_unit_player_data_id = 0;
			req.schedule_no = 1;
			DataManager.questMstId = req.quest_mst_id;

			// Two chained requests. The room from the first supplies the ids for the quest unit
			// request. Mode reaches Ready only when both succeed; otherwise it stays InitRoomInfo
			// and the failing response goes to the error handler.
			WebAPIRequest.Request<daRoomInfo>("battle/solo_battle", req, (WebAPIResponseBase response) => {
				daRoomInfo roomInfo = response as daRoomInfo;
				if (roomInfo.IsOk()) {
					DataManager.room = roomInfo;
					DataManager.user.last_deck_data_id = roomInfo.last_deck_data_id;

					HttpBattleInfoReq req1 = new HttpBattleInfoReq ();
					req1.room_data_id = DataManager.room.room_data_id;
					req1.area_mst_id = DataManager.room.area_mst_id;
					req1.quest_mst_id = DataManager.room.quest_mst_id;
					WebAPIRequest.Request<daBattleInfo> ("battle/quest_unit", req1, (WebAPIResponseBase resRoom) => {
						daBattleInfo resInfo = resRoom as daBattleInfo;

						if (resInfo.IsOk ()) {
							mode = eMode.Ready;
						} else {
							// Passes the unit response to the error handler.
							WebAPIResultHandle.Handle(resInfo, null);
						}
					});
				} else {
					WebAPIResultHandle.Handle( roomInfo, null);
				}
			});
		}
	}

	//バトル結果のリクエスト
	public void ReqResult()
	{
		var param = GetTutorialParam();

		// The request has no body. User data is stored and the tutorial step advanced only on
		// success, but ExecBattleEnd runs in both cases.
		WebAPIRequest.Request<HttpTutorialBattleRes>( param.result_url, null, (WebAPIResponseBase response) => {
			if( !response.IsOk()){	// ステータス異常
				WebAPIResultHandle.Handle( response, null );
			} else {	// 成功
				HttpTutorialBattleRes tutorialRes = response as HttpTutorialBattleRes;
				DataManager.user.unit_info = tutorialRes.unit_info;
				DataManager.user.crystal = tutorialRes.crystal;
				Singleton<TutorialManager>.GetInstance().NextStep();
			}
			BattleManager.Get().ExecBattleEnd( BattleManager.eEndFlag.ResultComm );
		});
	}


	/// <summary>
	/// Debug commands and the mask are turned off, and the callback is set before loading. Mode
	/// Loading tells Exec to play the drama once the load ends.
	/// </summary>
	public void StartTutorial()
	{
		//ドラママネージャ生成
		dramaMgr = DramaManager.Create();

		dramaMgr._EnableDebugCmdArr = false;
		dramaMgr._EnableMask = false;

		//コールバック関数
		dramaMgr._MessageCallback = DramaCallback;

		//ドラマデータをロードしてチュートリアル開始
		dramaMgr.Load( GetTutorialParam().drama_mst_id );

		mode = eMode.Loading;
	}

	//ドラマコールバック
	private void DramaCallback( int id, string msg )
	{
		Debug.Log( "*****Callback id=" + id);
		// Ids that are not in eDramaCallbackId match no case and are ignored.
		switch( (eDramaCallbackId)id ){
		//ゴール
		case eDramaCallbackId.GOAL_START_EVENT:
			// When the goal event ends, GoalEventCallback sends GOAL_EVENT_END back to the drama.
			StageManager.Get().GetGoalController().StartEvent( msg, GoalEventCallback);
			break;

		case eDramaCallbackId.GOAL_SET_LOOP:
			StageManager.Get().GetGoalController().SetLoopEvent( msg);
			break;

		//バトル
		case eDramaCallbackId.BATTLE_START:	//バトルスタート
			// From here on, Exec polls the drama's waiting triggers.
			mode = eMode.Battle;
			break;

		case eDramaCallbackId.BATTLE_TIME_PAUSE:	//タイム停止
			BattleManager.Get().SetTimeScale(0.0f);
			break;
		case eDramaCallbackId.BATTLE_TIME_RESUME:	//タイム再開
			BattleManager.Get().SetTimeScale(1.0f);
			break;

		// Other code reads this through IsEnemyStop.
		case eDramaCallbackId.BATTLE_ENEMY_STOP:
			isEnemyStop = true;
			break;
		case eDramaCallbackId.BATTLE_ENEMY_RESUME:
			isEnemyStop = false;
			break;

		case eDramaCallbackId.BATTLE_CAMERA_MOVE:
		{
			Vector3 pos = CameraManager.Get().GetCameraPosition();
			// msg is "x,y". For example, "12.5,3" pans to x 12.5, y 3 at the default zoom. Any
			// other count of parts keeps the current camera position, and a part that fails to
			// parse sets that coordinate to 0.
			string[] split = msg.Split( new char[]{ ',' });
			if( split.Length == 2 ){
				float.TryParse( split[0], out pos.x);
				float.TryParse( split[1], out pos.y);
			}
			CameraManager.Get().SetZoom( CameraManager.Get().orthoYDefCnst, pos, 1.0f, CameraManager.eZoomType.SlowStart, true);
		}
		break;

		case eDramaCallbackId.BATTLE_INPUT_MODE:
		{
			// msg is "flag,point,power". The flag must be an ePermissionFlag name, because
			// Enum.Parse throws on anything else. A missing or unparsable point or power stays 0.
			string[] split = msg.Split( new char[]{ ',' });
			InputController.ePermissionFlag pf = InputController.ePermissionFlag.AllDisable;
			int point = 0;
			int power = 0;
			if( split.Length >= 1 ){
				pf = (InputController.ePermissionFlag)System.Enum.Parse( typeof(InputController.ePermissionFlag), split[0]);
			}
			if( split.Length >= 2 ){
				int.TryParse( split[1], out point);
			}
			if( split.Length >= 3 ){
				int.TryParse( split[2], out power);
			}
			BattleManager.Get().inputController.SetPermission( pf, point, power);
		}
		break;

		case eDramaCallbackId.BATTLE_UNIT_ATK_AREA:
		{
			int mstid = 0;
			// msg holds a unit master id, and an unparsable value gives 0. Nothing changes when no
			// player unit has that id.
			int.TryParse( msg, out mstid);
			UnitController unitCtrl = BattleManager.Get().GetUnitByMstId( eUnitType.Player, mstid);
			if( unitCtrl != null ){
				InterfaceManager.Get().panelUnitMarker.SetUnitController( unitCtrl);
			}
		}
		break;
		}		
	}

	//ゴールのドラマ終了後
	private void GoalEventCallback()
	{
		CallBattleTrigger( eTriggerId.GOAL_EVENT_END);
	}


	//ドラマに向けてバトルトリガーの発動
	public void CallBattleTrigger( eTriggerId trigger_id )
	{
		// Triggers are ignored while the mode is Disable.
		if( mode == eMode.Disable){
			return;
		}

		dramaMgr.InvokeTrigger((int) trigger_id);
	}
}
