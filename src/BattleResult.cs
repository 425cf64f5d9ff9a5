/*
 * Runs the post-battle result screen as a per-frame state machine. Start blocks input and waits
 * for the server's battle-result response in DataManager, copies it into the user data, then steps
 * through the panels in a fixed order: drop bonus, battle points, then either the Ex reward with
 * the summoners ranking or the roulette with its win or fail item, then reward items, friend
 * points, the first-play bonus and friend requests. It ends by changing scene to FieldStage. Each
 * Init method resets the shared flags and substate, sets m_eState and shows a panel, and the
 * matching Update method polls animations or flags until it calls the next Init. Taps reach it
 * through OnClickReturn, and message-box callbacks set m_bOnClickBack.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/**
 * バトルリザルト
 */
public class BattleResult : MonoBehaviour {

	public GameObject BonusPanel; // ドロップボーナスパネル
	public GameObject battlePtPanel; // バトルポイント獲得パネル
	public GameObject levelUpPanel; // レベルアップパネル
	public GameObject RoulettePanel; // ルーレットパネル
	public GameObject BonusItemPanel; // ボーナスアイテムパネル
	public GameObject RewardItemPanel; // 獲得アイテムパネル
	public GameObject FriendPointPanel; // フレンド上限UPパネル
	public GameObject FirstBattleBonusPanel; // 初回プレイボーナスパネル
	public GameObject ReqFriendsPanel; // フレンドリクエストパネル
	public GameObject btnTouchScreen; // 画面をタッチしてくださいパネル
	public GameObject ExBonusPanel; // エクストラミッションボーナスパネル
	public GameObject m_Popup_Panel;
	public UIGrid friendListGrid;
	public UIRoot uiRoot;

	public GameObject TimeAtkBtn;	// タイムアタック上位ランキングボタン

	/// <summary>
	/// Assigned to m_iSubState when a step hands off, so no branch of that step's substate ladder
	/// matches on later frames.
	/// </summary>
	private const int SUBSTATE_END = 100;

	// ルーレットを毎日回せる回数
	const int ROULETTE_TODAYS_LIMIT = 1;

	/// <summary>
	/// Cached by InitBonusItem so UpdateBonusItem can poll its animation each frame.
	/// </summary>
	private BattleResultRouletteItem m_RouletteItemCtr;
	/// <summary>
	/// Taken from the first matching child under uiRoot by InitBonusItemFail, then polled and
	/// closed by UpdateBonusItemFail.
	/// </summary>
	private BattleResultRouletteFailItem m_RouletteItemFailCtr;

	// アイテムがないパネルを表示したら
	private bool m_bOnNoRewardItem;
	// 所持限界パネルが消えたら
	private bool m_bOnEndRewardItem;
	/// <summary>
	/// Set by OnClickReturn and cleared by ResetFlg on entry to most states, so a tap counts only
	/// for the state that was showing the touch button.
	/// </summary>
	private bool m_bOnClickScreen;
	/// <summary>
	/// Set from message-box callbacks; the waiting substate moves on once it turns true.
	/// </summary>
	private bool m_bOnClickBack;

	private eState m_eState = eState.Idle;
	private int m_iSubState = 0;
	/// <summary>
	/// Seconds spent in ViewRewardItem before the touch button appears.
	/// </summary>
	private float m_counter;
	private HttpBattleResultRes m_result;
	/// <summary>
	/// The user's area entry for this battle's area, kept from before SetUserData replaces it with
	/// the server's copy.
	/// </summary>
	private AreaClearInfo m_preAreaInfo;
	private FirstBattleBonusInfo m_firstBattleBonusInfo = null;
	const string kAnimBattleResultPopOut = "BattleResultPop_Out";
	/// <summary>
	/// Only ever set to true, when any reward item is flagged new; while true, a tap cannot skip
	/// the reward item animation.
	/// </summary>
	private bool m_bIsNewUnit = false;

	private MissionDataManager m_MissionDataManager;
	private LobiManager m_lobi_mgr;
	private BattleResultFrinedPoint m_friend_point;
	private Transform anc ;

	// Exバトル
	private BattleResultExRewardInfo m_exResultInfo;

	/// <summary>
	/// Update dispatches on every value except Idle and Finish, so in those two states the screen
	/// does nothing per frame.
	/// </summary>
	private enum eState
	{
		Idle = 0,
		WaitNetwork,
		LoadResource,
		ViewBonus,
		AddBattlePoint,
		Roulette,
		BonusItem,
		BonusItemFail,
		ExReward,
		SummonersRanking,
		RewardItem,
		ViewRewardItem,
		StartFriendPoint,
		ViewFriendPoint,
		FirstBattleBonus,
		StartFriend,
		ReqFriend,
		Finish,
	}

	// Use this for initialization
	IEnumerator Start () {
		// Unity runs an IEnumerator Start as a coroutine; this one does all its work at once and
		// ends at the yield break.
		m_eState = eState.Idle;
		m_MissionDataManager = Singleton<MissionDataManager>.GetInstance();
		m_lobi_mgr = Singleton<LobiManager>.GetInstance();

		// Kept so Update can hide and restore the whole anchored UI while a box is opening.
		anc = uiRoot.gameObject.transform.FindChild("Anchor");

		// 処理が終わるまでタップ押せない
		TimeAtkBtn.GetComponent<BoxCollider>().enabled = false;
		// The touch button stays hidden until a step needs a tap; each step turns it on when its
		// animation has finished.
		btnTouchScreen.SetActive(false);
		InitWaitNetwork();
		yield break;
	}

