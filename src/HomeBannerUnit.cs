/*
 * Drives the single banner character on the home screen through a string-keyed state machine that
 * Update advances every frame. Init stores the requested banner and enters Init, which builds the
 * unit and waits for its model to load. From there the unit either waits for SetBannerUnitReady or
 * goes straight to Idle. A new banner arrives through ReqStartBannerUnitChange. Idle, Action and
 * DispWindow then move to Remove, which sends the unit off screen, destroys it and re-enters
 * Create to build the requested one. m_BannerInfoReq and m_BannerInfoCur are the shared pair whose
 * mismatch signals a pending change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HomeBannerUnit : MonoBehaviour
{
	#region ステート関連
	// 初期化
	private const string ST_Init = "Init";
	// 作る
	private const string ST_Create = "Create";
	// 皿回し
	private const string ST_Action = "Action";
	// 吹き出し表示
	private const string ST_DispWindow = "DispWindow";
	// 消す
	private const string ST_Remove = "Remove";
	//レディ待ち
	private const string ST_Wait = "Wait";
	// 待機
	private const string ST_Idle = "Idle";
	// なし
	private const string ST_None = "None";
	#endregion
	/// <summary>
	/// Units are looked up by GameObject name; LeftUnit is the sixth eUnit value, so this string is
	/// "5".
	/// </summary>
	private static readonly string m_UnitNameLeft = ((int)HomeController.eUnit.LeftUnit).ToString();
	// パネル
	public GameObject m_Panel;
	// マスク
	public GameObject m_Mask;
	// バナー情報　要求
	private BannerInfo m_BannerInfoReq;
	// バナー情報　現在
	private BannerInfo m_BannerInfoCur;
	// ユニット
	private HomeCharacterController m_Unit;
	// 簡易情報パネル
	private HomeUnitSimpleInfoController m_UnitSimpleIcon;
	// メニューコントローラ
	private HomeMenuController m_MenuController;
	// ユニットの情報
	private GameObject m_UnitInfo;
	// 左ユニットのコリジョン
	private GameObject m_LeftUnitColli;
	// ユニットのルート
	private Transform m_UnitRoot;
	// 直希求
	private bool m_ReqChange;
	// ユニットリスト
	private List<HomeCharacterController> m_UnitList = new List<HomeCharacterController>();
	// レディー
	private bool m_bReady;
	// 表示用のカウント
	private float m_DispCount;
	// 初回
	private bool m_bInit = true;
	
	#region ステートマシン用変数
	/// <summary>
	/// Holds the states registered in Awake; Init must run after Awake so that SetState(ST_Init)
	/// finds them.
	/// </summary>
	private StateFuncs m_StateFuncs;
	#endregion ステートマシン用変数を宣言

	#region コールバック用変数
	/// <summary>
	/// Supplied by Init and invoked every time the Idle state is entered.
	/// </summary>
	private Action m_Callback;
	#endregion コールバック用変数
	
	/// <summary>
	/// レディになる
	/// </summary>
	public void SetBannerUnitReady()
	{
		// Only UpdateWait reads this flag, so it only releases a unit that finished loading with
		// bInit set; nothing here resets it.
		m_bReady = true;
	}
	#region 継承メソッド
	
	//---------------------------------------
	// MonoBehaviour

	///<summary>
	///初期化処理を記述
	///</summary>
	void Awake()
	{
		#region ステートの登録
		m_StateFuncs = new StateFuncs();
		// Each Elem pairs a state name with its per-frame update and its entry method; Wait has no
		// entry method and None has neither, so None does nothing until Init changes state.
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Init, UpdateInitialize, InitInitialize, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Create, UpdateCreate, InitCreate, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Action, UpdateAction, InitAction, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_DispWindow, UpdateDispWindow, InitDispWindow, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Remove, UpdateRemove, InitRemove, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Wait, UpdateWait, null, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Idle, UpdateIdle, InitIdle, null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_None, null, null, null));
		m_StateFuncs.SetState(ST_None);
		#endregion ステートの登録
		// Hides the left unit's click collider until the unit reaches Idle; the null check inside
		// SetEnableUnitCollider covers this call, which comes before Init assigns the collider.
		SetEnableUnitCollider(false);
	}
	/// <summary>
	/// 毎フレームの処理を記述
	/// </summary>
	void Update()
	{
		m_StateFuncs.Update();
	}
	#endregion 継承メソッド

	#region メソッド
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="info"></param>
	/// <param name="bInit"></param>
	/// <param name="ctrler"></param>
	/// <param name="callback"></param>
	public void Init(BannerInfo info, bool bInit, HomeMenuController ctrler, Action callback)
	{
		m_Callback = callback;
		m_bInit = bInit;
		m_UnitRoot = ctrler.m_CharacterRoot;
		m_UnitInfo = ctrler.m_CharacterInfo;
		// The collider slot indexed by LeftUnit (5) belongs to this banner unit; its
		// UIButtonMessage is pointed at this GameObject so that clicks on it, such as
		// OnClickLeftUnit, reach this component.
		m_LeftUnitColli = ctrler.m_CharacterColli[(int)HomeController.eUnit.LeftUnit];
		UIButtonMessage uibutton = m_LeftUnitColli.GetComponent<UIButtonMessage>();
		uibutton.target = gameObject;
		m_BannerInfoReq = info;
		// Both start equal, so CheckCurrentBanner reports no change until ReqStartBannerUnitChange
		// supplies a new banner.
		m_BannerInfoCur = info;
		m_StateFuncs.SetState(ST_Init);
		SetEnableUnitCollider(false);
		// The simple info panel is created once per Init and reused by DispWindow and by clicks on
		// the unit.
		m_UnitSimpleIcon = HomeUnitSimpleInfoController.Create(m_Panel, m_Mask);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void InitInitialize()
	{
		makeBannerUnit();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void UpdateInitialize()
	{
		// Stays in this state while any unit's model is still loading; with no units the loop is
		// skipped and the state moves on at once.
		foreach (var unit in m_UnitList)
		{
			if(!unit.IsSetModel())
			{
				return;
			}
		}

		// On first entry the unit waits for SetBannerUnitReady before its entrance; otherwise it
		// is placed immediately and goes to Idle without the entrance animation.
		if (m_bInit)
		{
			m_StateFuncs.SetState(
				ST_Wait
				);
		}
		else
		{
			foreach (var unit in m_UnitList)
			{
				unit.Reposition();
			}
			m_StateFuncs.SetState(
				ST_Idle
				);
		}
	}

	/// <summary>
	/// 作る初期化
	/// </summary>
	private void InitCreate()
	{
		makeBannerUnit();
	}
	/// <summary>
	/// 作る更新
	/// </summary>
	private void UpdateCreate()
	{
		// An empty list means the requested banner had no unit data, so there is nothing to
		// animate and Idle follows directly.
		if (m_UnitList.Count > 0)
		{
			foreach (var unit in m_UnitList)
			{
				if (!unit.IsSetModel())
				{
					return;
				}
			}

			// Only the first unit is animated; makeBannerUnit never creates more than one.
			m_Unit = m_UnitList[0];
			m_StateFuncs.SetState(
				ST_Action
				);
		}
		else
		{
			m_StateFuncs.SetState(
				ST_Idle
				);
		}
	}

	/// <summary>
	/// アコクションの初期化
	/// </summary>
	private void InitAction()
	{
		// モデルチェンジ
		m_Unit.UnitChangeIn();
	}
	/// <summary>
	/// アコクション
	/// </summary>
	private void UpdateAction()
	{
		// 登場中trに皿回し
		if (m_Unit.IsPlayMotion(eUnitMotion.AttackNormal)
			|| m_Unit.IsPlayMotion(eUnitMotion.Ready))
		{
			// Acts once the entrance reaches the attack or ready motion; a banner change requested
			// meanwhile sends the state to Remove instead of showing the info window.
			if(CheckCurrentBanner())
			{
				return;
			}
			m_StateFuncs.SetState(
				ST_DispWindow
				);
		}
	}

	/// <summary>
	/// 吹き出し表示の初期化
	/// </summary>
	private void InitDispWindow()
	{
		// Restarts the timer that UpdateDispWindow uses to close the window.
		m_DispCount = 0;
		if (m_UnitSimpleIcon)
		{ // 簡易情報の設定を行う
			// Shows the requested banner, which equals the current one here because
			// CheckCurrentBanner passed before this state was entered.
			m_UnitSimpleIcon.SetUnit(m_BannerInfoReq, m_Unit.m_PositionType);
			m_UnitSimpleIcon.PlayAnimation( true );
		}
	}

	/// <summary>
	/// 吹き出し表示の更新
	/// </summary>
	private void UpdateDispWindow()
	{
		m_DispCount += Time.deltaTime;

		if (CheckCurrentBanner())
		{
			return;
		}

		// The window stays up for a little over 3 seconds of accumulated frame time, about 180
		// frames at 60 fps, then is hidden and the unit returns to its waiting motion.
		if (m_DispCount > 3.0f)
		{
			if (m_UnitSimpleIcon)
			{
				m_UnitSimpleIcon.PlayAnimation( false );
			}
			m_Unit.UnitWait();
			if (m_Unit.m_PositionType == HomeController.eUnit.LeftUnit)
			{
				m_StateFuncs.SetState(
					ST_Idle
					);
			}
			else
			{
				m_StateFuncs.SetState(
					ST_Idle
					);
			}
			return;
		}
	}
	/// <summary>
	/// 切り替え依頼
	/// </summary>
	/// <param name="info"></param>
	public void ReqStartBannerUnitChange(BannerInfo info)
	{
		// Only records the request; the state machine acts on it from Idle through m_ReqChange, or
		// from Action and DispWindow through the changed m_BannerInfoReq.
		m_BannerInfoReq = info;
		m_ReqChange = true;
		if (m_UnitSimpleIcon)
		{
			m_UnitSimpleIcon.PlayAnimation( false );
		}
	}
	/// <summary>
	/// アイドルの初期化
	/// </summary>
	private void InitIdle()
	{
		// Re-enables clicks on the unit now that it stands still, then notifies the owner.
		SetEnableUnitCollider(true);
		m_Callback();
		// Clears the flag so a request made before reaching Idle is not acted on by UpdateIdle.
		m_ReqChange = false;
	}
	/// <summary>
	/// アイドルの更新
	/// </summary>
	private void UpdateIdle()
	{
		if (m_ReqChange)
		{
			m_StateFuncs.SetState(
				ST_Remove
				);
			m_ReqChange = false;
		}
	}
	/// <summary>
	/// 削除の初期化
	/// </summary>
	private void InitRemove()
	{
		// Disables clicks first so the departing unit cannot be picked while it moves off screen.
		SetEnableUnitCollider(false);
		foreach (var unit in m_UnitList)
		{
			unit.UnitChangeOut();
		}
	}
	/// <summary>
	/// 削除の更新
	/// </summary>
	private void UpdateRemove()
	{
		// Only the unit named after LeftUnit is removed, and only once it has left the screen; the
		// objects under m_UnitInfo named after this GameObject and named "5" are destroyed with
		// it.
		HomeCharacterController target = m_UnitList.Find((a) => { return a.name == m_UnitNameLeft; });
		if (target && target.IsOutOfScreen())
		{
			GameObject.Destroy(target.gameObject);
			Transform dest =  m_UnitInfo.transform.Find(name);
			if (dest)
			{
				GameObject.Destroy(dest.gameObject);
			}
			dest = m_UnitInfo.transform.Find(m_UnitNameLeft);
			if (dest)
			{
				GameObject.Destroy(dest.gameObject);
			}
			m_UnitList.Remove(target);
		}

		// Once the list is empty, Create builds the unit for the requested banner.
		if (m_UnitList.Count == 0)
		{
			m_UnitList.Clear();
			m_StateFuncs.SetState(
				ST_Create
				);
		}
	}

	/// <summary>
	/// 待機の更新
	/// </summary>
	private void UpdateWait()
	{
		// Set from outside through SetBannerUnitReady; until then the loaded unit stays in this
		// state.
		if (m_bReady)
		{
			if (m_UnitList.Count > 0)
			{
				m_Unit = m_UnitList[0];
				m_StateFuncs.SetState(ST_Action);
			}
			else
			{
				m_StateFuncs.SetState(ST_Idle);
			}
		}
	}
	/// <summary>
	/// 特定のユニットを作る
	/// </summary>
	/// <param name="info"></param>
	/// <param name="type"></param>
	private void makeBannerUnit(BannerUnitInfo info, HomeController.eUnit type)
	{
		// Creates the character under m_UnitInfo with the shared left collider, the unit's master
		// id and the position index, then reparents it under the unit root.
		GameObject unit = HomeCharacterController.createInstance(
			m_UnitInfo
			, m_LeftUnitColli
			, info.unit_player_mst_id
			, (int)type
			, 0
			);
		unit.transform.parent = m_UnitRoot;
		m_UnitList.Add(unit.GetComponent<HomeCharacterController>());
	}
	/// <summary>
	/// ユニットがセットされたか
	/// </summary>
	/// <returns></returns>
	public bool IsSetModelAll()
	{
		// Returns false at the first unit whose model is not ready, after repositioning the ready
		// units before it; callers poll it each frame, and an empty list returns true at once.
		foreach (var unit in m_UnitList)
		{
			if (!unit.IsSetModel())
			{
				return false;
			}
			unit.Reposition();
		}
		return true;
	}

	/// <summary>
	/// ユニットのコライダーの設定
	/// </summary>
	/// <param name="bEnable"></param>
	private void SetEnableUnitCollider(bool bEnable)
	{
		if (m_LeftUnitColli)
		{
			m_LeftUnitColli.SetActive(bEnable);
		}
	}
	/// <summary>
	/// ステータスがアイドルかどうか
	/// </summary>
	/// <returns></returns>
	public bool IsStateIdle()
	{
		 return (m_StateFuncs.GetCurrentStateName() == ST_Idle);
	}
	/// <summary>
	/// 現在のバナーと要求のバナーを比べる
	/// </summary>
	/// <returns></returns>
	private bool CheckCurrentBanner()
	{
		// Any difference moves straight to Remove and returns true so the calling update stops for
		// this frame.
		if (m_BannerInfoCur != m_BannerInfoReq)
		{
			m_StateFuncs.SetState(
				ST_Remove
				);
			return true;
		}
		return false;
	}
	/// <summary>
	/// 左ユニットがクリックされた
	/// </summary>
	private void OnClickLeftUnit()
	{
		int i = 0;
		BannerInfo banner = m_BannerInfoCur;
		// Nothing happens unless the current banner has a non-null first unit_info entry.
		if (banner != null)
		{
			if (banner.unit_info != null)
			{
				if (banner.unit_info.Length > i)
				{
					BannerUnitInfo info = banner.unit_info[i];
					if (info != null)
					{
						MakeSimpleUnitInfo(banner, HomeController.eUnit.LeftUnit);
					}
				}
			}
		}
	}
	/// <summary>
	/// 簡易ユニット情報を作る
	/// </summary>
	/// <param name="info"></param>
	/// <param name="type"></param>
	private void MakeSimpleUnitInfo(BannerInfo info, HomeController.eUnit type)
	{
		// Finds the unit whose GameObject name is the numeric position, "5" for LeftUnit, and
		// plays its pick-up motion.
		HomeCharacterController target = m_UnitList.Find((a) => { return a.name == ((int)type).ToString(); });
		if (target)
		{
			target.PickUp();
		}
		if (m_UnitSimpleIcon)
		{
			m_UnitSimpleIcon.SetUnit(info, type);
			// The panel is given the unit's UnitWait as its callback.
			m_UnitSimpleIcon.SetCallback(target.UnitWait);
			m_UnitSimpleIcon.PlayAnimation( true );
			m_UnitSimpleIcon.SetMask( true );
			// The shared mask object is activated along with the panel's own mask.
			m_Mask.SetActive(true);
		}
	}

	/// <summary>
	/// バナーのユニットを作る
	/// </summary>
	private void makeBannerUnit()
	{
		if (m_BannerInfoReq != null)
		{
			BannerUnitInfo[] infoUnit = m_BannerInfoReq.unit_info;
			// Marks the request as current before building, so later comparisons see no pending
			// change.
			m_BannerInfoCur = m_BannerInfoReq;
			if (infoUnit != null)
			{
				// Only the first entry of unit_info is built, and always at the LeftUnit position.
				if (infoUnit.Length >= 1)
				{
					makeBannerUnit(infoUnit[0], HomeController.eUnit.LeftUnit);
				}
			}
		}
	}

	#endregion
}
