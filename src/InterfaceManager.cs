/*
 * A singleton battle UI controller that other battle code reaches through the static Get. Awake
 * puts the panels into an empty state and shows the voice panel only when a socket is open. Each
 * frame, Update first eases the loading bar. Once the sequence is past StageView, it also flushes
 * the outgoing voice queue, shows received voices one at a time, refreshes the menu button and
 * ticks the timer. Unit cut-ins wait in a queue: the head is the one on screen, and NextCutIn
 * drops the finished head and plays the next. Most overlays are prefabs loaded from Resources and
 * added under panelCutIn, panelMessage, panelIndicator or panelMenu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//====================================================================================
// バトル中のUI周りの処理
//====================================================================================
public class InterfaceManager :MonoBehaviour
{
	/// <summary>
	/// Types passed to CreateAutoComment: Exit becomes a plain text message and every other value
	/// becomes a unit cut-in.
	/// </summary>
	public enum eAutoComment
	{
		CreatePlayer = 0,
		Skill,
		SkillTo,
		Dead,
		Exit,
		GoalAttacked,
	}

	/// <summary>
	/// Eight directions numbered from N at 0 and turning through W, S and E; Max is the count of 8
	/// and None is -1.
	/// </summary>
	public enum eCutInDir
	{
		None = -1,
		N = 0,
		NW,
		W,
		SW,
		S,
		SE,
		E,
		NE,
		Max,
	}

	public GameObject		panelIndicator;				// 依存関係
	public GameObject		panelIndicator2;			// 依存関係２
	public GameObject		panelUnitBase;				// ユニット土台パネル
	public GameObject		panelMessage;				// メッセージ
	public GameObject		panelCutIn;					// カットイン
	public GameObject		panelMenu;					// 情報パネル
	public GameObject		panelDialog;				// ダイアログパネル
	public GameObject		objGoalHp;					// ゴールHP
	public GameObject		objDeadCount;				// 死亡数
	public GameObject		panelFadeScreen;			// 画面フェード用パネル
	/// <summary>
	/// Kept so SetBossWarning can destroy the previous warning before it creates a new one.
	/// </summary>
	GameObject				bossWarning;				// ボス発生ワーニング

	public PanelBattleInfo	panelBattleInfo;			// バトル情報
	public PanelUnitInfo	panelUnitInfo;				// ユニット情報
	public PanelUnitMarker	panelUnitMarker;			// ユニットマーカー
	public PanelUserStatus	panelUserStatus;			// ユーザーステータス
	public PanelTime		panelTime;					// 制限時間

	// 読み込み画面
	public GameObject		panelWaitScreen;			// 読み込み画面
	public GameObject		objTipsParent;				// ヒントスロットの親
	public UILabel			lblWaitScreen;				// 読み込みメッセージ
	public UISlider			sliderWaitScreen;			// 読み込みバー
	/// <summary>
	/// Value the loading slider eases toward each frame; set by SetWaitScreen.
	/// </summary>
	float					targetRate;

	public PanelVoice		panelVoice;					// ボイス情報

	// ボイス出入りアニメーション
	public UITweener		tweenVoice;					// ボイス情報アニメーション

	// 収録済みボイス定型文書
	public Transform[]		transVoiceList;				// ボイス定型文
	/// <summary>
	/// Tinted with the local user's color in Awake when a socket is open.
	/// </summary>
	public UISprite[]		sprVoiceBase;				// ボイス土台

	// バトルポーズ
	public PanelPause		panelPause;					// ポーズパネル

	public GameObject		objFast;					// 早送りボタン土台
	public UISprite			sprFast;					// 早送りボタン
	public UIButton			btnMenu;					// メニューボタン
	public GameObject		objMenu;					// メニュー全体
	public UISprite			sprMenu;					// メニューボタン

	/// <summary>
	/// The head is the cut-in currently on screen; later entries wait behind it until NextCutIn.
	/// </summary>
	Queue<CutInUnit>		cutInQueue = new Queue<CutInUnit>();		// カットインキュー
	/// <summary>
	/// Voices placed by this player, sent together as one packet by UpdateVoice.
	/// </summary>
	Queue<PacketVoiceData>	voiceSendQue = new Queue<PacketVoiceData>();		// ボイスデータ送信キュー
	/// <summary>
	/// Voices from other users, shown one at a time by UpdateVoice.
	/// </summary>
	Queue<PacketVoiceData>	voiceReceiveQue = new Queue<PacketVoiceData>();	// ボイス受信キュー

	/// <summary>
	/// Counts down only while voices are queued; it starts at 0, so the first queued voice goes out
	/// on the next Update, and later batches wait at least one second.
	/// </summary>
	float					voiceSendTime;								// ボイスデータ送信間隔
	/// <summary>
	/// Gap between showing received voices; like the send timer, it starts at 0 and only counts
	/// while the queue has entries.
	/// </summary>
	float					voiceDispTime;								// ボイス表示間隔
	GameObject[]			goalHpArray;								// ゴールＨＰ

	/// <summary>
	/// Static Get returns the first instance to run Awake; a later instance does not replace it.
	/// </summary>
	static InterfaceManager	_inst = null;
	public static InterfaceManager Get(){return _inst;}
	
	/*
	 * Awake
	 */
	void Awake()
	{
		if( _inst ==null )
		{
			_inst = this;
		}

		// Pause, fast-forward and menu stay hidden until ReadyBattle decides what this battle
		// allows.
		panelPause.gameObject.SetActive(false);

		// パネルに対してユニットが入っていない正しい状態にしておく
		panelUnitInfo.SetUnit(null);
		panelUnitMarker.SetUnitController(null);

		objFast.SetActive(false);
		objMenu.SetActive(false);

		// フレンドボイス
		if(Singleton<NetworkManager>.GetInstance().SocketConnection && Singleton<NetworkManager>.GetInstance().IsOpenSocket()){
			foreach(var sprite in sprVoiceBase){
				sprite.color = BattleDefine.GetUserColor(eUserColorType.Default,DataManager.room.room_user_data_no);
			}
		}else{
			panelVoice.gameObject.SetActive(false);
		}

		// Three slots, one per entry of transVoiceList; it must exist before ReadyBattle calls
		// RefreshVoiceList or a drag calls StartVoiceDrag.
		voiceMsgList = new VoiceMessage[3];

		// panelTime may be unassigned, so both here and in Update it is checked before use.
		if(panelTime != null){
			panelTime.Reset();
		}
	}

	/*
	 *  Start
	 */ 
	void Start()
	{
	}

	/*
	 * Update
	 */ 
	void Update()
	{
		// 読み込み画面処理
		UpdateWaitScreen();

		// 序盤のシーケンスでは処理抜け
		if(BattleManager.Get().GetSequence() <= BattleManager.eSeq.StageView){
			// Everything up to and including StageView counts as the early sequence, so voice, menu
			// state and the timer are not updated until the sequence passes it.
			return;
		}

		// ボイス関連
		UpdateVoice();
		// Recomputed every frame so the menu button follows the current battle sequence.
		btnMenu.isEnabled = (BattleManager.Get().GetSequence()==BattleManager.eSeq.Battle || BattleManager.Get().GetSequence()==BattleManager.eSeq.StageView);

		// バトル中以外は処理を打ち切る
		if(!EnemyManager.Get().IsBattleMode() || panelTime == null){
			// The timer only advances while enemies are in battle mode.
			return;
		}

		// 時間更新
		panelTime.UpdateAndIterate();
	}

	// 方向リスト受け取り
	List<StatusDirection>	directionList = new List<StatusDirection>();

	/*
	 * 遅延更新
	 */ 
	void LateUpdate()
	{
		// StatusDirection objects register themselves during the frame. If two or more are
		// registered, each gets its index and the total so the icons can be arranged. A single one
		// is left alone, and the list is cleared so the next frame starts empty.
		var count = directionList.Count;
		if(count >= 2){
			for(int i=0;i<count;i++){
				directionList[i].SetIconSort(i,count);
			}
		}
		directionList.Clear();
	}

	/*
	 * けっせえカウンタの表示
	 */
	public void setDeadCount(int value){
		// For example, a value of 3 shows "×3".
		var label = objDeadCount.GetComponentInChildren<UILabel>();
		label.text = string.Format("×{0}",value);
		// The Animation is optional; when present, it replays on every update of the count.
		var anim = objDeadCount.GetComponent<Animation>();
		if(anim != null){
			anim.Play();
		}
	}

	/*
	 * ボイス
	 */ 
	void UpdateVoice()
	{
		// ボイス送信
		if(voiceSendQue.Count > 0){
			// When the timer runs out, all queued voices go in one packet and the timer restarts
			// at 1 second.
			voiceSendTime -= Time.deltaTime;
			if(voiceSendTime <= 0.0f){
				voiceSendTime = 1.0f;
				BattlePacketManager.Get().SendVoicePacket( voiceSendQue.ToArray() );
				voiceSendQue.Clear();
			}
		}
		// ボイス受信
		if(voiceReceiveQue.Count > 0){
			// One voice is dequeued per 0.1 seconds; for example, 5 received voices appear over
			// about 0.4 seconds after the first.
			voiceDispTime -= Time.deltaTime;
			if(voiceDispTime <= 0.0f){
				voiceDispTime = 0.1f;
				PacketVoiceData voice = voiceReceiveQue.Dequeue();
				SetPlaceVoice( voice.room_user_data_id,voice.text,new Vector3(voice.pos_x,voice.pos_y,voice.pos_z) );
			}
		}
	}

	/*
	 * 読み込みバー更新
	 */ 
	void UpdateWaitScreen()
	{
		if( targetRate != sliderWaitScreen.sliderValue ){
			// The step is (target − current) × max(0.1, target²). For example, with a target of
			// 0.5 and a current value of 0.2, the factor is 0.25 and the slider moves to 0.275.
			// With a target of 1.0, the factor is 1 and the slider jumps straight there.
			sliderWaitScreen.sliderValue += (targetRate - sliderWaitScreen.sliderValue) * Mathf.Max(0.1f,Mathf.Pow(targetRate,2.0f));
		}
	}

	// ヒント表示ウインドウ
	HermesTips	tipsWindow;
	
	/*
	 * 読み込み画面表示
	 */ 
	public void SetWaitScreen(string title,float rate)
	{
		// A null title hides the screen and removes the tips window; any other title shows or
		// updates it.
		if(title != null){
			// The tips window is created only once while the screen is shown, however many times
			// progress is reported.
			if(tipsWindow == null){
				// ヒント表示ウインドウ生成
				tipsWindow = HermesTips.Create(objTipsParent);

				// During a tutorial, the tutorial fills the tips; otherwise the character and tip
				// list come from the room data.
				var tutorial = Singleton<TutorialManager>.GetInstance();
				if(tutorial.IsTutorial()){
					// チュートリアル中はチュートリアルで調整
					BattleManager.Get().battleTutorial.SetTips(tipsWindow);
				}else{
					tipsWindow.SetCharacter((eTipsCharaType)DataManager.room.tips_chara);
					tipsWindow.Add(DataManager.room.tips_list);
				}
			}
			panelWaitScreen.SetActive(true);
			lblWaitScreen.text = title;
			targetRate = rate;
			// The slider snaps at 0, at 1 or when progress goes backward; it eases only for
			// forward progress in between.
			if(rate==0.0f || rate==1.0f || rate < sliderWaitScreen.sliderValue){
				sliderWaitScreen.sliderValue = rate;
			}
		}else{
			if(tipsWindow != null){
				// ヒント表示ウインドウ片付け
				GameObject.Destroy(tipsWindow.gameObject);
			}
			panelWaitScreen.SetActive(false);
		}
	}

	/*
	 * バトル準備
	 */ 
	public void ReadyBattle()
	{
		// バトル情報初期化
		panelBattleInfo.Initialize();

		// Single play offers fast-forward. Multiplayer hides it and moves the menu to a fixed
		// local position of (255,520).
		if(BattleManager.Get().IsMulti() == false){
			objFast.SetActive(true);
		}else{
			objFast.SetActive(false);
			objMenu.transform.localPosition = new Vector3(255,520,0);
		}

		var tutorial = Singleton<TutorialManager>.GetInstance();
		// In a tutorial, the menu and timer are always hidden. Fast-forward, goal HP and the death
		// count stay visible only at step S600_Hermes2.
		if(tutorial.IsTutorial()){
			if(tutorial.GetTutorialStep() != TutorialManager.eStep.S600_Hermes2){
				// 早送り無効化
				objFast.SetActive(false);
			}
			// メニュー無効化
			objMenu.SetActive(false);

			if(tutorial.GetTutorialStep() != TutorialManager.eStep.S600_Hermes2){
				// ゴールHP無効化
				objGoalHp.SetActive(false);
				objDeadCount.SetActive(false);
			}
			// 制限時間無効化
			panelTime.gameObject.SetActive(false);
		}else{
			// メニュー有効化
			objMenu.SetActive(true);
		}

		// Fills any voice-list slot that is still empty.
		RefreshVoiceList();
	}
	/*
	 * マルチ用ユーザー情報表示
	 */
	public void SetUserView()
	{
		// Adds the multiplayer user view under panelMenu.
		NGUITools.AddChild(Get().panelMenu,Resources.Load("2D/Battle/Prefab/BattleUserView") as GameObject);
	}

	/*
	 * バトル開始
	 */ 
	public void StartBattle()
	{
	}

	/*
	 * セクション情報を出す
	 */ 
	public PanelSectionInfo SetSectionInfo()
	{
		// Each call adds a new section info panel and returns it, so the caller drives it.
		GameObject obj = NGUITools.AddChild(Get().panelCutIn,Resources.Load("2D/Battle/Prefab/BattleSectionInfo") as GameObject);
		return obj.GetComponent<PanelSectionInfo>();
	}

	/*
	 * セクション終了を出す
	 */ 
	public PanelSectionResult SetSectionResult()
	{
		GameObject obj = NGUITools.AddChild(Get().panelCutIn,Resources.Load("2D/Battle/Prefab/BattleSectionResult") as GameObject);
		return obj.GetComponent<PanelSectionResult>();
	}

	/*
	 * ボイスをリクエスト
	 */ 
	public void RequestVoice(string msg,Vector3 pos)
	{
		// 管轄するキューに保存
		var packet = new PacketVoiceData();
		// The packet carries this user's room id and the world position, so receivers place the
		// voice in the same spot.
		packet.text = msg;
		packet.room_user_data_id = DataManager.room.room_user_data_id;
		packet.pos_x = pos.x;
		packet.pos_y = pos.y;
		packet.pos_z = pos.z;

		// ボイスを画面に配置
		SetPlaceVoice(packet.room_user_data_id,packet.text,pos);

		voiceSendQue.Enqueue(packet);
	}

	/*
	 * ボイスを受信
	 */
	public void ReceiveVoice(VoiceRetPacket packet)
	{
		// 受信したボイスデータをキューに積む
		foreach(var voice in packet.voice_data){
			// One packet may carry several voices; UpdateVoice releases them gradually.
			voiceReceiveQue.Enqueue(voice);
		}
	}

	/*
	 * ボイスメッセージを送る
	 */ 
	public VoiceMessage SetSelectVoice(GameObject parent,string msg)
	{
		// Creates a selectable voice under the given parent; RefreshVoiceList uses it for the
		// voice slots.
		var obj = NGUITools.AddChild(parent,Resources.Load("2D/Battle/Prefab/BattleVoice") as GameObject);
		var voice = obj.GetComponent<VoiceMessage>();
		voice.InitSelectVoice(msg);
		return voice;
	}
	public void SetPlaceVoice(long userid,string msg,Vector3 pos)
	{
		// Places a voice from a given user at a world position under panelMessage, whether it was
		// sent locally or received.
		var obj = NGUITools.AddChild(panelMessage,Resources.Load("2D/Battle/Prefab/BattleVoice") as GameObject);
		var voice = obj.GetComponent<VoiceMessage>();
		voice.InitPlaceVoice(userid,msg,pos);
	}

	public void RefreshVoiceList()
	{
		// Only empty slots are refilled, so after StartVoiceDrag clears a slot, this call puts a
		// fresh voice with the same text back.
		if(voiceMsgList[0] == null){
			voiceMsgList[0] = SetSelectVoice(transVoiceList[0].gameObject,"pinch");
		}
		if(voiceMsgList[1] == null){
			voiceMsgList[1] = SetSelectVoice(transVoiceList[1].gameObject,"GOODJOB");
		}
		if(voiceMsgList[2] == null){
			voiceMsgList[2] = SetSelectVoice(transVoiceList[2].gameObject,"yorosiku");
		}
	}

	VoiceMessage[]	voiceMsgList;

	/// <summary>
	/// When a listed voice starts being dragged, its slot is cleared and it moves under
	/// panelMessage, leaving the list. A voice not in the list is left untouched.
	/// </summary>
	public void StartVoiceDrag(VoiceMessage voice)
	{
		for(int i=0;i<3;i++){
			if(voiceMsgList[i] == voice){
				voiceMsgList[i] = null;
				voice.myTransform.parent = panelMessage.transform;
			}
		}
	}

	/*
	 * オートコメントをだす
	 */ 
	float manaInfoCounter;
	/// <summary>
	/// The user is looked up for every type, but only Exit uses it: it shows the user's name
	/// followed by a "left the room" notice. Every other type creates a unit cut-in.
	/// </summary>
	public void CreateAutoComment(eAutoComment type,long userid,UnitController unit = null,UnitController toUnit = null,int combo=0)
	{
		// ユーザー情報取得
		var user = PlayerManager.Get().GetUserData(userid);

		if(type == eAutoComment.Exit){
			// 退室通知
			SetCutInMessage(user.userInfo.name+"が退室しました");
			return;
		}
		SetCutInUnit(type,unit,toUnit,combo);
	}
	/*
	 * カットインメッセージ表示
	 */
	CutIn	cutInMessage;
	float	stormRate;
	/// <summary>
	/// Only one text message is kept at a time: the old one is destroyed first. A null message only
	/// clears it.
	/// </summary>
	public void SetCutInMessage(string msg)
	{
		// 古いメッセージを削除
		if(cutInMessage != null){
			GameObject.Destroy(cutInMessage.gameObject);
		}
		if(msg != null){
			var go = NGUITools.AddChild(panelCutIn,Resources.Load("2D/Battle/Prefab/BattleCutInMessage") as GameObject);
			// カットインメッセージ初期化
			cutInMessage = go.GetComponent<CutIn>();
			cutInMessage.Initialize(msg,false);
		}
	}

	/*
	 * カットインメッセージ表示
	 */
	public void SetCutInUnit(eAutoComment type,UnitController unit,UnitController toUnit,int combo)
	{
		// The last argument is true when a cut-in is already queued, so the new one knows it is
		// not at the head.
		var go = NGUITools.AddChild(panelCutIn,Resources.Load("2D/Battle/Prefab/BattleCutInUnit") as GameObject);

		// カットインデータ生成
		var cutIn = go.GetComponent<CutInUnit>();
		cutIn.Initialize( type,unit,toUnit,combo,cutInQueue.Count>=1 );

		cutInQueue.Enqueue(cutIn);
	}

	/*
	 * 次のメッセージ表示
	 */
	public void NextCutIn()
	{
		// Call this when the head cut-in finishes, because the count is taken before dequeuing.
		// For example, with 3 queued, the head is removed and the new head plays; with 1 queued,
		// the head is removed and nothing plays.
		int count = cutInQueue.Count;
		if(count >= 1){
			cutInQueue.Dequeue();
		}
		if(count >= 2){
			var cut = cutInQueue.Peek();
			cut.Play();
		}
	}
	/// <summary>
	/// True while at least one cut-in waits behind the one on screen.
	/// </summary>
	public bool IsNextCutIn()
	{
		return cutInQueue.Count >= 2;
	}

	/*
	 * ボスのＨＰゲージ
	 */ 
	public void SetBossLife( float rate )
	{
	}

	/*
	 * ボスの情報
	 */ 
	public PanelBossWarning SetBossWarning()
	{
		// Any earlier warning is destroyed before the new one is added under panelIndicator.
		clearBossWarning();
		// ボスワーニング生成
		GameObject go = NGUITools.AddChild(panelIndicator,Resources.Load("2D/Battle/Prefab/BattleBossWarning") as GameObject);
		// Warning良い感じで自分で破棄されるのでここで保持する
		bossWarning = go;
		return go.GetComponent<PanelBossWarning>();
	}
	public void clearBossWarning(){
		if(bossWarning != null){
			GameObject.Destroy(bossWarning);
		}
	}

		/*
	 * Fade用の黒画面用UIを出したり消したり
	 */ 
	public void SetFadeScreen(bool enable)
	{
		panelFadeScreen.SetActive(enable);
	}

	// ユニットがダメージを受けたとき反映させます
	public void SetUnitDamage(UnitController unit,Color col)
	{
		// Only player units are shown here. If the damaged unit's slot is the one selected in
		// panelUnitInfo, the color goes to panelUnitInfo instead of the slot.
		if(unit.parameter.type == eUnitType.Player){
			PanelSlotInfo slot = PlayerManager.Get().GetSlotInfoByDataId( unit.parameter.dataId );
			if(slot != null){
				// 選択しているスロットはユニット情報の方に反映させないと
				// 色がコンフリクトして巻き戻されるときがあるのでこれで対応する
				if( panelUnitInfo.GetSelectSlot() == slot ){
					panelUnitInfo.SetDamage(col);
				}else{
					slot.SetDamage(col);
				}
			}
		}
	}
	
	public void RegistStatusDirection(StatusDirection dir){
		directionList.Add(dir);
	}

	/// <summary>
	/// Kept so the continue packets below can be forwarded to the lose panel.
	/// </summary>
	PanelStageLose		panelStageLose;
	public void SetContinue()
	{
		GameObject obj = NGUITools.AddChild(Get().panelCutIn,Resources.Load("2D/Battle/Prefab/BattleStageLose") as GameObject);
		panelStageLose = obj.GetComponent<PanelStageLose>();
	}
	/// <summary>
	/// Continue packets are ignored while no lose panel has been created.
	/// </summary>
	public void ReceiveContinueConfirm(ContinueConfirmRetPacket packet)
	{
		if(panelStageLose != null){
			Debug.Log("コンテニュー確認受信したよー");
			panelStageLose.ReceiveContinueConfirm(packet);
		}
	}
	public void ReceiveContinue(ContinueRetPacket packet)
	{
		if(panelStageLose != null){
			panelStageLose.ReceiveContinue(packet);
		}
	}


	/*
	 * ポーズ画面を出す
	 */ 
	public void OnClickGiveUp()
	{
		panelPause.Appear();
	}

	public void OnClickFast()
	{
		// At normal speed during PreResult, the press is ignored, so the score screen is not sped
		// up.
		float fTimeScale = BattleManager.Get().GetTimeScale();
		if( fTimeScale==1.0f && BattleManager.Get().getCurSeq() == BattleManager.eSeq.PreResult ){
			// スコアを見て貰う為にちょっと止める
			return;
		}

		// 先ずは選択した値をベースに、現在の時間によってTimeScaleを再計算
		int nNewScale = BattleManager.Get().validTimeScaleInt_wrap( fTimeScale );
		
		// TimeScaleをセット
		BattleManager.Get().SetTimeScale( nNewScale );
	}

	/// <summary>
	/// Pressing zooms the camera to its maximum, and releasing resets the zoom.
	/// </summary>
	public void OnPressZoom()
	{
		CameraManager.Get().SetZoomMax( 1.0f,CameraManager.eZoomType.FirstStart );
	}

	public void OnReleaseZoom()
	{
		CameraManager.Get().ResetZoom( 1.0f,CameraManager.eZoomType.FirstStart,true );
	}
}