	void OnDestroy()
	{
		// Stops any recording started through the Lobi manager when this screen is destroyed.
		if( m_lobi_mgr != null )
		{
			m_lobi_mgr.StopRecording();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch ( m_eState )
		{
		case eState.WaitNetwork: UpdateWaitNetwork(); break;
		case eState.LoadResource: UpdateLoadResource(); break;
		case eState.AddBattlePoint: UpdateAddBattlePoint(); break;
		case eState.ViewBonus: UpdateViewBonus(); break;
		case eState.Roulette: UpdateRoulette(); break;
		case eState.BonusItem: UpdateBonusItem(); break;
		case eState.BonusItemFail: UpdateBonusItemFail(); break;
		case eState.ExReward: UpdateExReward(); break;
		case eState.SummonersRanking: UpdateSummonersRanking(); break;
		case eState.RewardItem: UpdateRewardItem(); break;
		case eState.ViewRewardItem: UpdateViewRewardItem(); break;
		case eState.StartFriendPoint: UpdateStartFriendPoint(); break;
		case eState.ViewFriendPoint: UpdateViewFriendPoint(); break;
		case eState.FirstBattleBonus: UpdateFirstBattleBonus(); break;
		case eState.StartFriend: UpdateStartFriend(); break;
		case eState.ReqFriend: UpdateReqFriend(); break;
		}

		// boxがなかったら、パネル等を復帰します。
		switch(DataManager.stateBoxOpen)
		{
		// Runs after the state step on every frame, whatever the state.
		case eStateBoxOpen.isNull :
			break;
		// The restore runs once, because the box state is reset to isNull right after.
		case eStateBoxOpen.isFinished :
			// パネル等を元に戻す。
			if (anc != null) 
			{
				anc.gameObject.SetActive (true);
			}
			DataManager.stateBoxOpen = eStateBoxOpen.isNull;
			break;
		// Stays hidden for as long as the box reports isPlaying, since this case runs every frame.
		case eStateBoxOpen.isPlaying :
			// パネル等を隠す。
			if (anc != null) 
			{
				anc.gameObject.SetActive (false);
			}
			break;
		}
	}

	/**
	 * フラグを初期化
	 */
	private void ResetFlg()
	{
		// Clears the tap, back and reward flags and restarts the substate at 0, so each new step
		// begins clean.
		m_bOnClickScreen = false;
		m_bOnEndRewardItem = false;
		m_bOnNoRewardItem = false;
		m_bOnClickBack = false;
		m_iSubState = 0;
	}

	/**
	 * 通信データの取得を待つ初期化除法
	 */
	private void InitWaitNetwork()
	{
		
		m_eState = eState.WaitNetwork;
	}

	/**
	 * 通信データ取得を待つ更新処理
	 */
	private void UpdateWaitNetwork()
	{
		// Polls every frame; a missing response or one that is not OK keeps the screen in
		// WaitNetwork. SetUserData must run before InitLoadResource, and SetMissionData runs just
		// after it.
		if ( (DataManager.battleResultResponse != null) && DataManager.battleResultResponse.IsOk() )
		{
			m_result = DataManager.battleResultResponse;
			SetUserData();

			InitLoadResource();

				SetMissionData();
		}
	}

	/**
	 * リソースの読み込みを初期化する
	 */
	private void InitLoadResource()
	{
		m_eState = eState.LoadResource;
		//初回バトル報酬にハーミーズが含まれていたら先読み
		if ( m_result.first_battle_bonus.Length > 0 )
		{
			var rm = Singleton<ResourceManager>.GetInstance();
			rm.ReqLoadAssetbundle(CommonUtil.GetCharaTextureName(eCharactorType.Hermes));
		}
	}

	/**
	 * リソース読み込みが終わるまでの処理
	 */
	private void UpdateLoadResource()
	{
		//ロード中
		if ( Singleton<ResourceManager>.GetInstance().IsDataRequest() == true )
		{
			return;
		}
		InitViewBonus();
	}


	/**
	 * ドロップボーナス表示状態初期化処理
	 */
	private void InitViewBonus()
	{
		ResetFlg();

		m_eState = eState.ViewBonus;
		btnTouchScreen.SetActive(false);

		// With no bonus rate, an error is logged and only the touch button is shown; the rate
		// panel is not initialized.
		if (m_result.bonus_rate != null) 
		{
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_OPEN01);

			BonusPanel.SetActive(true);

			// The total rate passed to this callback is discarded; completion is read from _IsEnd
			// in UpdateViewBonus instead.
			BonusPanel.GetComponent<BattleResultBonusRate>().Initialize( m_result, (int _totalRate) =>
			                                                            {
			} );

			battlePtPanel.SetActive(true);
		}
		else
		{
			Debug.LogError( "result.bonus_rate == null, why?" );
			btnTouchScreen.SetActive(true);
		}
	}

