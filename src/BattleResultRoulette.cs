/*
 * Runs the post-battle reward roulette. Initialize builds ten wheel slots, some winning and the
 * rest losing, picks the slot to stop on, and sets up a string-keyed state machine that Update
 * ticks every frame. Update also spins the wheel while it is neither popping in nor stopped, and
 * drives the looping drum-roll volume. A tap flag set by touchEvent starts the slowdown; the stop
 * state eases the wheel onto the chosen slot and spins that slot's box, then a short timer ends
 * the run and fires the callback. Initialize has to run before Update reads the state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// バトルリザルトルーレット
/// </summary>
public class BattleResultRoulette : MonoBehaviour
{
	/// <summary>
	/// Icon kinds passed to addBoxImg; kBoxSuccess is its default, so a call without a second
	/// argument builds a winning slot.
	/// </summary>
	private const int kBoxSuccess			= 1;
	private const int kBoxFail 				= 2;

	/// <summary>
	/// Seconds State_WaitTimer waits after the box spin before ending the run.
	/// </summary>
	private const float kWaitTimeAfterStoppedRoulette				= 0.6f;

	/// <summary>
	/// State names double as keys into m_StateFuncs; _IsEnd compares against ST_End.
	/// </summary>
	private const string ST_Idle				= "idle";
	private const string ST_WaitPopinAnim			= "waitPopinAnim";
	private const string ST_WaitTap				= "waitTap";
	private const string ST_WaitSlowdown			= "waitSlowdown";
	private const string ST_WaitStop2				= "waitStop2";
	private const string ST_WaitTimer				= "waitTimer";
	private const string ST_End				= "end";
	///ルーレットオブジェクト
	public GameObject			m_Roulette			= null;
	public GameObject			m_Box				= null;
	public GameObject			m_Chees				= null;
	public GameObject			m_CheesBase			= null;
	Action		m_EndCallback								= null;
	/// <summary>
	/// One-based slot index (beStop + 1); the stop angle for slot n is 18 * (2n - 1) degrees, e.g.
	/// slot 3 stops at 90.
	/// </summary>
	int							m_iStopCheeseIdx			= 0;	// チーズの止まる場所
	/// <summary>
	/// Set once the slowdown reaches the stop window; from then on Update no longer rotates the
	/// wheel.
	/// </summary>
	bool						m_stopped					= false;	// 止まったかどうか


	private bool					m_bOnClickScreen			= false;
	private StateFuncs		m_StateFuncs				= null;
	private Transform			m_trRoulette				= null;

	//チーズ宝箱オブジェクト格納用配列
	private GameObject[] m_boxes = new GameObject[10];
	Animation		m_myAnim		= null;
	/// <summary>
	/// Countdown in seconds for State_WaitTimer, reloaded from kWaitTimeAfterStoppedRoulette when
	/// that state is entered.
	/// </summary>
	float m_counter			= 1f;	

	/// <summary>
	/// Must reach 0 before stopping is allowed; State_WaitSlowdown decrements it inside the slot's
	/// window and forces it to 0 once speed drops under 100.
	/// </summary>
	int m_rollCount = 5;

	/// <summary>
	/// Degrees per second applied in Update; State_WaitSlowdown lowers it each frame.
	/// </summary>
	float m_fRotateSpeed	= 500f;

	SoundSE m_soundSe;

	/// <summary>
	/// Caches the Animation component on first read; Awake's call fills m_myAnim, which
	/// State_WaitPopinAnim then reads directly.
	/// </summary>
	private Animation cachedAnimation
	{
		get {
			if( m_myAnim == null )
				m_myAnim = GetComponent<Animation>();
			return m_myAnim;
		}
	}
	/// <summary>
	/// 終了チェック
	/// </summary>
	public bool _IsEnd { get { return m_StateFuncs.GetCurrentStateName() == ST_End; } }
	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		SoundManager soundMng = Singleton<SoundManager>.GetInstance();
		soundMng.PlaySE( eSound.HANYOU01 );
		// The drum roll loops from the start but stays muted until Update's first rotating frame
		// sets its volume.
		m_soundSe = soundMng.PlaySELoop( eSound.DRUM_ROLL );
		m_soundSe.SetVolume( 0.0f );

		// アニメーションしてる
		cachedAnimation.Play( "BattleResultPop_In" );
	}

	/// <summary>
	/// 初期化.ルーレットのパターンをランダムにつくる
	/// </summary>
	public void Initialize( int totalRate, bool elected, Action callback = null )
	{
		// Idle and End have no handlers; Idle only holds the machine until the final SetState to
		// ST_WaitPopinAnim.
		m_StateFuncs = new StateFuncs();
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Idle, null, null, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_WaitPopinAnim, State_WaitPopinAnim, State_WaitPopinAnim_Init, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_WaitTap, State_WaitTap, null, null ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_WaitSlowdown, State_WaitSlowdown, null, null ) );
		m_StateFuncs.Add (new StateFuncs.Elem (ST_WaitStop2, State_WaitStop2, null, null));
		m_StateFuncs.Add (new StateFuncs.Elem (ST_WaitTimer, State_WaitTimer, State_WaitTimer_Init, null));
		m_StateFuncs.Add( new StateFuncs.Elem( ST_End, null, null, null ) );

		m_StateFuncs.SetState(ST_Idle);

		m_trRoulette = m_Roulette.transform;
		m_EndCallback = callback;
		
		// アタリはずれBOXリスト読み込み
		List<int> atariBoxList = new List<int>( 9 );
		List<int> hazureBoxList = new List<int>( 9 );
		// 何BOXあたりか
		int atariBoxNum = totalRate / 10;

		// totalRate / 10 gives the winning slot count, e.g. 30 gives 3 winners and 7 losers; each
		// index drawn here is both the wheel position and the m_boxes index.
		UniqueRandom random = new UniqueRandom( 0, 9 );

		// アタリ部分を生成
		for( int i = 0; i < atariBoxNum; i++ )
		{
			int boxnum = random.urand();

			// スタックに積む
			addBoxImg( boxnum );
			atariBoxList.Add( boxnum );
		}

		// 残りハズレで埋める
		for( int i = atariBoxNum; i < 10; i++ )
		{
			int boxnum = random.urand();

			// スタックに積む
			addBoxImg( boxnum, kBoxFail );
			hazureBoxList.Add( boxnum );
		}

		System.Random rnBox = new System.Random();

		int beStop = 0;

		// With elected and at least one winner, the stop slot is a random winning slot; otherwise
		// it is a random losing slot.
		if( elected == true && atariBoxList.Count > 0 )
		{
			// Next(n) returns 0..n-1, so every slot in the list can be picked.
			int atariBox = rnBox.Next( atariBoxList.Count );
			beStop = atariBoxList[atariBox];
		}
		else
		{
			int hazureBox = rnBox.Next( hazureBoxList.Count );
			beStop = hazureBoxList[hazureBox];
		}
	
		// 停止するチーズの番号
		m_iStopCheeseIdx = beStop + 1;

		// Update holds the wheel still while this state lasts, so spinning starts only after the
		// pop-in animation begun in Awake finishes.
		m_StateFuncs.SetState(ST_WaitPopinAnim);
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		if(m_StateFuncs != null)
		{
			m_StateFuncs.Update();
		}

		// ルーレットを右回転する
		if( m_StateFuncs.GetCurrentStateName() != ST_WaitPopinAnim && m_stopped == false )
		{
			// The state machine runs before this rotation, so a speed change made by the slowdown
			// state applies in the same frame.
			m_trRoulette.Rotate( 0.0f, 0.0f, m_fRotateSpeed * Time.deltaTime );
			// Volume is reapplied on every spinning frame from the global SE volume, so the drum
			// roll follows changes to that setting.
			m_soundSe.SetVolume( 1.0f * Singleton<SoundManager>.GetInstance().GetSeVolume() );
		}
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	void State_WaitPopinAnim_Init()
	{
	}

	/// <summary>
	/// 出現演出待ち
	/// </summary>
	void State_WaitPopinAnim()
	{
		if( !m_myAnim.isPlaying ) {
			m_StateFuncs.SetState(ST_WaitTap);
		}
	}

	/// <summary>
	/// 出現後のタップ
	/// </summary>
	void State_WaitTap()
	{
		if( m_bOnClickScreen )
		{
			// フラグを戻さないと演出が飛んだあと、タップ待ちに戻ってもう一回処理が走る
			m_bOnClickScreen = false;

			Singleton<SoundManager>.GetInstance().PlaySE( eSound.BUTTON_3 );

			m_StateFuncs.SetState(ST_WaitSlowdown);
		}
	}
	/// <summary>
	/// ルーレットの減速
	/// </summary>
	void State_WaitSlowdown()
	{
		// Deceleration per frame shrinks as speed falls: from the starting 500 the wheel loses 8
		// per frame down to 400, then 10 per frame down to 200, then 2 per frame; the steps are
		// per frame, so slowdown time depends on frame rate.
		if( m_fRotateSpeed > 800.0f )
		{
			m_fRotateSpeed -= 4.0f;

		}
		else if( m_fRotateSpeed > 600.0f )
		{
			m_fRotateSpeed -= 6.0f;
		}
		else if( m_fRotateSpeed > 400.0f )
		{
			m_fRotateSpeed -= 8.0f;
		}
		else if( m_fRotateSpeed > 200.0f )
		{
			m_fRotateSpeed -= 10.0f;
		}
		else
		{
			m_fRotateSpeed -= 2.0f;
		}

		if( m_fRotateSpeed < 100.0f )
		{
			// Below 100 the remaining passes are dropped so the stop check can fire.
			m_rollCount = 0;
		}

		//速度が0を下回ったらまた少しだけ速度を上げる
		if( m_fRotateSpeed < 0.0f )
		{
			// Reviving the speed keeps the wheel turning until it reaches the stop window.
			m_fRotateSpeed = 150;
		}

		//止まるまでの処理
		if (m_stopped == false && m_rollCount == 0) {
			//指定のチーズの範囲から出るまで
			if (m_trRoulette.localEulerAngles.z >= 18*((m_iStopCheeseIdx*2-4))) {
				// The stop window covers 36n - 72 to 36n - 18 degrees, e.g. 36 to 90 for slot 3,
				// so the wheel can stop up to two slots short and State_WaitStop2 closes the gap.
				if (m_trRoulette.localEulerAngles.z <= 18*((m_iStopCheeseIdx*2-1))) {
					m_stopped = true;
					m_StateFuncs.SetState(ST_WaitStop2);
				}
			}
		}

		// Each frame the angle sits in 36n - 36 to 36n - 18 degrees (72 to 90 for slot 3) removes
		// one from m_rollCount, so the count is spent across frames spent in the window, not once
		// per revolution.
		if (m_rollCount > 0) {
			//指定のチーズの範囲から出るまで
			if (m_trRoulette.localEulerAngles.z >= 18*((m_iStopCheeseIdx*2-2))) {
				if (m_trRoulette.localEulerAngles.z <= 18*((m_iStopCheeseIdx*2-1))) {

					m_rollCount--;
				}
			}
		}
	}

	void State_WaitStop2()
	{
		//チーズが指定の位置より手前の状態で止まったらゆっくり近づける
		if (m_trRoulette.localEulerAngles.z < 18*((m_iStopCheeseIdx*2-1))) {
			// Eases forward 8 degrees per frame until reaching the stop angle; e.g. from 40 for
			// slot 3 it steps 48, 56 … 88, 96, then the else branch snaps it back to 90.
			m_trRoulette.localEulerAngles = new Vector3 (0, 0, m_trRoulette.localEulerAngles.z + 8);
		} else {
			//止まる位置を確定で近づける
			
			//止まった時も一番近くに寄る
			if (m_trRoulette.localEulerAngles.z >= 18 * ((m_iStopCheeseIdx * 2 - 1))) {
				m_trRoulette.localEulerAngles = new Vector3 (0, 0, 18 * ((m_iStopCheeseIdx * 2 - 1)));

				// The box spin and accent sound only play while the drum-roll handle exists; the
				// state advances either way.
				if( m_soundSe != null )
				{
					m_soundSe.StopAndDestroy();
					Singleton<SoundManager>.GetInstance().PlaySE( eSound.DRUM_ACCENT01 );
					float	accAngle	= 0.0f;
					float	delay		= 0.0f;
					// Three chained 120-degree tweens, each 0.1 s long and started 0.1 s apart,
					// spin the stopped slot's box one full turn in 0.3 s.
					for( int i=0; i<3; i++ )
					{
						GameObject box = m_boxes[m_iStopCheeseIdx-1];
						// Tween追加.引数に開始位置,終了位置,後、再生時間を設定.
						TweenRotation	tween = m_boxes[m_iStopCheeseIdx-1].AddComponent<TweenRotation>();
						tween.from.z	= box.transform.localEulerAngles.z+accAngle;
						accAngle += 120.0f;
						tween.to.z		= box.transform.localEulerAngles.z+accAngle;
						tween.delay		= delay;
						tween.duration	= 0.1f;
						tween.Play( true );
						delay			+= 0.1f;
					}
				}
				m_StateFuncs.SetState(ST_WaitTimer);
			}
		}
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	void State_WaitTimer_Init()
	{
		m_counter = kWaitTimeAfterStoppedRoulette;
	}
	/// <summary>
	/// あたりチェック
	/// </summary>
	void State_WaitTimer()
	{
		m_counter -= Time.deltaTime;

		// The callback fires once, on the frame the state becomes ST_End, which has no handler to
		// run afterwards.
		if (m_counter <= 0) {
			// 終了
			m_StateFuncs.SetState( ST_End );
			// コールバックを呼ぶ
			if( m_EndCallback != null )
				m_EndCallback();
		}
	}


	/// <summary>
	/// チーズの設定
	/// </summary>
	/// <param name="num">何個目か</param>
	/// <param name="icon_no">アイコン</param>
	private void addBoxImg(int num, int icon_no = 1)
	{
		// Each slot spans 36 degrees: rot is 360 - 36 * (num + 1), so slot 0 sits at 324 and slot
		// 9 at 0.
		Vector3 titleImageSize = new Vector3(139.0f, 232.0f, 1.0f);

		//チーズの角度
		float rot = 360.0f - 36.0f * ((float)num + 1);

		//チーズの親オブジェクトを生成し角度を指定


		GameObject resultObject = new GameObject( string.Format("null_{0}", num ) );
		Transform result		= resultObject.transform;
		result.position			= new Vector3(0.0013020821f,-0.0528169f,0.0f);
		result.rotation			= this.transform.rotation;
		result.parent			= m_CheesBase.transform;
		result.Rotate(0.0f,0.0f,rot);
		result.localScale		= Vector3.one;

		// Only winning slots get a cheese sprite; every slot gets a box.
		if (icon_no == kBoxSuccess) {
			//チーズ画像
			GameObject resultChesse = (GameObject)Instantiate( m_Chees );
			resultChesse.GetComponent<UISprite>().spriteName		= "result_roulette_circle1";
			Transform cieseChild	= resultChesse.transform;
			cieseChild.parent		= result;
			cieseChild.localScale	= titleImageSize;
			cieseChild.localPosition = Vector3.zero;
			cieseChild.localRotation = Quaternion.identity;
			resultChesse.SetActive(true);
		}

		// 宝箱
		GameObject resultBox	= (GameObject)Instantiate( m_Box );
		Transform goldBox		= resultBox.transform;
		goldBox.parent			= result;
		goldBox.localRotation	= Quaternion.Euler(0.0f,0.0f,22.0f);
		resultBox.SetActive ( true );
		UISprite sprite		= resultBox.GetComponent<UISprite>();

		// 当たり
		if (icon_no == kBoxSuccess) {
			sprite.spriteName					= "item_Crystal";
			// Winning boxes also get their scale tween enabled and use a larger icon at a slightly
			// different offset.
			resultBox.GetComponent<TweenScale>().enabled		= true;
			goldBox.localPosition				= new Vector3(-60.0f,168.0f,-10.0f);
			goldBox.localScale					= new Vector3(65.0f,63.0f,1.0f);
		// はずれ
		} else {
			sprite.spriteName					= "item_GachaPoint";
			goldBox.localPosition				= new Vector3(-54.0f,165.0f,-10.0f);
			goldBox.localScale					= new Vector3(50.0f,50.0f,1.0f);
		}
		// Stored by slot index so State_WaitStop2 can find the stopped box as
		// m_boxes[m_iStopCheeseIdx - 1].
		m_boxes[num] = resultBox;
	}

	/// <summary>
	/// タッチのチェック処理.(ボタン用）
	/// </summary>
	private void    touchEvent()
	{
		// Only writer of the tap flag; State_WaitTap consumes and clears it.
		m_bOnClickScreen = true;
	}
}
