/*
 * Runs the unit exchange screen as a four-state machine driven from Update: select units, confirm,
 * wait for the exchange request, and end. Callbacks from the back button, title bar, unit list and
 * confirm window only set boolean flags. The current state's per-frame handler reads those flags
 * and picks the next state. Start must build the unit list, the memory stone panel and the title
 * bar before the states are registered, because every state handler uses them. After a successful
 * exchange, the user's unit and item data are replaced from the response and control returns to
 * selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class UnitExchangeSceneController : MonoBehaviour
{
	//------------------------------------------------------
	// 定数
	//------------------------------------------------------
	private const string ST_Select = "select";
	private const string ST_Confirm = "confirm";
	private const string ST_WaitSellHttp = "waitsellhttp";
	private const string ST_End = "end";


	//------------------------------------------------------
	// シーンオブジェクト参照
	//------------------------------------------------------
	public UITexture m_Bg;

	public Transform m_DetailWindowRoot;

	public UnitMemoryStoneController m_UnitListMemoryStone;


	//------------------------------------------------------
	// 内部クラスメンバ
	//------------------------------------------------------
	bool m_bOnClickReturn = false;		//帰るボタンを押した
	bool m_bOnClickStripElem = false;		//ユニットリストを押した時。
	//合成系
	bool m_bOnClickExchange = false;		//合成ボタンを押した
	//確認フェーズの選択肢
	bool m_bOnClickExchangeYes = false;
	bool m_bOnClickExchangeNo = false;

	UnitHeroSelectController m_UnitHeroSelectCtr;
	TitleBarHeroController m_UnitHeaderCtr;

	/// <summary>
	/// Null until the exchange response arrives; State_WaitSellHttp polls this field, so it is
	/// cleared before each request.
	/// </summary>
	HttpSellRes m_sellResponse;
	/// <summary>
	/// Root of the confirm window while Confirm is active, and null otherwise, which lets
	/// State_Confirm_End skip destruction.
	/// </summary>
	GameObject	m_ConfirmSellWindow;

	//------------------------------------------------------
	// 継承：ステートマシン
	//------------------------------------------------------
	StateFuncs m_StateFuncs;

	//------------------------------------------------------
	// 継承：ライフサイクル
	//------------------------------------------------------
	// Use this for initialization
	IEnumerator Start()
	{
		CommonUtil.SetCommonBg(m_Bg);

		// The platform back button and the title bar's return callback set the same flag, so both
		// lead to the same handling in whichever state is current.
		ApePlugin.ButtonInterface.SetBackBtnCallback(() => { m_bOnClickReturn = true; });

		var cachedGameObject = gameObject;
		// A single resource manager is added to this object and handed to the unit list controller
		// below.
		HeroResourceManager heroResMgr = cachedGameObject.AddComponent<HeroResourceManager>();

		// UnitHeroSelectController生成
		GameObject goTmp = null;
		goTmp = WidgetUtil.FindChild.GameObject("null_HeroList", cachedGameObject);

		// ここから新しい素材ユニット選択リスト関連
		{
			// Builds the unit list in sell mode with strip view; selection changes call
			// onUnitSelect, and tapping a strip element raises m_bOnClickStripElem.
			UnitHeroSelectController ctr = UnitHeroSelectController.Create();
			ctr.onUnitSelect = onUnitSelect;
			ctr.ownerSceneName = "UnitExchange";
			WidgetUtil.Set.Parent(ctr.gameObject, goTmp, Vector3.zero);
			ctr._HeroResMgr = heroResMgr;

			UnitHeroSelectController.InitDesc initdesc = new UnitHeroSelectController.InitDesc();
			initdesc._callback = () => { m_bOnClickStripElem = true; };
			initdesc._eMode = UnitHeroSelectController.Mode.Sell;
			initdesc._eViewMode = UnitHeroSelectController.ViewMode.Strip;
			initdesc._eFilterHero = UnitSortController.FilterHero.All;
			ctr.Init(initdesc);

			HeroScrollList stripScrollList = HeroScrollListFactory.Create(HeroScrollListFactory.Type.SellOrMergeBase, HeroScrollListFactory.ElemType.Strip);
			ctr.SetStripScrollView(stripScrollList);

			HeroScrollList miniIconScrollList = HeroScrollListFactory.Create(HeroScrollListFactory.Type.SellOrMergeBase, HeroScrollListFactory.ElemType.MiniIcon);
			ctr.SetMiniIconScrollView(miniIconScrollList);

			ctr._HeightBg = UnitSceneUtil.SCROLL_HEIGHT_SMALL;
			m_UnitHeroSelectCtr = ctr;

			// Syncs the exchange button with the initial selection; m_UnitHeroSelectCtr must
			// already be assigned here because onUnitSelect reads it.
			onUnitSelect();

			// The list stays hidden until State_Select_Init refreshes and shows it.
			ctr.gameObject.SetActive(false);
		}

		// The memory stone panel is bound to the same selection controller as the unit list.
		m_UnitListMemoryStone.Init(UnitMemoryStoneController.Mode.Sell, m_UnitHeroSelectCtr);
		m_UnitListMemoryStone.Refresh();

		GameObject obj = WidgetUtil.FindChild.GameObject("null_UnitHeader", cachedGameObject);
		{
			TitleBarHeroController ctr = TitleBarHeroController.Create(obj);
			ctr.Init(string.Empty, () => { m_bOnClickReturn = true; });
			m_UnitHeaderCtr = ctr;
		}


		// ステートマシン定義
		m_StateFuncs = new StateFuncs();
		// Each state is registered by name with its per-frame, init and end handlers; ST_End has
		// none, so once entered during a scene change nothing further runs.
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Select,
										   State_Select,
										   State_Select_Init,
										   State_Select_End));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Confirm,
										   State_Confirm,
										   State_Confirm_Init,
										   State_Confirm_End));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_WaitSellHttp,
										   State_WaitSellHttp,
										   State_WaitSellHttp_Init,
										   State_WaitSellHttp_End));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_End, null, null, null));
		m_StateFuncs.SetState(ST_Select);

		yield break;
	}

	void Update()
	{
		// Update does nothing until Start has created the state machine.
		if (m_StateFuncs != null)
		{
			m_StateFuncs.Update();
		}
	}

	/// <summary>
	/// ヒーロー詳細ボタンを押した時のハンドラ
	/// </summary>
	public void OnUnitClick()
	{
	}

	//------------------------------------------------------
	// ボタンを押した(Update後)ときの処理
	//------------------------------------------------------
	void ResetFlg()
	{
		// Clears all five click flags on entering Select or Confirm, so a click made in one state
		// is not acted on in the next.
		m_bOnClickExchange = false;
		m_bOnClickReturn = false;
		m_bOnClickStripElem = false;
		m_bOnClickExchangeYes = false;
		m_bOnClickExchangeNo = false;
	}

	private void OnClickExchange()
	{
		// The exchange flag is raised only after checking that at least one unit is selected, and
		// that flag is the only way State_Select reaches Confirm.
		if (m_UnitHeroSelectCtr._IsSelectedAnything)
		{
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.SALE);
			m_bOnClickExchange = true;
		}
	}

	//STATE:Select
	void State_Select_Init()
	{
		ResetFlg();

		// The list is rebuilt on every return to selection, including after an exchange.
		m_UnitHeroSelectCtr.RefreshScrollView();
		m_UnitHeroSelectCtr.gameObject.SetActive(true);

		// Title index 0 is used for selection and index 1 for confirmation.
		m_UnitHeaderCtr.PlayAndChangeName(SceneDefine.GetSceneTitle("UnitExchange", 0));

	}

	void State_Select()
	{
		// Checks run in priority order (return, then exchange, then list tap), and only the first
		// flag that is set is handled this frame.
		if (m_bOnClickReturn)
		{
			m_bOnClickReturn = false;
			// Skips the request while a scene change is already under way, so repeated back
			// presses don't start a second transition; the flag is cleared either way.
			if (!Singleton<SceneManager>.GetInstance().isChangeScene)
			{
				m_StateFuncs.SetState(ST_End);
				Singleton<SceneManager>.GetInstance().ChangeScene("Return");
			}
		}
		else if (m_bOnClickExchange)
		{
			m_StateFuncs.SetState(ST_Confirm);
		}
		else if (m_bOnClickStripElem)
		{
			m_UnitListMemoryStone.Refresh();
		}
	}

	void State_Select_End()
	{
		m_UnitHeroSelectCtr.gameObject.SetActive(false);
	}

	//STATE:とりあえず
	void State_Confirm_Init()
	{
		ResetFlg();
		// The selected data IDs go to the confirm window in Exchange mode; its yes and no
		// callbacks only set flags that State_Confirm reads on later frames.
		long[] baseID = m_UnitHeroSelectCtr.GetSelectedHeroIDArr();

		HeroConfirm comfirm = HeroConfirm.Create();
		m_ConfirmSellWindow = comfirm.gameObject;
		WidgetUtil.Set.Parent(comfirm.gameObject,
								  m_DetailWindowRoot.gameObject,
								  new Vector3(0, 0, UnitSceneUtil.Z_CONFIRM));
		comfirm._Mode = HeroConfirm.Mode.Exchange;

		comfirm._ItemUnitIDArr = baseID;
		comfirm._yesCallback = () => { m_bOnClickExchangeYes = true; };
		comfirm._noCallback = () => { m_bOnClickExchangeNo = true; };
		comfirm.CreateWindow();

		m_UnitHeaderCtr.PlayAndChangeName(SceneDefine.GetSceneTitle("UnitExchange", 1));
	}

	void State_Confirm()
	{
		// Returning from confirmation goes back to selection, the same as choosing no.
		if (m_bOnClickReturn)
		{
			m_StateFuncs.SetState(ST_Select);
		}
		else if (m_bOnClickExchangeYes)
		{
			m_StateFuncs.SetState(ST_WaitSellHttp);
		}
		else if (m_bOnClickExchangeNo)
		{
			m_StateFuncs.SetState(ST_Select);
		}
	}

	void State_Confirm_End()
	{
		// Runs on every exit from Confirm, so the window is destroyed whether the player
		// confirmed, declined or pressed back.
		if (m_ConfirmSellWindow != null)
		{
			HeroConfirm comfirm = m_ConfirmSellWindow.GetComponent<HeroConfirm>();
			comfirm.DestroyWindow();
			m_ConfirmSellWindow = null;
		}
	}

	///HTTP通信:存在破棄
	void State_WaitSellHttp_Init()
	{
		long[] baseID = m_UnitHeroSelectCtr.GetSelectedHeroIDArr();

		HttpSellReq request = new HttpSellReq();
		ExchangeInfo info = new ExchangeInfo();
		// The request carries only the selected unit data IDs and is posted to the unit/exchange
		// endpoint.
		info.exchange_unit_player_data_ids = baseID;

		request.exchange_info = info;
		// Cleared so State_WaitSellHttp keeps waiting until the callback stores this request's
		// response.
		m_sellResponse = null;

		WebAPIRequest.Request<HttpSellRes>("unit/exchange", request, (response) =>
		{
			m_sellResponse = response as HttpSellRes;

			// エラーチェック：errorがnullなら正常で返る
			if (!m_sellResponse.IsOk())
			{
				WebAPIResultHandle.Handle(m_sellResponse, OnErrorSell);
			}
		});


	}

	void OnErrorSell(bool b)
	{
		// The bool argument is ignored, and leaving this state also runs State_WaitSellHttp_End.
		m_StateFuncs.SetState(ST_Select);

	}

	void State_WaitSellHttp()
	{
		if (m_sellResponse == null)
		{
			return;
		}

		if (m_sellResponse.IsOk())
		{
			// Replaces the user's cached item and unit lists with the server's copies, then clears
			// the selection controller's cache before going back to selection.
			DataManager.user.used_item_info = m_sellResponse.used_item_info;
			DataManager.user.unit_info = m_sellResponse.unit_info;

			m_UnitHeroSelectCtr.ClearCache();
			m_StateFuncs.SetState(ST_Select);
		}
	}
	void State_WaitSellHttp_End()
	{
		//売却したユニットはもういないはずなのでキャッシュを削除して選択状態を更新
		m_UnitHeroSelectCtr.UnSelect();
		//ユニットリスト更新
		m_UnitListMemoryStone.Refresh();

		// With the selection cleared above, this call disables the exchange button.
		onUnitSelect();
	}


	/// <summary>
	/// Called from the list's selection callback, once during Start, and after each exchange
	/// attempt.
	/// </summary>
	void onUnitSelect()
	{
		bool unitSelectAnything = m_UnitHeroSelectCtr._IsSelectedAnything;
		//売却するユニットを選択していたら売却ボタン有効
		m_exchangeBtn.isEnabled = unitSelectAnything;
	}


}