	/**
	 * ドロップボーナス表示終了待ち初期化処理
	 */
	private void UpdateViewBonus()
	{
		// Moves on to the battle point animation once the rate panel reports it has ended.
		var s =  BonusPanel.GetComponent<BattleResultBonusRate>();
		if ( s._IsEnd)
		{
			InitAddBattlePoint();
		}
	}

	/**
	 * バトルポイント獲得アニメーション開始
	 */
	private void InitAddBattlePoint()
	{
		ResetFlg();

		m_eState = eState.AddBattlePoint;
		battlePtPanel.GetComponent<BattleResultBattlePt>().Initialize( m_result );
	}

	/*
	 * バトルポイント獲得アニメーション終了待ち
	 */
	private void UpdateAddBattlePoint()
	{
		var s = battlePtPanel.GetComponent<BattleResultBattlePt>();
		// Substate 0 passes taps to the battle point panel until it ends, then turns on the time
		// attack button and the touch button. Substate 1 waits for a tap and picks the next step.
		// Substate 2 waits for the limit message to be closed.
		if (m_iSubState == 0)
		{
			if ( m_bOnClickScreen ) 
			{
				m_bOnClickScreen = false;
				s.OnClickScreen();
			}
			else if( s._IsEnd )
			{
				TimeAtkBtn.GetComponent<BoxCollider>().enabled = true;
				btnTouchScreen.SetActive(true);
				m_iSubState++;
			}
		} 
		else if (m_iSubState == 1) 
		{
			if (m_bOnClickScreen) 
			{
				// クリックしたらクリック無くす
				TimeAtkBtn.GetComponent<BoxCollider>().enabled = false;
				
				m_bOnClickScreen = false;
				// With neither multi bonus entries nor Ex rewards, the flow skips straight to the
				// reward items.
				if ((m_result.multi_bonus_info == null || m_result.multi_bonus_info.Length <= 0) && m_result.ex_reward_info.Length <= 0)
				{
					m_iSubState = SUBSTATE_END;
					InitRewardItem ();
				} else 
				{
					// exバトルの場合
					if ( m_result.ex_reward_info.Length > 0 && m_result.ex_reward_info[0] != null )
					{
						ExBonusPanel.SetActive(true);
						InitExReward();
					}
					else
					{
						MultiBonusInfo multi_bonus = m_result.multi_bonus_info[0];
						// ルーレット
						bool is_roulette_condition = multi_bonus.roulette_info != null;
						// Without roulette info, the reward-limit message is shown and its
						// callback sets m_bOnClickBack, which substate 2 waits for.
						if( is_roulette_condition )
						{
							m_iSubState = SUBSTATE_END;
							InitRoulette ();
						}
						else
						{
							m_iSubState++;
							MessageHandle.Handle( eMessageCode.BattleResultRouletteRewardLimitOver, ( bool b ) => { m_bOnClickBack = true; } );
						}
					}
				}
			}
		}
		else if (m_iSubState == 2) 
		{
			if (m_bOnClickBack) {
				m_iSubState = SUBSTATE_END;
				InitRewardItem ();
			}
		}
	}
	
	/**
	 * Exバトル報酬ボーナス表示終了待ち初期化処理
	 */
	private void InitExReward()
	{
		ResetFlg();
		// The guard creates the Ex reward panel only once, even if this method is called again.
		if( m_exResultInfo == null )
		{
			m_exResultInfo = BattleResultExRewardInfo.Create( ExBonusPanel );
			m_exResultInfo.Init( btnTouchScreen, m_result.ex_reward_info[0] );
			btnTouchScreen.SetActive(true);
			m_eState = eState.ExReward;
		}
	}
	
	/**
	 * Exバトル報酬ボーナス表示終了待ち初期化処理
	 */
	private void UpdateExReward()
	{
		// Once m_exResultInfo is null, the Ex panel is hidden and the summoners ranking step
		// begins.
		if( m_exResultInfo == null )
		{
			ExBonusPanel.SetActive(false);
			InitSummonersRanking();
		}
	}

	/// <summary>
	/// When ranking points were earned, a ranking popup is created under m_Popup_Panel with
	/// ExitSummonersRaking as its close callback. With zero or fewer points the step exits at once.
	/// </summary>
	public	void	InitSummonersRanking()
	{
		ResetFlg();
		m_eState = eState.SummonersRanking;

		if( m_result.summoners_ranking_get_point > 0 )
		{
			BattleResultSummonersRanking ranking = BattleResultSummonersRanking.Create(m_Popup_Panel);
			ranking.Setup( m_result.summoners_ranking_get_point, ExitSummonersRaking );
			ranking.Show(true);
		}
		else
		{
			ExitSummonersRaking();
		}
	}
	public	void	UpdateSummonersRanking()
	{
	}

	public void ExitSummonersRaking()
	{
		// Destroys any Ex reward object still in the scene. If a ranking popup exists, it is
		// hidden and the reward items start only after its reserved destruction; otherwise they
		// start at once.
		BattleResultExRewardInfo exReward = FindObjectOfType<BattleResultExRewardInfo>();
		if( exReward != null ) GameObject.Destroy(exReward.gameObject);

		BattleResultSummonersRanking summonersRanking = FindObjectOfType<BattleResultSummonersRanking>();
		if( summonersRanking == null )
		{
			InitRewardItem();
			return;
		}
		
		summonersRanking.Show(false);
		summonersRanking.ReserveDestroy( () => 
		{
				InitRewardItem();
		});
		
	}

