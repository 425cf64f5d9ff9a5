/*
 * Runs the hero-selling screen as a StateFuncs machine with select, confirm, wait-for-server and
 * end states. Start builds the hero list in sell mode, the money display and the title bar, wires
 * both the back button and the title bar's back action to one flag, then enters the select state.
 * UI callbacks only raise flags, which the current state reads each frame. A confirmed sale posts
 * the selected unit IDs to unit/sell, copies the returned money and unit info into DataManager on
 * success, and returns to selection with the selection cleared and the money and sell button
 * refreshed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ApePlugin;

public class UnitSellSceneController : MonoBehaviour
{
	// フローフラグ
	private bool m_bOnClickReturn = false;  // 戻るが押された

	/// <summary>
	/// Raised by the list's element callback. State_Select refreshes the money display while it
	/// stays set, and only ResetFlg clears it.
	/// </summary>
	private bool m_bOnClickStripElem = false;  // ストリップボタンが押された
	private bool m_bOnClickSell = false;  // 売却ボタンが押された
	private bool m_bOnClickSellYes = false;  // 確認ダイアログのはいボタンが押された
	private bool m_bOnClickSellNo = false;  // 確認ダイアログのいいえボタンが押された

	// 状態
	private const string ST_Select = "select";
	private const string ST_Confirm = "confirm";
	private const string ST_WaitSellHttp = "waitsellhttp";
	private const string ST_End = "end";

	public UITexture m_Bg;

	[SerializeField]
	private UIButton m_sellBtn;

	// ヒーロー選択コントローラー
	private UnitHeroSelectController m_UnitHeroSelectCtr;

	// タイトルバー
	private TitleBarHeroController m_UnitHeaderCtr;

	// 売却レスポンス
	private HttpSellRes m_sellResponse;

	// 詳細Window
	private GameObject m_ConfirmSellWindow = null;
	public Transform m_DetailWindowRoot;

	public UnitMoneyController m_UnitListMoney;

	StateFuncs m_StateFuncs;

	// ===================================================================
	// public methods
	// ===================================================================

	// -------------------------------------------------------------------
	IEnumerator Start()
	{
		CommonUtil.SetCommonBg( m_Bg );

		ButtonInterface.SetBackBtnCallback( () =>
		{
			m_bOnClickReturn = true;
		});

		GameObject MyGameObj = gameObject;

		// ヒーローUI使用に必要なアセットの管理機構、操作機構のロード
		HeroResourceManager heroResMgr = MyGameObj.AddComponent<HeroResourceManager>();

		// ヒーロー一覧
		GameObject goListNull = WidgetUtil.FindChild.GameObject( "null_HeroList", MyGameObj );
		{
			UnitHeroSelectController ctr = UnitHeroSelectController.Create();
			ctr.onUnitSelect = onUnitSelect;
			WidgetUtil.Set.Parent( ctr.gameObject, goListNull, Vector3.zero );
			ctr._HeroResMgr = heroResMgr;

			UnitHeroSelectController.InitDesc desc = new UnitHeroSelectController.InitDesc();
			desc._callback = () =>
			{
				m_bOnClickStripElem = true;
			};
			desc._eMode = UnitHeroSelectController.Mode.Sell;
			desc._eViewMode = UnitHeroSelectController.ViewMode.Strip;
			desc._eFilterHero = UnitSortController.FilterHero.All;
			ctr.Init( desc );

			HeroScrollList stripScrollList = HeroScrollListFactory.Create( HeroScrollListFactory.Type.SellOrMergeBase, HeroScrollListFactory.ElemType.Strip );
			ctr.SetStripScrollView( stripScrollList );

			HeroScrollList miniIconScrollList = HeroScrollListFactory.Create( HeroScrollListFactory.Type.SellOrMergeBase, HeroScrollListFactory.ElemType.MiniIcon );
			ctr.SetMiniIconScrollView( miniIconScrollList );

			// スクロールリストのビュイポートのサイズを調整
			ctr._HeightBg = UnitSceneUtil.SCROLL_HEIGHT_SMALL;  // 810 - 130

			m_UnitHeroSelectCtr = ctr;

			// Called only after m_UnitHeroSelectCtr is assigned, because onUnitSelect reads that
			// field. It sets the sell button's starting enabled state from the current selection.
			onUnitSelect();

			// The list stays hidden until State_Select_Init refreshes and shows it.
			ctr.gameObject.SetActive( false );
		}

		m_UnitListMoney.Init(UnitMoneyController.Mode.Sell, m_UnitHeroSelectCtr);
		m_UnitListMoney.Refresh();

		// タイトルバー
		m_UnitHeaderCtr = TitleBarHeroController.Create( WidgetUtil.FindChild.GameObject( "null_UnitHeader", MyGameObj ) );
		m_UnitHeaderCtr.Init( string.Empty, () =>
		{
			m_bOnClickReturn = true;
		});

		// ステート
		m_StateFuncs = new StateFuncs();
		// Each Elem takes a name, then per-frame, init and end functions. ST_End has none, so the
		// machine does nothing once it is there.
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Select, State_Select, State_Select_Init, State_Select_End ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Confirm, State_Confirm, State_Confirm_Init, State_Confirm_End ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_WaitSellHttp, State_WaitSellHttp, State_WaitSellHttp_Init, State_WaitSellHttp_End ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_End ) );
		m_StateFuncs.SetState( ST_Select );

		yield break;
	}

	// -------------------------------------------------------------------
	void Update()
	{
		if( m_StateFuncs != null )
		{
			m_StateFuncs.Update();
		}
	}

	//--------------------------------------------------------------------
	void ResetFlg()
	{
		m_bOnClickSell = false;
		m_bOnClickReturn = false;
		m_bOnClickStripElem = false;
		m_bOnClickSellYes = false;
		m_bOnClickSellNo = false;
	}

	// 売却ボタン
	void OnClickSell()
	{
		// A sale starts only when at least one hero is selected, which matches how onUnitSelect
		// enables the sell button.
		if(m_UnitHeroSelectCtr._IsSelectedAnything == true)
		{
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.SALE, null);
			m_bOnClickSell = true;
		}
	}

	// ===================================================================
	// State
	// ===================================================================

	//--------------------------------------------------------------------
	void State_Select_Init()
	{
		// Clears flags left over from the dialog or an earlier press so that they do not trigger a
		// transition again on entry.
		ResetFlg();

		m_UnitHeroSelectCtr.RefreshScrollView();
		m_UnitHeroSelectCtr.gameObject.SetActive( true );

		m_UnitHeaderCtr.PlayAndChangeName( SceneDefine.GetSceneTitle( "UnitSell", 0 ) );
	}

	//--------------------------------------------------------------------
	void State_Select()
	{
		// Back is checked before sell, so when both are pressed in the same frame, back wins.
		if( m_bOnClickReturn )
		{
			m_bOnClickReturn = false;

			// Skipped while a scene change is already running. The flag is cleared either way, so
			// each press is used once.
			if (!Singleton<SceneManager>.GetInstance().isChangeScene)
			{
				m_StateFuncs.SetState( ST_End );
				Singleton<SceneManager>.GetInstance().ChangeScene( "Return", null );
			}
			return;
		}

		if( m_bOnClickSell == true )
		{
			m_StateFuncs.SetState( ST_Confirm );
			return;
		}
		
		if (m_bOnClickStripElem)
		{
			m_UnitListMoney.Refresh();
		}
	}

	//--------------------------------------------------------------------
	void State_Select_End()
	{
		m_UnitHeroSelectCtr.gameObject.SetActive( false );
	}

	//--------------------------------------------------------------------
	void State_Confirm_Init()
	{
		// Clears flags again so that a sell press from the select state cannot count as a dialog
		// answer.
		ResetFlg();

		// State_Select_End has hidden the list, so this is the same selection that
		// State_WaitSellHttp_Init reads again for the request.
		long[] selectIDArr = m_UnitHeroSelectCtr.GetSelectedHeroIDArr();

		// 確認ダイアログ
		HeroConfirm ctr = HeroConfirm.Create();
		m_ConfirmSellWindow = ctr.gameObject;
		WidgetUtil.Set.Parent( ctr.gameObject, m_DetailWindowRoot.gameObject, new Vector3( 0.0f, 0.0f, UnitSceneUtil.Z_CONFIRM ) );
		{
			ctr._Mode = HeroConfirm.Mode.Sell;
			ctr._ItemUnitIDArr = selectIDArr;

			ctr._yesCallback = ()=>
			{
				m_bOnClickSellYes = true;
			};
			ctr._noCallback = ()=>
			{
				m_bOnClickSellNo = true;
			};

			ctr.CreateWindow();
		}

		m_UnitHeaderCtr.PlayAndChangeName( SceneDefine.GetSceneTitle( "UnitSell", 1 ) );
	}

	//--------------------------------------------------------------------
	void State_Confirm()
	{
		// 戻る
		if( m_bOnClickReturn )
		{
			// m_bOnClickReturn is left set here, and State_Select_Init clears it on entry.
			m_StateFuncs.SetState( ST_Select );
			return;
		}

		// はいボタン
		if( m_bOnClickSellYes == true )
		{
			m_StateFuncs.SetState( ST_WaitSellHttp );
			return;
		}

		// いいえボタン
		if( m_bOnClickSellNo == true )
		{
			m_StateFuncs.SetState( ST_Select );
			return;
		}
	}

	//--------------------------------------------------------------------
	void State_Confirm_End()
	{
		// Runs on every exit from the confirm state, whether it came from yes, no or back, so the
		// dialog is destroyed once.
		if( m_ConfirmSellWindow != null )
		{
			HeroConfirm ctr = m_ConfirmSellWindow.GetComponent<HeroConfirm>();
			ctr.DestroyWindow();
			m_ConfirmSellWindow = null;
		}
	}


	//--------------------------------------------------------------------
	void State_WaitSellHttp_Init()
	{
		// No flags are reset here. The state ends either through the callback filling
		// m_sellResponse with an OK result or through OnErrorSell.
		long[] selectIDArr = m_UnitHeroSelectCtr.GetSelectedHeroIDArr();

		// ヒーロー売却WebAPIリクエスト情報を作成.
		HttpSellReq request = new HttpSellReq();

		SellInfo sellInfo = new SellInfo();
		sellInfo.sell_unit_player_data_ids = selectIDArr;

		request.sell_info = sellInfo;

		// HTTP待ち初期化
		m_sellResponse = null;

		// SELL
		Debug.Log( "sell unit req:" + request.GetJson() );
		WebAPIRequest.Request<HttpSellRes>( "unit/sell", request, ( response ) =>
		{
			m_sellResponse = response as HttpSellRes;

			// On failure m_sellResponse is still set, but State_WaitSellHttp acts only on an OK
			// response, so leaving the state is left to WebAPIResultHandle calling OnErrorSell.
			if( m_sellResponse.IsOk() == false )
			{
				WebAPIResultHandle.Handle( m_sellResponse, OnErrorSell );
			}
		});
	}

	//--------------------------------------------------------------------
	void OnErrorSell( bool b )
	{
		m_StateFuncs.SetState( ST_Select );
	}

	//--------------------------------------------------------------------
	void State_WaitSellHttp()
	{
		// Stays null until the request callback runs, so this state idles for as many frames as
		// the request takes.
		if( m_sellResponse == null )
		{
			return;
		}

		// 応答を受けたのでデータを更新
		if( m_sellResponse.IsOk() == true )
		{
			DataManager.user.virtual_money = m_sellResponse.virtual_money;
			DataManager.user.unit_info = m_sellResponse.unit_info;

			// Runs after DataManager holds the post-sale unit_info and before State_Select_Init
			// refreshes the scroll view.
			m_UnitHeroSelectCtr.ClearCache();

			m_StateFuncs.SetState( ST_Select );
		}
	}

	//--------------------------------------------------------------------
	void State_WaitSellHttp_End()
	{
		// 選択を解除
		m_UnitHeroSelectCtr.UnSelect();

		// Runs on both the success path and the error path: the selection is cleared, the money
		// display is refreshed and the sell button's enabled state is recomputed.
		m_UnitListMoney.Refresh();
		onUnitSelect();
	}

	//-------------------------------------------------------------------
	void onUnitSelect()
	{
		bool isEnable = m_UnitHeroSelectCtr._IsSelectedAnything;

		m_sellBtn.isEnabled = isEnable;
	}
}
