/*
 * Runs the unit list screen: Start builds the background, the hero list controller and the title
 * header, then starts a two-state machine. The hardware back button and the header button only
 * raise a flag. The select state checks that flag each frame and, unless a scene change is already
 * running, moves to the end state and requests the Return scene. Entering the select state
 * refreshes and shows the list, and leaving it hides the list.
 */
using System.Collections.Generic;

using UnityEngine;
using System.Collections;



/// <summary>
/// 英雄リスト
/// </summary>

public class UnitListSceneController : MonoBehaviour
{
    const string ST_Select = "select";
    const string ST_End = "end";

    public UITexture	m_Bg;
    public GameObject m_Root;
    public Transform m_DetailWindowRoot;    // 一番前に表示するやつ

    bool m_bOnClickReturn;
    bool m_bOnClickStripElem;

    UnitHeroSelectController	m_UnitHeroSelectCtr;
    TitleBarHeroController		m_UnitHeaderCtr;

    GameObject m_DetailSellWindow;

    StateFuncs m_StateFuncs;

    // -------------------------------------------------------
    // Use this for initialization

    IEnumerator Start () 
	{
        CommonUtil.SetCommonBg(m_Bg);

        // ハードウェアの戻るボタン登録
        ApePlugin.ButtonInterface.SetBackBtnCallback(delegate() { m_bOnClickReturn = true; }
        );

		GameObject myGameObject = this.gameObject;

		// アイコン一元管理クラス
        HeroResourceManager heroResMgr = myGameObject.AddComponent<HeroResourceManager>();

		GameObject goTmp				= WidgetUtil.FindChild.GameObject( "null_HeroList", myGameObject );

		// 英雄リスト
		{
			UnitHeroSelectController ctr	= UnitHeroSelectController.Create();
			WidgetUtil.Set.Parent( ctr.gameObject, goTmp, Vector3.zero );

			// 英雄アイコン管理
			ctr._HeroResMgr			= heroResMgr;

			// 初期化
			UnitHeroSelectController.InitDesc initdesc	= new UnitHeroSelectController.InitDesc();
			initdesc._callback							= delegate(){ m_bOnClickStripElem = true; };

			// List mode in strip view with all heroes and no selection total; tapping a strip only
			// sets m_bOnClickStripElem.
			initdesc._eMode								= UnitHeroSelectController.Mode.List;
			initdesc._eViewMode							= UnitHeroSelectController.ViewMode.Strip;
			initdesc._eFilterHero						= UnitSortController.FilterHero.All;
			initdesc._EnableSelectTotal					= false;
			ctr.Init( initdesc );

			// 一覧（リスト）
			HeroScrollList	stripScrollList = HeroScrollListFactory.Create( HeroScrollListFactory.Type.Normal, HeroScrollListFactory.ElemType.Strip );
			ctr.SetStripScrollView( stripScrollList );

			// 一覧（ミニアイコン）
			HeroScrollList	miniIconScrollList = HeroScrollListFactory.Create( HeroScrollListFactory.Type.Normal, HeroScrollListFactory.ElemType.MiniIcon );
			ctr.SetMiniIconScrollView( miniIconScrollList );

			ctr._HeightBg = UnitSceneUtil.SCROLL_HEIGHT_LONG;

			m_UnitHeroSelectCtr = ctr;
			// Kept hidden until State_Select_Init refreshes it, so it is first shown after that
			// refresh.
			ctr.gameObject.SetActive( false );
		}
        // 英雄ヘッダー
        GameObject nullUnitHeader = WidgetUtil.FindChild.GameObject( "null_UnitHeader", myGameObject );

		{
			TitleBarHeroController ctr	= TitleBarHeroController.Create( nullUnitHeader );
			ctr.Init( string.Empty, delegate() { m_bOnClickReturn = true; } );

            m_UnitHeaderCtr = ctr;
		}

        // ステート設定
        m_StateFuncs = new StateFuncs();

        m_StateFuncs.Add(new StateFuncs.Elem(ST_Select, State_Select, State_Select_Init, State_Select_End));
        // The end state has no functions, so entering it stops the per-frame handling while the
        // scene changes.
        m_StateFuncs.Add(new StateFuncs.Elem(ST_End, null, null, null));

        m_StateFuncs.SetState(ST_Select);

        yield break;
    }


    // Update is called once per frame
    void Update () 
	{
        // Skips updating until Start has created the states.
        if (m_StateFuncs != null) 
		{
            m_StateFuncs.Update();
        }
    }
    
    void ResetFlg()
    {
        m_bOnClickReturn = false;
        m_bOnClickStripElem = false;
    }

    void State_Select_Init()
    {
        // Clears flags raised before entering, so a back press made earlier does not leave the
        // screen at once.
        ResetFlg();

        m_UnitHeroSelectCtr.RefreshScrollView();
		m_UnitHeroSelectCtr.gameObject.SetActive( true );

        m_UnitHeaderCtr.PlayAndChangeName( SceneDefine.GetSceneTitle( "UnitList", 0 ) );
    }


	void State_Select()
	{
        // ハードウェアボタン、ヘッダーボタン
        if (m_bOnClickReturn)
        {
            m_bOnClickReturn = false;

            // Stops a second scene change request while one is in progress; the flag is already
            // cleared, so that press is dropped.
            if (Singleton<SceneManager>.GetInstance().isChangeScene == false)
            {
                m_StateFuncs.SetState(ST_End);
                Singleton<SceneManager>.GetInstance().ChangeScene("Return", null);
            }
            return;
        }
    }

    void State_Select_End()
    {
		m_UnitHeroSelectCtr.gameObject.SetActive( false );
    }

}