	//ルーレットに当たっているか
	private bool IsElected()
	{
		// Reads the first multi bonus entry, so at least one entry must exist. It returns false
		// with a warning if that entry or its roulette info is null; otherwise it returns the
		// server's is_success flag.
		MultiBonusInfo multi_bonus = m_result.multi_bonus_info[ 0 ];
		if( multi_bonus == null )
		{
			Debug.LogWarning("result.multi_bonus_info is null");
			return false;
		}
		RouletteInfo roulette = multi_bonus.roulette_info;
		if( roulette == null )
		{
			Debug.LogWarning("result.multi_bonus_info.roulete_info is null");
			return false;
		}
		return roulette.is_success;
	}

	/**
	 * ルーレットを初期化
	 */
	private void InitRoulette()
	{
		ResetFlg();

		m_eState = eState.Roulette;

		btnTouchScreen.SetActive(false);

		RoulettePanel.SetActive (true);
		var s = RoulettePanel.GetComponent<BattleResultRoulette>();
		MultiBonusInfo multi_bonus = m_result.multi_bonus_info[ 0 ];
		DebugUtils.Assert( multi_bonus != null, "MultiBonusInfo is null why?" );
		RouletteInfo roulette_info = multi_bonus.roulette_info;
		// The roulette panel gets the rate and the win result together; UpdateRoulette later picks
		// the win or fail item path from the same IsElected check.
		s.Initialize( roulette_info.rate, IsElected());
	}


	/**
	 * ルーレット
	 */
	private void UpdateRoulette()
	{
		// Substate 1 runs one frame after the roulette ends, and it routes the flow exactly once.
		if (m_iSubState == 0) 
		{
			
			var s = RoulettePanel.GetComponent<BattleResultRoulette> ();
			if (s._IsEnd)
			{
				m_iSubState++;
			}
		} 
		else if (m_iSubState == 1) 
		{
			m_iSubState = SUBSTATE_END;
			bool isElected = IsElected();
			if( isElected ) InitBonusItem (); 
			else InitBonusItemFail();
		}
	}

	/**
	 * ボーナスアイテム初期化
	 */
	private void InitBonusItem()
	{
		ResetFlg();

		m_eState = eState.BonusItem;
		btnTouchScreen.SetActive(false);
		m_counter = 0;

		// Only the controller is cached here; the panel itself is turned on later in
		// UpdateBonusItem, once the roulette animation stops.
		var s = BonusItemPanel.GetComponent<BattleResultRouletteItem>();
		m_RouletteItemCtr = s;

		DebugUtils.Assert(m_result.multi_bonus_info != null , "multi_bonus_info is null why?");
		DebugUtils.Assert( m_result.multi_bonus_info.Length >= 1 , "multi_bonus_info.length is under 0 why?");
		DebugUtils.Assert( m_result.multi_bonus_info[0]  != null , "multi_bonus_info[0] is null why?");
		ItemInfo getItemInfo = m_result.multi_bonus_info[0].item;

		s.Init(getItemInfo);
	}

	/**
	 * ボーナスアイテム更新
	 */
	private void UpdateBonusItem()
	{
		// Steps: wait for the roulette animation, show the item and its sound, wait for the item
		// animation, wait for a tap, then wait for the limit message to be closed if one was
		// shown.
		if ( m_iSubState == 0 )
		{
			if (!RoulettePanel.GetComponent<Animation>().isPlaying)
			{
				m_iSubState++;
				BonusItemPanel.SetActive(true);
				Singleton<SoundManager>.GetInstance().PlaySE(eSound.HANYOU02);
			}
		}
		else if (m_iSubState == 1) 
		{
			if (!m_RouletteItemCtr.cachedAnimation.isPlaying)
			{
				m_iSubState++;
				btnTouchScreen.SetActive(true);
			}
		} 
		else if (m_iSubState == 2) 
		{
			if (m_bOnClickScreen) 
			{
				m_bOnClickScreen = false;
				MultiBonusInfo item = m_result.multi_bonus_info[0];
				// For example, a get_item_num of 0 goes straight to the reward items, while 2
				// first shows the show-limit message and waits in substate 3 for its OK.
				if (item.roulette_info.get_item_num < 1) {
					m_iSubState = SUBSTATE_END;
					ExitBonusItem ();
					InitRewardItem ();
				} else {
					m_iSubState++;
					MessageHandle.Handle (eMessageCode.BattleResultRouletteShowLimit, (bool b) => { m_bOnClickBack = true; });
				}
			}
		}
		else if (m_iSubState == 3) 
		{
			// OKが押されたら
			if (m_bOnClickBack) 
			{
				m_bOnClickBack = false;
				m_iSubState = SUBSTATE_END;
				ExitBonusItem ();
				InitRewardItem ();
			}
		}
	}
	
