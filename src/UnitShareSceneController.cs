/*
 * Runs the screen that changes the player's main unit as a StateFuncs machine with select,
 * confirm, wait-for-server and end states. Start builds the hero list in share mode with the hero
 * filter, the title bar and the back button, then enters selection. Picking a hero records the
 * current main unit and the chosen one, the confirm dialog shows both, and a yes sends
 * user/set_main_unit. On success DataManager's main unit ID is updated and the screen returns to
 * selection. On an error passed through WebAPIResultHandle it moves to the end state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ApePlugin;

public class UnitShareSceneController : MonoBehaviour
{
	// 状態
	private const string ST_SelectBase = "baseSel";
	private const string ST_Confirm = "confirm";
	private const string ST_WaitHttp = "waitHttp";
	private const string ST_End = "end";

	// プレハブから
	public GameObject m_NullConfirm;
	public UITexture m_Bg;

	// フローフラグ
	private bool m_bOnClickReturn = false;	// 終了
	private bool m_bOnClickHero = false;	// ヒーロー選択
	private bool m_bOnClickYes = false;	// 確認はい
	private bool m_bOnClickNo = false;	// 確認いいえ
	/// <summary>
	/// Set only by OnCallbackError, which is the handler WebAPIResultHandle gets for a failed
	/// set_main_unit response.
	/// </summary>
	private bool m_bOnError = false;	// 通信エラー

	StateFuncs m_StateFuncs;

	// ヒーロー情報
	private long m_OldHeroID;
	/// <summary>
	/// Both IDs are captured in State_Select when a hero is pressed and stay fixed through the
	/// dialog and the request.
	/// </summary>
	private long m_ChangeHeroID;

	// コントローラー
	private UnitHeroSelectController m_UnitHeroSelectCtr;
	private TitleBarHeroController m_TitleBarCtr;

	// 各種表示物
	private GameObject m_goConfirmDialog = null;


	// ===================================================================
	// public methods
	// ===================================================================

	// 初期化１
	IEnumerator Start()
	{
		CommonUtil.SetCommonBg( m_Bg );

		ButtonInterface.SetBackBtnCallback( () =>
		{
			m_bOnClickReturn = true;
		});

		// GameObject取得
		GameObject MyGameObj = gameObject;

		// ヒーローUI使用に必要なアセットの管理機構、操作機構のロード
		HeroResourceManager heroResMgr = MyGameObj.AddComponent<HeroResourceManager>();

		// ヒーロー一覧
		GameObject goListNull = WidgetUtil.FindChild.GameObject( "null_HeroList", MyGameObj );
		{
			UnitHeroSelectController ctr = UnitHeroSelectController.Create();
			WidgetUtil.Set.Parent( ctr.gameObject, goListNull, Vector3.zero );
			ctr._HeroResMgr = heroResMgr;

			UnitHeroSelectController.InitDesc desc = new UnitHeroSelectController.InitDesc();
			desc._callback = () =>
			{
				m_bOnClickHero = true;
			};
			desc._eMode = UnitHeroSelectController.Mode.Share;
			desc._eViewMode = UnitHeroSelectController.ViewMode.Strip;
			desc._eFilterHero = UnitSortController.FilterHero.Hero;
			desc._EnableSelectTotal = false;
			desc._EnableWaitState = true;
			ctr.Init( desc );

			HeroScrollList stripScrollList = HeroScrollListFactory.Create( HeroScrollListFactory.Type.Share, HeroScrollListFactory.ElemType.Strip );
			ctr.SetStripScrollView( stripScrollList );

			HeroScrollList miniIconScrollList = HeroScrollListFactory.Create( HeroScrollListFactory.Type.Share, HeroScrollListFactory.ElemType.MiniIcon );
			ctr.SetMiniIconScrollView( miniIconScrollList );

			// スクロールリストのビュイポートのサイズを調整
			ctr._HeightBg = UnitSceneUtil.SCROLL_HEIGHT_LONG;

			m_UnitHeroSelectCtr = ctr;

			// Hidden until State_Select_Init refreshes the list and shows it.
			ctr.gameObject.SetActive( false );
		}

		// タイトルバー
		m_TitleBarCtr = TitleBarHeroController.Create( WidgetUtil.FindChild.GameObject( "null_UnitHeader", MyGameObj ) );
		m_TitleBarCtr.Init( string.Empty, ()=>
		{
			m_bOnClickReturn = true;
		});

		// ステート
		m_StateFuncs = new StateFuncs();
		m_StateFuncs.Add( new StateFuncs.Elem( ST_SelectBase, State_Select, State_Select_Init, State_Select_End ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Confirm, State_Confirm, State_Confirm_Init, State_Confirm_End ) );
		// The wait state has no end function, so nothing is torn down when it exits. The dialog
		// has already been destroyed by State_Confirm_End.
		m_StateFuncs.Add( new StateFuncs.Elem( ST_WaitHttp, State_WaitHttp, State_WaitHttp_Init ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_End ) );

		m_StateFuncs.SetState( ST_SelectBase );

		yield break;
	}

	// UPDATE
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
		m_bOnClickReturn = false;
		m_bOnClickHero = false;
		m_bOnClickYes = false;
		m_bOnClickNo = false;
		m_bOnError = false;
	}

	// ===================================================================
	// State
	// ===================================================================

	//--------------------------------------------------------------------
	void State_Select_Init()
	{
		// Clears every flow flag before showing the list, including the back flag that
		// State_WaitHttp also reads as its success signal.
		ResetFlg();

		m_UnitHeroSelectCtr.RefreshScrollView();
		m_UnitHeroSelectCtr.gameObject.SetActive( true );
		m_UnitHeroSelectCtr.SwitchStateToList();

		m_TitleBarCtr.PlayAndChangeName( SceneDefine.GetSceneTitle( "UnitShare", 0 ) );
	}

	//--------------------------------------------------------------------
	void State_Select()
	{
		// 終了ボタン
		if( m_bOnClickReturn == true )
		{
			// Cleared before the scene check so that one press requests at most one scene change.
			// While a change is already in progress, the press is dropped.
			m_bOnClickReturn = false;

			if( !Singleton<SceneManager>.GetInstance().isChangeScene )
			{
				m_StateFuncs.SetState( ST_End );
				Singleton<SceneManager>.GetInstance().ChangeScene( "Return", null );
			}
			return;
		}

		// ヒーローを押した
		if( m_bOnClickHero == true )
		{
			// The current main unit is read at the moment of the press, so the dialog's
			// before/after pair is fixed here.
			m_OldHeroID = DataManager.user.main_unit_player_data_id;
			m_ChangeHeroID = m_UnitHeroSelectCtr._SelectedHeroID;
			m_StateFuncs.SetState( ST_Confirm );
			return;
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
		// Clears flags so that only a dialog answer or a back press given after the dialog opens
		// can move this state.
		ResetFlg();
		
		// 確認ダイアログ
		HeroConfirm ctr = HeroConfirm.Create();
		m_goConfirmDialog = ctr.gameObject;
		WidgetUtil.Set.Parent( ctr.gameObject, m_NullConfirm, new Vector3( 0.0f, 0.0f, UnitSceneUtil.Z_CONFIRM ) );
		{
			ctr._Mode = HeroConfirm.Mode.Share;
			ctr._BeforeUnitID = m_OldHeroID;
			ctr._AfterUnitID = m_ChangeHeroID;

			ctr._yesCallback = () =>
			{
				m_bOnClickYes = true;
			};
			ctr._noCallback = () =>
			{
				m_bOnClickNo = true;
			};

			ctr.CreateWindow();
		}

		m_TitleBarCtr.PlayAndChangeName( SceneDefine.GetSceneTitle( "UnitShare", 1 ) );
	}

	//--------------------------------------------------------------------
	void State_Confirm()
	{
		// 戻る
		if( m_bOnClickReturn == true )
		{
			// A back press cancels the same way no does, and the flag stays set until
			// State_Select_Init clears it.
			m_StateFuncs.SetState( ST_SelectBase );
			return;
		}

		// はいボタン
		if( m_bOnClickYes == true )
		{
			m_StateFuncs.SetState( ST_WaitHttp );
			return;
		}

		// いいえボタン
		if( m_bOnClickNo == true )
		{
			m_StateFuncs.SetState( ST_SelectBase );
			return;
		}
	}

	//--------------------------------------------------------------------
	void State_Confirm_End()
	{
		// Runs on every exit from confirm, so the dialog is destroyed whether the answer was yes,
		// no or back.
		if( m_goConfirmDialog != null )
		{
			HeroConfirm ctr = m_goConfirmDialog.GetComponent<HeroConfirm>();
			ctr.DestroyWindow();
			m_goConfirmDialog = null;
		}
	}


	//--------------------------------------------------------------------
	void State_WaitHttp_Init()
	{
		// No flags are reset on entry, and a back press arriving during the wait also returns to
		// selection.
		m_TitleBarCtr.PlayBack();

		HttpSetMainUnitReq req = new HttpSetMainUnitReq();

		req.unit_player_data_id = m_ChangeHeroID;

		WebAPIRequest.Request<HttpSetMainUnitRes>(
																"user/set_main_unit",
																req,
																( response ) =>
																{
																	HttpSetMainUnitRes res = response as HttpSetMainUnitRes;
																	if( res.IsOk() == true )
																	{
																		// 最新に更新
																		DataManager.user.main_unit_player_data_id = res.main_unit_player_data_id;
																		// Reuses the back flag as the success signal, so
																		// State_WaitHttp sees it on its next update and
																		// returns to selection.
																		m_bOnClickReturn = true;
																	}
																	else
																	{
																		WebAPIResultHandle.Handle( res , OnCallbackError );
																	}
																}
															);

	}

	//--------------------------------------------------------------------
	void State_WaitHttp()
	{
		// 戻る場合
		if( m_bOnClickReturn == true )
		{
			// Back is checked before the error flag, so if both flags are set in the same frame,
			// the screen goes to selection.
			m_StateFuncs.SetState( ST_SelectBase );
			return;
		}

		// 通信エラーに行く場合
		if( m_bOnError == true )
		{
			// ST_End has no functions, so after an error this controller stops reacting to input.
			m_StateFuncs.SetState( ST_End );
			return;
		}
	}

	//--------------------------------------------------------------------
	void OnCallbackError( bool b )
	{
		// The argument from WebAPIResultHandle is ignored, and any error outcome ends the flow.
		m_bOnError = true;
	}

}
