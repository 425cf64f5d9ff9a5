/*
 * Runs the continue-or-give-up panel shown after a lost stage. Update drives a state machine:
 * after the opening animation, solo play waits for a click, while multiplayer shows each human
 * player's model and a countdown that gives up when it expires. OK spends a ticket or crystal, or
 * opens the purchase dialog. In multiplayer with an open socket, the continue is first confirmed
 * over the socket. NG and every failure go through ProcessClickNG, which sends one give-up request
 * and leads to the retire dialog. ReceiveContinue applies other players' choices, and WaitStart
 * then resumes the battle and destroys the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelStageLose : MonoBehaviour
{

	///通信コンティニューの待機カウント数 Start()で算出
	const int contTimeMax_Wait = 11;

	/// <summary>
	/// Update acts only in Event, CountDown and WaitStart; WaitSelect and WaitNetwork idle until a
	/// click or packet changes the state.
	/// </summary>
	enum ContStatus
	{
		Event,
		CountDown,
		WaitSelect,
		WaitNetwork,
		WaitStart,
		Next,
	} ContStatus status;

	//Info

	enum ContUserStatus
	{
		None,
		Waiting,//未選択
		Enable,//選択し続行
		Disable,//選択し拒否
	}
	class ContUserInfo
	{
		public ContUserStatus status;
		public UserStatus userInfo;
		public BattleUserInfo btlInfo;
		public Transform unit;
	}
	/// <summary>
	/// Filled from index 0 with human players only, so a slot index is not the player's original
	/// index; unused slots stay null.
	/// </summary>
	ContUserInfo[] userList;

	/// <summary>
	/// Set on the first give-up and never cleared, so the give-up request goes out at most once
	/// even if countdown, NG and a failed packet all trigger it.
	/// </summary>
	bool isProcessClickNG = false;

	List<Transform> myUnitList = new List<Transform>();

	//Scene

	public Transform[] transMultiUnit;
	public GameObject[] objMultiInfo;
	public UILabel[] lblMultiInfo;
	public UISprite[] sprMultiInfo;
	public UILabel lblTitle;
	public UILabel lblCount;
	public UISprite sprIcon;
	public UILabel lblIconNum;
	public UIButton[] btnList;
	public Collider colWeb;
	public GameObject obj3Button;
	public GameObject obj2Button;
	public GameObject obj1Button;
	public GameObject objDialogRoot;
	public GameObject objWebButton;
	public GameObject objWebView;
	public GameObject objWindow;

	//Dialog

	enum DialogType
	{
		UseTicket,
		UseCrystal,
		BuyCrystal,
		GameOver,
	} DialogType dialogType;
	/// <summary>
	/// Nonzero selects the ticket dialog, sends continue type 1 and decides which count
	/// ReceiveContinue shows.
	/// </summary>
	int ticketNum;

	//Count


	const int contTimeMax = 10;//スライド10回分
	float contStep;//+dの間隔
	float contTime;//+d回数
	int contTimeI;//+dの整数の部分（表示用）

	void Start()
	{
		InitParam();
		InitScene();

		//FieldEffect停止しByeByeに移す必要あり
		StageManager.Get().GetGoalController().StartEvent("GoalObjectFailed");

		myAnim.Play("BattleStageLoseStart");
	}

	/// <summary>Param</summary>
	Animation myAnim;
	/// <summary>
	/// Resets the countdown to 22 seconds (display 11) and builds the dialog, then fills userList,
	/// skipping players with a cpuController. The battle info kept is the last entry matching the
	/// player's room_user_data_id.
	/// </summary>
	void InitParam()
	{
		myAnim = GetComponent<Animation>();

		contStep = 2.0f;
		contTime = contTimeMax_Wait * contStep;
		contTimeI = contTimeMax_Wait;

		status = ContStatus.Event;

		InitDialog();

		int cnt = 0;
		userList = new ContUserInfo[4];
		for (int i = 0; i < 4; ++i)
		{
			var unit = PlayerManager.Get().GetUserDataByIndex(i);

			if (unit != null && unit.cpuController == null)
			{
				userList[cnt] = new ContUserInfo();
				userList[cnt].status = ContUserStatus.Waiting;
				userList[cnt].userInfo = unit;

				foreach (var btlInfo in DataManager.battle.battle_user_info)
				{
					if (btlInfo.room_user_data_id == unit.userInfo.room_user_data_id)
					{
						userList[cnt].btlInfo = btlInfo;
					}
				}

				lblMultiInfo[cnt].text = "...";

				//User
				if (PlayerManager.Get().IsOwn(unit.userInfo.room_user_data_id))
				{
					// Other players get their room number plus "P", e.g. 2 gives "2P", and the
					// colour comes from the same number.
					sprMultiInfo[cnt].spriteName = "YOU";
				}
				else
				{
					sprMultiInfo[cnt].spriteName = unit.userInfo.room_user_data_no.ToString() + "P";
				}
				sprMultiInfo[cnt].MakePixelPerfect();
				sprMultiInfo[cnt].color = BattleDefine.GetUserColor(eUserColorType.Default, unit.userInfo.room_user_data_no);

				++cnt;
			}
			// Indexed by i, not cnt; all four stay hidden until InitUnit shows the filled slots.
			objMultiInfo[i].SetActive(false);
		}
	}

	/// <summary>
	/// Priority: a held ticket, then crystals, then (solo only) an offer to buy, otherwise the
	/// multiplayer game-over notice with three buttons. A spend shows before and after, e.g. 3
	/// crystals gives "3→2". It re-enables every button, so it also serves as the purchase dialog's
	/// callback to rebuild the prompt.
	/// </summary>
	void InitDialog ()
	{
		bool isSocketOpen = Singleton<NetworkManager>.GetInstance ().SocketConnection && Singleton<NetworkManager>.GetInstance ().IsOpenSocket ();

		objWindow.transform.localScale = new Vector3 (610f, 480f, 1f);

		ticketNum = 0;
		if (DataManager.user.used_item_info != null) {
			ticketNum = DataManager.user.GetItemNum (2);	//復活の書
		}
		foreach (UIButton button in btnList) {
			button.isEnabled = true;
		}

		if (ticketNum > 0)
		{
			this.lblTitle.text = "復活の書を使ってコンティニューしますか？\n"+"所持数：" + ticketNum.ToString();
			if(isSocketOpen)
			{
				this.lblTitle.text += "\n\n[FF0000]コンティニューをすると、参加プレイヤー\n全員が戦闘を再開できます。[FFFFFF]";
			}
			sprIcon.spriteName = "icon_Continue";
			lblIconNum.text = ticketNum.ToString() + "→" + (ticketNum - 1).ToString();
			this.dialogType = DialogType.UseTicket;

			obj2Button.SetActive(true);
			obj1Button.SetActive(false);
			objWebButton.SetActive(false);
		}
		else if (DataManager.user.crystal > 0)
		{
			this.lblTitle.text = "クリスタルを使ってコンティニューしますか？\n"+"所持数：" + DataManager.user.crystal.ToString();
			if(isSocketOpen)
			{
				this.lblTitle.text += "\n\n[FF0000]コンティニューをすると、参加プレイヤー\n全員が戦闘を再開できます。[FFFFFF]";
			}
			sprIcon.spriteName = "icon_Crystal";
			lblIconNum.text = DataManager.user.crystal.ToString() + "→" + (DataManager.user.crystal - 1).ToString();
			this.dialogType = DialogType.UseCrystal;

			obj2Button.SetActive(true);
			obj1Button.SetActive(false);
			objWebButton.SetActive(false);
		}
		else if( !BattleManager.Get().IsMulti() )
		{
			this.lblTitle.text = "クリスタルを使ってコンティニューできます。\nクリスタルを購入しますか？" + "\n必要数：1";
			sprIcon.spriteName = "icon_Crystal";
			lblIconNum.text = "0";
			this.dialogType = DialogType.BuyCrystal;

			obj2Button.SetActive(true);
			obj1Button.SetActive(false);
			objWebButton.SetActive(false);
		}
		else
		{
			this.lblTitle.text = "クリスタルがないためコンティニューできません。" + "\n\n[FF0000]※他のプレイヤーのコンティニューを\n待たない場合は、ギブアップを押してください。[FFFFFF]";
			sprIcon.spriteName = "icon_Crystal";
			lblIconNum.text = "0";
			this.dialogType = DialogType.GameOver;

			obj3Button.SetActive(true);
			obj2Button.SetActive(false);
			obj1Button.SetActive(false);
			objWebButton.SetActive(false);
		}
	}

	/// <summary>Scene</summary>
	void InitScene()
	{
	}


	/// <summary>Unit Model</summary>
	void InitUnit()
	{
		// A slot is shown, with a model from its first non-null deck entry, only if such an entry
		// exists.
		for(int i=0; i<4; ++i)
		{
			objMultiInfo[i].SetActive(false);
			if(userList[i] != null)
			{
				foreach (var unitInfo in userList[i].btlInfo.deck_info)
				{
					if (unitInfo != null)
					{
						objMultiInfo[i].SetActive(true);
						userList[i].unit = SetUnit(i, unitInfo.unit_player_mst_id);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// The three motions loaded are the ones ReceiveContinue plays for waiting, given-up and
	/// continuing players. Scale is multiplied by the anchor's, e.g. 1.0 under a 0.5 anchor gives
	/// 0.5; UpdateUnit sets the position every frame.
	/// </summary>
	public Transform SetUnit(int idx, int unit_id)
	{
		var motions = new eUnitMotion[]{
			eUnitMotion.Stun,
			eUnitMotion.WaitPinch,
			eUnitMotion.Win,
		};
		Transform model = UnitFactory.CreatePickUnit(eUnitType.Player, unit_id, motions, LayerMask.NameToLayer("Front3D"));
		model.localPosition = Vector3.zero;
		model.localRotation = Quaternion.Euler(0, 180, 0);
		model.localScale = new Vector3(
			model.localScale.x * transMultiUnit[idx].localScale.x,
			model.localScale.y * transMultiUnit[idx].localScale.y,
			model.localScale.z * transMultiUnit[idx].localScale.z
		);
		return model;
	}

	/// <summary>
	/// Called every frame by Update: each anchor's GUI position is converted with GUIToWorldFront
	/// and z flattened to 0, so the models follow the UI.
	/// </summary>
	public void UpdateUnit()
	{
		for(int i=0; i<4; ++i)
		{
			if(userList[i] != null && userList[i].unit != null)
			{
				Vector3 pos = CameraManager.Get().GUIToWorldFront(transMultiUnit[i].position);
				pos.z = 0f;
				userList[i].unit.position = pos;
			}
		}
	}


	/// <summary>Update</summary>
	void Update()
	{
		switch(status)
		{
		// No click is accepted until the start animation finishes.
		case ContStatus.Event:
			if(!myAnim.isPlaying)
			{
				myAnim.Play("BattleStageLoseSelect");

				if(BattleManager.Get().IsMulti())
				{
					// Only multiplayer gets models and a countdown; solo hides the count and waits
					// without a limit.
					InitUnit();
					status = ContStatus.CountDown;
				}
				else
				{
					lblCount.gameObject.SetActive(false);
					status = ContStatus.WaitSelect;

					//マルチ前半部分処理
					if( dialogType == DialogType.GameOver )
					{
						BattleManager.Get ().ExecPreGameOver ();
					}
				}
			}
			break;
		case ContStatus.CountDown:
			// With contStep 2, contTime starts at 22 and (int)(contTime/2)+1 stays 11 ("Wait...")
			// until contTime drops below 20, then ticks to 10 with a sound, down to 1. At zero the
			// player gives up.
			contTime -= BattleManager.Get().GetDeltaTime();
			if (contTime > 0f)
			{
				int newContTimeI = (int)(contTime / contStep) + 1;
				if (contTimeI != newContTimeI)
				{
					contTimeI = newContTimeI;
					Singleton<SoundManager>.GetInstance().PlaySE(eSound.COUNT_DOWN,null);
				}
				lblCount.text = (contTimeI <= contTimeMax) ? contTimeI.ToString() : "Wait...";
			}
			else
			{
				// Next is set first so this branch stops even if ProcessClickNG's guard skips the
				// request.
				status = ContStatus.Next;
				ProcessClickNG();
			}
			break;
		case ContStatus.WaitSelect:
			break;
		case ContStatus.WaitNetwork:
			break;
		case ContStatus.WaitStart:
			// contTime now holds the restart delay set by ReceiveContinue: 5 seconds, or 0 to
			// continue next frame.
			contTime -= BattleManager.Get().GetDeltaTime();
			if( contTime <= 0f )
			{
				BattleManager.Get().ExecContinue();
				Disappear();
			}
			break;
		}

		UpdateUnit();
	}


	/// <summary>
	/// Unity destroys objects at frame end, so code after a call here, such as the video
	/// transition, still runs.
	/// </summary>
	void Disappear()
	{
		StageManager.Get().GetGoalController().FinishEvent();
		StageManager.Get().FinishFieldEffect();
		StageManager.Get().ReqFade(StageManager.eFadeType.Fog, 1f);
		StageManager.Get().ReqFade(StageManager.eFadeType.FogBack, 1f);

		for(int i=0; i<4; ++i)
		{
			if(userList[i] != null && userList[i].unit != null)
			{
				Destroy(userList[i].unit.gameObject);
			}
		}

		Destroy(this.gameObject);
	}

	void OnClickOK ()
	{
		// Ignored outside CountDown and WaitSelect, and while "Wait..." is shown.
		if( this.status != ContStatus.CountDown && this.status != ContStatus.WaitSelect )
		{
			return;
		}
		if( this.status == ContStatus.CountDown && this.contTimeI > contTimeMax )
		{
			return;
		}
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_1,null);

		switch(this.dialogType)
		{
		case DialogType.UseTicket:
		case DialogType.UseCrystal:
			ExecContinueConfirm();
			break;
		case DialogType.BuyCrystal:
			{
				foreach (UIButton button in btnList) {
					button.isEnabled = false;
				}
				PurchaseDialog.Create (objDialogRoot, false, InitDialog);
				break;
			}
		case DialogType.GameOver:
			// In the game-over dialog OK means giving up.
			ProcessClickNG();
			break;
		}
	}

	void OnClickNG ()
	{
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_6,null);

		ProcessClickNG();
	}

	/// <summary>
	/// Locks input, moves to Next and sends the give-up request. On an error the shared handler
	/// runs and the panel stays locked. With a stamina refund, the refund dialog comes first and
	/// the retire dialog follows when it closes; the new stamina values are stored right after the
	/// dialog is requested.
	/// </summary>
	void ProcessClickNG ()
	{
		//連続タップ抑止
		if( isProcessClickNG)
		{
			return;
		}
		isProcessClickNG = true;

		foreach(UIButton btn in btnList)
		{
			btn.isEnabled = false;
		}
		colWeb.enabled = false;

		status = ContStatus.Next;

		//コンティニューを拒否する通信
		HttpBattleGiveupReq request = new HttpBattleGiveupReq();
		request.room_user_data_id = DataManager.room.room_user_data_id;
		WebAPIRequest.Request<HttpBattleGiveupRes>("battle/giveup",
			request, (response) => {
			HttpBattleGiveupRes giveupRes = response as HttpBattleGiveupRes;
			if (!giveupRes.IsOk())
			{
				WebAPIResultHandle.Handle(response, null);
				return;
			}
			if ( giveupRes.repayment_rate > 0 )
			{
				string message = "スタミナが" + giveupRes.repayment_rate.ToString () + "%戻ります";
				Singleton<SceneManager>.GetInstance().RequestSystemDialog (
					(result) => {
					this.DispRetireDialog();
					return;
					},
					"スタミナ返却",
					message,
					"OK"
				);
				DataManager.user.stamina = giveupRes.after_stamina;						//スタミナ個人
				DataManager.user.stamina_updated = giveupRes.stamina_updated;	//スタミナ単体
			}
			else
			{
				this.DispRetireDialog();
			}
		});
		return;
	}

	/// <summary>
	/// In review mode the dialog is a one-button retire notice with no video. Closing it runs
	/// ExecGameOver and Disappear, then opens the video screen only if the right button was chosen
	/// outside review mode.
	/// </summary>
	void DispRetireDialog ()
	{
        string dialogTitle = "みんなのプレイ動画";
        string dialogMessage = "\n\n【 動画を見て攻略のヒントにしよう！】\n";
        string button_right = "動画を見る";
        string button_left = "動画を見ない";
        if (DataManager.isReview ())
        {
            dialogTitle = "リタイア";
            dialogMessage = string.Empty;
            button_right = "OK";
            button_left = null;
        }

        BattleManager.Get().ExecPreGameOver ();

		string lastHint = "パーティを強化して、再チャレンジしよう！";
		if( !string.IsNullOrEmpty(DataManager.battle.hint) )
		{
			lastHint = DataManager.battle.hint;
		}
		Singleton<SceneManager>.GetInstance().RequestSystemDialog (
			(result) => {
			BattleManager.Get().ExecGameOver();
			Disappear();
			if( result && !DataManager.isReview() )
			{
				this.TransitionLobiMovie ();
			}
			},
            dialogTitle,
            lastHint + dialogMessage,
            button_right,
            button_left
		);
	}

	/// <summary>
	/// Difficulty comes from the last digit of quest_mst_id, e.g. 1203 gives index 3; double spaces
	/// in the quest name become underscores before the JSON metadata is concatenated.
	/// </summary>
	void TransitionLobiMovie ()
	{
		var qInfo = DataManager.worldInfo.GetQuestInfo (DataManager.room.quest_mst_id);
		string qName = qInfo.detail.quest_name;

		string difficulty = null;
		string multi = null;
		int diffiId = qInfo.quest_mst_id % 10;
		difficulty = FieldConst.DifficultyName[diffiId];

		if( qInfo.is_multi ){
			multi = "マルチ";
		}else{
			multi = "ソロ";
		}

		qName = qName.Replace ("  ", "_");

		string metaData =
			"{\"difficulty\":\"" + difficulty + "\"," +
			"\"is_multi\":\"" + multi + "\"," +
			"\"stage\":\"" + qName + "\"}";
		Debug.Log( "info.difficulty:" +qInfo.difficulty + " meta:" + metaData);
		Kayac.Lobi.SDK.LobiRecBridge.PresentLobiPlay (string.Empty, string.Empty, false, metaData);
	}

	void OnClickWebView ()
	{
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_1,null);

		//プライバシーポリシー遷移
		WebviewDialog.CreateWebviewWindow("legal_document/asofjp", null, objWebView);
	}

	/// <summary>Manager Control</summary>
	void ExecContinueConfirm()
	{
		// Parks the state in WaitNetwork so Update idles and OK is ignored. With an open socket,
		// ExecContinue waits for ReceiveContinueConfirm; otherwise it runs at once.
		bool isSocketOpen = Singleton<NetworkManager>.GetInstance().SocketConnection && Singleton<NetworkManager>.GetInstance().IsOpenSocket();

		foreach(UIButton btn in btnList)
		{
			btn.isEnabled = false;
		}
		colWeb.enabled = false;
		lblTitle.text = "通信中...";

		status = ContStatus.WaitNetwork;

		if (isSocketOpen)
		{
			BattlePacketManager.Get().SendContinueConfirmPacket();
		}
		else
		{
			ExecContinue();
		}
	}

	/// <summary>
	/// Type is 1 for a ticket, 0 for a crystal. On success the returned crystal count and used
	/// items are stored and the continue_id is sent over the battle socket; the restart itself is
	/// driven by ReceiveContinue.
	/// </summary>
	void ExecContinue()
	{
		var req = new HttpBattleContinueReq ();
		req.room_data_id = DataManager.room.room_data_id;
		req.room_user_data_id = DataManager.room.room_user_data_id;
		req.is_online = Singleton<NetworkManager>.GetInstance ().IsOpenSocket () ? 1 : 0;
		req.bs_num = EnemyManager.Get ().GetSectionCnt ();
		req.type = (ticketNum > 0) ? 1 : 0;
		WebAPIRequest.Request<HttpBattleContinueRes>("battle/battle_continue", req
		                                             , (response) => {
			HttpBattleContinueRes contRes = response as HttpBattleContinueRes;
			if (!contRes.IsOk())
			{
				WebAPIResultHandle.Handle(response, null);
				return;
			}
			DataManager.user.crystal = contRes.crystal;
			DataManager.user.used_item_info = contRes.used_item_info;
			BattlePacketManager.Get().SendContinuePacket(contRes.continue_id);
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.JINGLE_CONTINUE,null);

			foreach(Transform t in myUnitList)
			{
				t.GetComponent<Animation>().Play(eUnitMotion.Win.ToString());
			}
		});
	}

	//マルチはサーバ通信→αAPI化→バトル開始通達の流れ
	//サーバからバトル開始通達がパケットで来たとき（マルチではOKボタン押しただけでは開始しない）
	public void ReceiveContinueConfirm(ContinueConfirmRetPacket packet)
	{
		// A nonzero result is treated as giving up.
		if( packet.result != 0 ){
			//コンティニュー失敗
			ProcessClickNG();
			return;
		}

		//成功
		ExecContinue();
	}

	//コンティニューをすると参加プレイヤーの戦闘継続
	//ギブアップをすると参加プレイヤーがコンティニュー不可に
	public void ReceiveContinue(ContinueRetPacket packet)
	{
		// A nonzero result means giving up. With an open socket, each shown player's status is
		// recomputed: absent from user_data means Disable, is_continue 0 Waiting, otherwise
		// Enable. Motion and label change only on a status change, so repeated packets don't
		// restart animations.
		bool isSocket = Singleton<NetworkManager>.GetInstance().SocketConnection;
		bool isSocketOpen = isSocket && Singleton<NetworkManager>.GetInstance().IsOpenSocket();
		string userName = string.Empty;

		if(packet.result != 0){
			ProcessClickNG();
			return;
		}

		//各ユーザのダイアログ表示を更新
		for (int i=0; i<4; ++i)
		{
			if(isSocket && isSocketOpen && userList[i] != null)
			{
				ContUserStatus newStatus = ContUserStatus.Disable;
				foreach (var data in packet.user_data) {
					if( data.room_user_data_id == userList[i].userInfo.userInfo.room_user_data_id )
					{
						newStatus = (data.is_continue == 0) ? ContUserStatus.Waiting : ContUserStatus.Enable;
					}
				}
				if( userList[i].status != newStatus )
				{
					userList[i].status = newStatus;
					if(userList[i].unit != null)
					{
						switch(userList[i].status)
						{
						case ContUserStatus.Disable:
							//鳴かせた後止まると首がぷらぷらするので、WaitPinch流用
							userList[i].unit.GetComponent<Animation>().Play(eUnitMotion.WaitPinch.ToString());
							lblMultiInfo[i].text = "GiveUp!";
							break;
						case ContUserStatus.Waiting:
							userList[i].unit.GetComponent<Animation>().Play(eUnitMotion.Stun.ToString());
							lblMultiInfo[i].text = "...";
							break;
						case ContUserStatus.Enable:
							userList[i].unit.GetComponent<Animation>().Play(eUnitMotion.Win.ToString());
							lblMultiInfo[i].text = "OK!";
							break;
						}
					}
				}
			}
		}

		//コンティニューをした送信者の名前を保持（ダイアログ、ギブアップ処理前の修復
		foreach (var data in packet.user_data) {
			// The last matching uid supplies the name, which stays empty if none matches.
			if( data.uid == packet.continue_uid )
			{
				userName = data.name;
			}
		}

		// With a socket, a 5-second WaitStart delay follows and the buttons are hidden. When
		// another player paid, the icon shows an unchanged count, e.g. "3→3".
		if(packet.battle_start == (int)eBattleStart.Yes)
		{
			if(isSocket && isSocketOpen)
			{
				lblTitle.text = userName + "さんがコンティニューしました";
				lblCount.text = string.Empty;
				status = ContStatus.WaitStart;
				contTime = 5f;

				obj2Button.SetActive(false);
				obj1Button.SetActive(false);

				//自分がコンティニューした場合は修正
				if (packet.continue_uid != DataManager.user.uid) {
					if(ticketNum > 0)
					{
						lblIconNum.text = ticketNum.ToString() + "→" + (ticketNum).ToString();
					}
					else
					{
						lblIconNum.text = DataManager.user.crystal.ToString() + "→" + (DataManager.user.crystal).ToString();
					}
				}

			}
			else
			{
				//ソケット通信を失敗していたらボタンを押しても成功してしまうの対処
				lblCount.text = string.Empty;
				// Without an open socket the delay is zero, so Update continues next frame.
				status = ContStatus.WaitStart;
				contTime = 0f;
			}
		}
	}
}