	// ボーナスアイテム終了
	private void ExitBonusItem()
	{
		// Both panels play their pop-out animation; UpdateRewardItem waits for both to stop before
		// it deactivates them.
		BonusItemPanel.GetComponent<Animation>().Play(kAnimBattleResultPopOut);
		RoulettePanel.GetComponent<Animation>().Play(kAnimBattleResultPopOut);
	}

	/**
	 * ボーナスアイテム(失敗)初期化
	 */
	private void InitBonusItemFail()
	{
		ResetFlg();

		m_eState = eState.BonusItemFail;
		btnTouchScreen.SetActive(false);
		m_counter = 0;

		// 失敗版はプレハブが決まっていないから、見えている物を取る
		var s = uiRoot.GetComponentsInChildren<BattleResultRouletteFailItem> ( true );
		m_RouletteItemFailCtr = s[ 0 ];

		DebugUtils.Assert(m_result.multi_bonus_info != null , "multi_bonus_info is null why?");
		DebugUtils.Assert( m_result.multi_bonus_info.Length >= 1 , "multi_bonus_info.length is under 0 why?");
		DebugUtils.Assert( m_result.multi_bonus_info[0]  != null , "multi_bonus_info[0] is null why?");
		ItemInfo getItemInfo = m_result.multi_bonus_info[0].item;
		
		m_RouletteItemFailCtr.Init(getItemInfo);
	}

	/**
	 * ボーナスアイテム(失敗) 更新
	 */
	private void UpdateBonusItemFail()
	{
		if ( m_iSubState == 0 )
		{
			if (!RoulettePanel.GetComponent<Animation>().isPlaying)
			{
				m_iSubState++;

				m_RouletteItemFailCtr.Open();
				Singleton<SoundManager>.GetInstance().PlaySE(eSound.HANYOU02);
			}
		}
		else if (m_iSubState == 1) 
		{
			if ( m_RouletteItemFailCtr.IsOpened() )
			{
				m_iSubState++;
				btnTouchScreen.SetActive(true);
			}
		} 
		else if (m_iSubState == 2) 
		{
			if ( m_bOnClickScreen )
			{
				m_bOnClickScreen = false;
				m_iSubState = SUBSTATE_END;

				// The roulette pops out and the fail item closes before the reward items start;
				// UpdateRewardItem then waits for the roulette animation.
				RoulettePanel.GetComponent<Animation>().Play(kAnimBattleResultPopOut);

				m_RouletteItemFailCtr.Close();
				InitRewardItem();
				return;

			}
		}
	}

	/**
	 * 報酬アイテム初期化
	 */
	private void InitRewardItem()
	{
		ResetFlg();

		m_eState = eState.RewardItem;
		btnTouchScreen.SetActive(false);

		// キャラクター数確認
		// 新しいキャラクターか
		foreach( var resultBonusItem in m_result.reward_item )
		{
			// Any new item among the normal rewards marks a new unit.
			if( resultBonusItem.is_new ) m_bIsNewUnit = true;
		}
		// ResetFlg has just cleared m_bOnNoRewardItem, so the special rewards are always checked
		// here as well.
		if( m_bOnNoRewardItem == false )
		{
			foreach( var resultBonusItem in m_result.special_reward_item )
			{
				if( resultBonusItem.is_new ) m_bIsNewUnit = true;
			}
		}

		// For example, 2 normal and 1 special reward give 3, so a BattleResultRewardItem is built
		// under RewardItemPanel; 0 gives m_bOnNoRewardItem, and the panel step is skipped.
		int itemCount = m_result.reward_item.Length + m_result.special_reward_item.Length;

		// アイテム表示
		if( itemCount == 0 ) m_bOnNoRewardItem = true;
		else
		{
			BattleResultRewardItem rewardItem = BattleResultRewardItem.Create();
			rewardItem.transform.parent = RewardItemPanel.transform;
			rewardItem.transform.localScale = Vector3.one;
			rewardItem.transform.localPosition = Vector3.zero;
			// The display calls back when it has finished, which lets UpdateRewardItem move on
			// without a tap.
			rewardItem.Initialize( m_result, () =>
			{m_bOnEndRewardItem = true;});
		}
	}

	/**
	 * 報酬アイテム表示状態更新処理
	 */
	private void UpdateRewardItem()
	{
		// Substate 0 waits for any roulette or bonus pop-out to finish, then hides every earlier
		// panel. Substate 1 leaves on no reward, on the display's end callback, or on a tap.
		if (m_iSubState == 0) 
		{
			// ルーレットのアニメーションが終わるまで待つ
			if(!BonusItemPanel.GetComponent<Animation>().isPlaying
			   && !RoulettePanel.GetComponent<Animation>().isPlaying)
			{
				battlePtPanel.SetActive( false );
				BonusItemPanel.SetActive( false );
				RoulettePanel.SetActive( false );
				BonusPanel.SetActive( false );
				if(!m_bOnNoRewardItem)
				{
					RewardItemPanel.SetActive(true);
					btnTouchScreen.SetActive(true);
				}
				m_iSubState++;
			}
		} 
		else if (m_iSubState == 1) 
		{
			// アイテム獲得できなかった
			if( m_bOnNoRewardItem )
			{
				InitStartFriendPoint();
				return;
			}
			else if( m_bOnEndRewardItem )
			{
				initViewRewardItem();
				return;
			}
			// 獲得アイテムパネルを飛ばす
			else if( m_bOnClickScreen )
			{
				// With a new unit a tap does nothing, and the screen waits for the display's own
				// end callback instead.
				if(m_bIsNewUnit)
				{
				}
				else
				{
					// Jumps every item animation to its end before going on to the viewing state.
					RewardItemPanel.GetComponentInChildren<BattleResultRewardItem>().FinishAllAnim();
					initViewRewardItem();
				}
				return;
			}
		}
	}

	/**
	 * 報酬アイテム表示終了状態初期化処理
	 */
	private void initViewRewardItem()
	{
		ResetFlg();
		m_eState = eState.ViewRewardItem;
		m_counter = 0;
	}

	/**
	 * 報酬アイテム表示終了状態更新処理
	 */
	private void UpdateViewRewardItem()
	{
		// The touch button appears after at least one second, with m_counter summing deltaTime; at
		// 60 fps that takes about 60 frames.
		if (m_iSubState == 0) 
		{
			m_counter += Time.deltaTime;
			if (m_counter >= 1.0f)
			{
				btnTouchScreen.SetActive(true);
				m_iSubState++;
			}
		} 
		else if (m_iSubState == 1) 
		{
			if (m_bOnClickScreen) 
			{
				InitStartFriendPoint();
				return;
			}
		}
	}

	/**
	 * フレンド上限UP初期化
	 */
	private void InitStartFriendPoint()
	{
		ResetFlg();

		m_eState = eState.StartFriendPoint;

		// 獲得アイテムパネル消す
		RewardItemPanel.SetActive(false);
		btnTouchScreen.SetActive(false);

		int questMstId = DataManager.room.quest_mst_id;
		QuestInfo questInfo = DataManager.worldInfo.GetQuestInfo( questMstId );
		DebugUtils.Assert( questInfo != null, string.Format("QuestInfo is null why? iQuestMstID={0}", questMstId) );
		// Friend points are shown only for multiplayer quests whose friend list and added-point
		// list are both non-empty; otherwise, or if Create returns null, the flow goes on to the
		// first-play bonus.
		if( questInfo != null
		   && questInfo.is_multi
		   && (m_result.friend_list != null && 0 < m_result.friend_list.Length)
		   && (m_result.add_friend_point_list != null && 0 < m_result.add_friend_point_list.Length) )
		{
			DataManager.isNeedRefreshBadgeFriend = true;
			m_friend_point = BattleResultFrinedPoint.Create(
				FriendPointPanel, m_Popup_Panel,
				m_result.friend_list, m_result.add_friend_point_list
			);
			if( null == m_friend_point )
			{
				// 獲得していない時
				// 初回バトルボードナし
				InitFirstBattleBonus();
			}
		}
		else
		{
			// 獲得していない時
			// 初回バトルボードナし
			InitFirstBattleBonus();
		}
	}

	/**
	 * フレンド上限UP更新
	 */
	private void UpdateStartFriendPoint()
	{
		// Runs one frame after InitStartFriendPoint, turns on the panel and moves to
		// ViewFriendPoint.
		FriendPointPanel.SetActive(true);
		InitViewFriendPoint();
	}

	/**
	 * フレンド上限UP
	 */
	private void InitViewFriendPoint()
	{
		m_eState = eState.ViewFriendPoint;
		btnTouchScreen.SetActive(false);
	}

	private void UpdateViewFriendPoint()
	{
		// Nothing happens until a friend point object exists.
		if( null == m_friend_point )
		{
			return;
		}

		switch(m_friend_point.Status)
		{
			// While the in-animation has ended, the touch button is shown and a tap skips the
			// gauge animation.
			case BattleResultFrinedPoint.eStatus.EndInAnim:
				if( !btnTouchScreen.activeSelf ) btnTouchScreen.SetActive(true);
				if( m_bOnClickScreen )
				{
					m_friend_point.SkipGaugeAnimation();
				}
				break;
			case BattleResultFrinedPoint.eStatus.Stay:
				if( btnTouchScreen.activeSelf ) btnTouchScreen.SetActive(false);
				break;
			case BattleResultFrinedPoint.eStatus.EndOutAnim:
				// After the out-animation, the object is destroyed and cleared before the next
				// step starts.
				m_friend_point.Destroy();
				m_friend_point = null;
				InitFirstBattleBonus();
				break;
		}
	}

	/**
	 * 初回プレイボーナス初期化
	 */
	private void InitFirstBattleBonus()
	{
		ResetFlg();

		m_eState = eState.FirstBattleBonus;
		FriendPointPanel.SetActive(false);
		// Cleared here as well, because this step can be entered without going through
		// UpdateViewFriendPoint.
		m_friend_point = null;

		btnTouchScreen.SetActive(false);

		
		if ( m_result.first_battle_bonus.Length > 0 )
		{
			FirstBattleBonusPanel.SetActive(true);

			// The bonus info is built only once; the Hermes texture bundle was requested in
			// InitLoadResource.
			if(m_firstBattleBonusInfo == null)
			{
				m_firstBattleBonusInfo = FirstBattleBonusInfo.Create();
				m_firstBattleBonusInfo.transform.parent = FirstBattleBonusPanel.transform;
				m_firstBattleBonusInfo.transform.localScale = Vector3.one;
				m_firstBattleBonusInfo.transform.localPosition = Vector3.zero;
				m_firstBattleBonusInfo.SetFirstBattleBonus( m_result.first_battle_bonus );
			}
		}
		else
		{
			InitStartFriend();
		}
	}

	/**
	 * 初回プレイボーナス更新
	 */
	private void UpdateFirstBattleBonus()
	{
		// The touch button appears once the bonus texture has been set and its animation has
		// stopped; a tap pops the bonus out and starts the friend step.
		if ( m_result.first_battle_bonus.Length > 0 
		    && m_firstBattleBonusInfo.m_bSetTexture
		    && !m_firstBattleBonusInfo.IsPlaying() )
		{
			btnTouchScreen.SetActive(true);
		}

		if ( m_bOnClickScreen )
		{
			m_firstBattleBonusInfo.SetPopOut();
			InitStartFriend();
		}
	}

	/**
	 * フレンドリクエスト初期化処理
	 */
	private void InitStartFriend()
	{
		ResetFlg();
		m_eState = eState.StartFriend;

		int questMstId = DataManager.room.quest_mst_id;
		QuestInfo questInfo = DataManager.worldInfo.GetQuestInfo( questMstId );
		DebugUtils.Assert( questInfo != null, string.Format("QuestInfo is null why? iQuestMstID={0}", questMstId) );
		// Friend requests are listed only for multiplayer quests with a non-empty request list;
		// otherwise the result screen finishes.
		if( questInfo != null
		   && questInfo.is_multi
		   && m_result.req_friend_list != null && m_result.req_friend_list.Length > 0 )
		{
			m_eState = eState.StartFriend;
			createFriendList( m_result.req_friend_list );
		}
		else
		{
			FinishResult();
		}
	}

	/// <summary>
	/// Creates one FriendListInfo per request, indexed by position. When a request has been sent,
	/// the grid is emptied and scrolled back, that friend is removed, and the list is rebuilt. For
	/// example, 3 requests become 2 after one is sent, and after the last one the empty array leads
	/// to FinishResult.
	/// </summary>
	private	void	createFriendList( FriendInfo[] req_friend_list )
	{
		if( req_friend_list.Length == 0 )
		{
			FinishResult();
			return;
		}
		List<FriendInfo> friendList = new List<FriendInfo>();
		friendList.AddRange(req_friend_list);
		int counter = 0;
		foreach(FriendInfo friendData in friendList)
		{
			FriendListInfo  info = null;

			// フレンドボタンを押したらフレンドリクエストを送り
			// リクエストが送られたらcreateFriendListをやり直してる
			info = FriendListInfo.Create(counter , friendData, eFriendListType.Search, friendListGrid.gameObject
			                             , (FriendInfo friend_data)=>
			{
					info.StartFriendRequest(()=>
				                        {
						WidgetUtil.Destroy.Children( friendListGrid.gameObject );
						GameObject viewPanel = friendListGrid.transform.parent.gameObject;
						UIDraggablePanel drag_panel = viewPanel.GetComponent<UIDraggablePanel>();
						drag_panel.ResetPosition();
						friendListGrid.repositionNow = true;
						friendList.Remove( info.friend_info );
						createFriendList( friendList.ToArray());
					});
			});
			++counter;
		}
		// The friend badge is marked for refresh whenever at least one entry was listed.
		DataManager.isNeedRefreshBadgeFriend = true;
	}

	/**
	 * フレンドリクエスト更新処理
	 */
	private void UpdateStartFriend()
	{
		// When a first-play bonus was shown, the request panel waits until its pop-out animation
		// stops.
		if( m_firstBattleBonusInfo != null )
		{
			if( !m_firstBattleBonusInfo.IsPlaying() )
			{
				FirstBattleBonusPanel.SetActive(false);
				ReqFriendsPanel.SetActive(true);
			}
			else return;
		}
		else
		{
			FirstBattleBonusPanel.SetActive(false);
			ReqFriendsPanel.SetActive(true);
		}

		// Reached only once the request panel is shown, so the switch to ReqFriend waits until
		// the bonus animation has stopped.
		InitReqFriend();
	}

	/**
	 * フレンドリクエスト表示状態初期化処理
	 */
	private void InitReqFriend()
	{
		m_eState = eState.ReqFriend;
		btnTouchScreen.SetActive(false);
	}

	/**
	 * フレンドリクエスト表示状態更新処理
	 */
	private void UpdateReqFriend()
	{
		// A tap closes the request panel with a sound and leaves the screen.
		if ( m_bOnClickScreen )
		{
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_CLOSE);
			FinishResult();
		}
	}

	/**
	 * リザルト画面(バトル結果)終了初期化
	 */
	private void FinishResult()
	{
		// Setting Finish before the scene change stops Update from dispatching any more state
		// steps.
		m_eState = eState.Finish;
		Singleton<SceneManager>.GetInstance().ChangeScene("FieldStage", null);
	}

	/**
	 * ユーザーデータに差分を反映
	 */
	private void SetUserData()
	{
		// Both panels take their previous values before the user data below is overwritten, so
		// this must come first; for example, PresetValue gets the old stamina_max and
		// max_friend_num.
		battlePtPanel.GetComponent<BattleResultBattlePt>().PreInit( m_result );
		levelUpPanel.GetComponent<BattleResultLevelUp>().PresetValue( DataManager.user.stamina_max, DataManager.user.max_friend_num );

		DataManager.user.virtual_money = m_result.virtual_money;
		DataManager.user.stamina = m_result.stamina;
		DataManager.user.stamina_max = m_result.stamina_max;
		DataManager.user.stamina_updated = m_result.stamina_updated;
		DataManager.user.exp = m_result.exp;
		DataManager.user.levelup_exp = m_result.levelup_exp;
		DataManager.user.level = m_result.level;
		DataManager.user.max_friend_num = m_result.max_friend_num;
		DataManager.user.gacha_point = m_result.gacha_point;
		DataManager.user.crystal = m_result.crystal;
		DataManager.user.present_num = m_result.present_num;
		DataManager.user.extension_bit_flg = m_result.extension_bit_flg;
		DataManager.user.unit_info = m_result.unit_info;
		DataManager.user.used_item_info = m_result.used_item_info;
		DataManager.user.catalog_info = m_result.catalog_info;
		DataManager.user.catalog_bonus_info = m_result.catalog_bonus_info;

		// サモナーズランキングのポイントをもらっていたらアップデートをします。
		bool isUpdateSummonerRanking = (m_result.summoners_ranking_get_point > 0);
		// The ranking reward count and next reward point are overwritten only when ranking points
		// were earned in this battle.
		if(isUpdateSummonerRanking)
		{
			DataManager.user.summoners_ranking_reward_count = m_result.summoners_ranking_reward_count;
			DataManager.user.summoners_ranking_next_reward_point = m_result.summoners_ranking_next_reward_point;
		}

		// AreaClear情報を今のに置き換え
		m_preAreaInfo = null;
		List<int> clearQuests = new List<int>();
		if ( DataManager.user.area_info != null )
		{
			// Replaces the entry for the battle's area with the server's area_info, and keeps the
			// old one so the current quest's clear info from before the battle can be saved.
			for (int i = 0; i < DataManager.user.area_info.Length; ++i) 
			{
				if( DataManager.user.area_info[i].area_mst_id == DataManager.room.area_mst_id )
				{
					m_preAreaInfo = DataManager.user.area_info[i];
					DataManager.user.area_info[i] = m_result.area_info;
					foreach( var questClearInfo  in m_preAreaInfo.quest_info )
					{
						if( questClearInfo.quest_mst_id == DataManager.room.quest_mst_id )
						{
							// ジュラル未初回とかのチェックがあったから保存
							DataManager.preQuestClearInfo = questClearInfo;
							// A quest never cleared before that has no next quest
							// (next_quest_mst_id of 0) sets DataManager.clearMode from its id.
							if ( DataManager.preQuestClearInfo.clear_count == 0 ) 
							{
								QuestInfo qi = DataManager.worldInfo.GetQuestInfo( questClearInfo.quest_mst_id );
								if( qi.next_quest_mst_id == 0 )
								{
									DataManager.clearMode = FieldComm.CheckDiffModeByQuestId( questClearInfo.quest_mst_id ); 
								}
							}
						}

						if( questClearInfo.IsClear() )
						{
							clearQuests.Add(questClearInfo.quest_mst_id);
						}
					}

				}
			}
		}
		bool is_already_record_time = false;

		// レコードをここで書きかえ
		if ( m_result.is_record_time && DataManager.user.record_time_info != null ) 
		{
			for ( int i = 0 ; i < DataManager.user.record_time_info.Length ; i ++ ) 
			{
				if( DataManager.user.record_time_info[i].quest_mst_id == m_result.quest_time_info.quest_mst_id ) 
				{
					DataManager.user.record_time_info[i] = m_result.quest_time_info;
					is_already_record_time = true;
					break;
				}
			}

			if( !is_already_record_time ) 
			{
				List<RecordTimeInfo> wk_recordList = new List<RecordTimeInfo>(DataManager.user.record_time_info);
				wk_recordList.Add( m_result.quest_time_info );
				DataManager.user.record_time_info = wk_recordList.ToArray();
			}
		}
	}
	
	/**
	 * ミッション取得状況をセット
	 */
	private void SetMissionData()
	{
		DataManager.user.mission_reward_count = m_result.mission_reward_count;
	}

	/**
	 * クリックイベント ボタン
	 */
	private void OnClickReturn(GameObject sender)
	{
		// Hiding the button after a tap means one tap per showing; each state turns it back on
		// when it next needs one.
		m_bOnClickScreen = true;
		btnTouchScreen.SetActive (false);
	}
	
	private void OnClickFinish()
	{
		// Changes scene straight away, without setting the state to Finish.
		Singleton<SceneManager>.GetInstance().ChangeScene("FieldStage", null);
	}

	/**
	 * クリックイベント タイムアタック詳細
	 */
	private void OnClickTimeDetail()
	{
		// The time attack detail is created under the battle point panel, using the same result
		// data.
		BattleResultTimeAttackDetail.Create( battlePtPanel, m_result );
	}
	
	private void enableTouchScreen()
	{
		btnTouchScreen.SetActive(true);
	}
	
}
