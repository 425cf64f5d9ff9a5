/*
 * Drives a unit-merge screen through a string-keyed state machine, which Update ticks every frame
 * once Start has built it. Start creates two hero lists (one for the base unit, one for materials)
 * that share a single HeroResourceManager, plus the money panels, the header and the panel-moving
 * animations, then enters either the tutorial path or base selection. UI callbacks only raise
 * boolean flags, and each state's update handler polls those flags and calls SetState. In the
 * normal flow the user picks a base, picks materials, sees a server cost preview, confirms, sends
 * the merge request, waits for assets, and plays a result scene loaded additively. The tutorial
 * path uses fixed deck and unit indices, skips the confirm dialog, and ends by changing to the
 * Battle scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using ApePlugin;

public class UnitMergeSceneController : MonoBehaviour
{
    /// <summary>
    /// State names used as StateFuncs keys; GetOldStateName returns one of them, and the Init
    /// handlers compare it to choose which panel animation to play.
    /// </summary>
    private const string ST_Tut10 = "tut10";
    private const string ST_TutWaitLoadAB = "tutWaitLoadAB";
    private const string ST_TutBtnBattle = "tutBtnBattle";
    private const string ST_Idle = "idle";
    private const string ST_SelectBase = "baseSel";
    private const string ST_Merge = "merge";
    private const string ST_SelectItem = "itemSel";
    private const string ST_WaitPreMergeHttp = "waitPreMHttp";
    private const string ST_Confirm = "confirm";
    private const string ST_WaitMergeHttp = "waitMergeHttp";
    private const string ST_WaitResLoad = "waitResLoad";
    private const string ST_Result = "result";
    private const string ST_End = "end";
    private const string ST_Error = "error";

    /// <summary>
    /// Tutorial progress within this screen. The field starts at PreHttp (0), WaitPreMergeHttp_Init
    /// sets Merge2, and State_Merge only sends the tutorial merge while the step is Merge2,
    /// switching it to Http as it does.
    /// </summary>
    private enum TutorialStep : int
    {
        PreHttp = 0,
        Merge2 = 1,
        Http = 2,
    }

    public UITexture m_Bg;
    public GameObject m_Root;
    public Transform m_DetailWindowRoot;
    public GameObject m_nullTutorial;

    public UnitMergeBaseHeroController m_UnitMergeBaseHeroCtr;
    public GameObject m_btnItemSelectOK;
    public UnitMoneyController m_UnitMoneyCtr;
    public UnitMoneyController m_UnitMoneyCtr4Item;
    /// <summary>
    /// Master unit IDs whose image asset bundles are requested in State_TutWaitLoadAB_Init before
    /// the tutorial moves on to battle.
    /// </summary>
    public static readonly int[] s_EvoEventMstHeroIDArr = new int[]
    {
        131,
        62,
    };

    /// <summary>
    /// Static, so its value outlives this instance. State_Result waits for it to become true, and
    /// ResetFlg clears it; the last clear before Result happens in WaitMergeHttp_Init, because
    /// Result_Init does not call ResetFlg.
    /// </summary>
    public static bool m_bOnEndEvent = false;
    /// <summary>
    /// Set from the merge response callback in WaitMergeHttp_Init and polled by
    /// State_WaitMergeHttp; exactly one of the pair is raised per request.
    /// </summary>
    private bool m_bHttpOK;
    private bool m_bHttpFail;
    /// <summary>
    /// Click flags raised by UI callbacks. They stay set until ResetFlg runs, so a state checks
    /// them in priority order, for example return before merge before hero in State_Merge.
    /// </summary>
    private bool m_bOnClickReturn;
    private bool m_bOnClickHero;
    private bool m_bOnClickMerge;
    private bool m_bOnClickItemSelectOK;
    private bool m_bOnClickYes;
    private bool m_bOnClickNo;

    private UnitHeroSelectController m_UnitHeroSelectCtrBase;
    private UnitHeroSelectController m_UnitHeroSelectCtrItem;
    private TitleBarHeroController m_UnitHeaderCtr;
    private UnitMergeMover m_UnitMergeMover;
    private GameObject m_MergeConfirmWindow;
    private GameObject m_goTutorialObj;
    /// <summary>
    /// Filled in State_Result_Init from the merge response, so it can be read statically alongside
    /// the MergeEvent scene.
    /// </summary>
    public static MergeResultInfo s_MergeResultInfo = null;

    /// <summary>
    /// Null until Start registers the states, which is why Update checks it.
    /// </summary>
    private StateFuncs m_StateFuncs;
    /// <summary>
    /// Created only in State_Tut10_Init. The tutorial branches of WaitMergeHttp_Init and
    /// TutBtnBattle_Init use it, so they rely on the tutorial path having started in ST_Tut10.
    /// </summary>
    private HeroTutorialSubState m_TutorialSubState;

    /// <summary>
    /// The tutorial always merges slot 0 of deck 0 as the base, with the fifth entry (index 4) of
    /// user.unit_info as the single material.
    /// </summary>
    private const int TUTORIAL_DECK_IDX = 0;
    private const int TUTORIAL_BASE_IDX = 0;
    private const int TUTORIAL_ITEM_IDX = 4;
    /// <summary>
    /// Player data ID of the chosen base; it stays -1 until a base is picked or set by the
    /// tutorial.
    /// </summary>
    private long m_BaseHeroID = -1;
    private TutorialStep m_iTutorialStep;
    /// <summary>
    /// Step inside the current state. In the select and merge states, 0 waits for the mover
    /// animation to end and 1 accepts input; ResetFlg sets it back to 0.
    /// </summary>
    private int m_iSubState;

    /// <summary>
    /// Indices passed to GetSceneTitle and RefreshFooterMaquee for the base, merge and material
    /// screens; the confirm screen passes 3 directly.
    /// </summary>
    private const int MAQUEE_BASE = 0;
    private const int MAQUEE_MERGE = 1;
    private const int MAQUEE_ITEM = 2;

    /// <summary>
    /// Material unit IDs for the next merge. Null means no materials; it is cleared when the base
    /// changes, when the material selection is emptied, and after a merge result.
    /// </summary>
    private long[] m_ItemIDArr;

    private HttpUnitMergeResultRes m_unitMergeResultResponse = null;
    private HttpTutorialUnitMergeResultRes m_tutorialMergeResultResponse = null;
    /// <summary>
    /// Server preview for the current base and material set. ConfirmMergeUnit sets it to null
    /// before each request, so a null value means "no preview yet".
    /// </summary>
    private HttpUnitMergeConfirmRes m_unitMergeConfirmResponse = null;

    private MissionDataManager m_MissionDataManager;

    /// <summary>
    /// The only yield is the final yield break, so all setup runs to completion inside the single
    /// Start call.
    /// </summary>
    private IEnumerator Start()
    {
        CommonUtil.SetCommonBg( m_Bg );

        // The back-button callback is registered only outside the tutorial, so during the tutorial
        // the back button does not raise the return flag.
        if ( !TutorialManager.GetInstance().IsTutorial() )
        {
            ButtonInterface.SetBackBtnCallback(()=>
                {
                    m_bOnClickReturn = true;
                }
            );
        }

        // 最終チーム情報がなかったら、1ページ目のリーダーをデフォで。
        if ( DataManager.mergeBaseUnitID == 0 )
        {
            // When no base has been remembered, the default is the first unit of the first deck;
            // this requires that deck and its unit list to be non-empty.
            DataManager.mergeBaseUnitID = DataManager.user.deck_info[0].deck_unit_list[0].unit_player_data_id;
        }

        // Hidden until State_SelectItem_Init shows it.
        m_btnItemSelectOK.gameObject.SetActive( false );
        // The first callback raises m_bOnClickMerge and the second raises m_bOnClickHero;
        // State_Merge treats these as "go to confirm" and "open material selection".
        m_UnitMergeBaseHeroCtr.Init(() =>
        {
            m_bOnClickMerge = true;
        },
        () =>
        {
            m_bOnClickHero = true;
        });

        // One resource manager is added to this object and shared by both hero lists below.
        HeroResourceManager heroResMgr = gameObject.AddComponent<HeroResourceManager>();

        // 左側に2つ配置される選手リスト
        {
            // Base list: MergeBase mode, heroes only, selection totals off and a wait state
            // enabled, so it can be frozen with SwitchStateToWait while animations play.
            GameObject goTmp = WidgetUtil.FindChild.GameObject( "null_HeroListBase", gameObject );
            {
                UnitHeroSelectController ctr = UnitHeroSelectController.Create();
                WidgetUtil.Set.Parent( ctr.gameObject, goTmp, Vector3.zero );

                //
                // ヒーローリソースマネージャー
                //
                ctr._HeroResMgr = heroResMgr;

                //
                // 初期化
                //
                UnitHeroSelectController.InitDesc initdesc = new UnitHeroSelectController.InitDesc();
                initdesc._callback = () =>
                {
                    m_bOnClickHero = true;
                };
                initdesc._eMode = UnitHeroSelectController.Mode.MergeBase;
                initdesc._eViewMode = UnitHeroSelectController.ViewMode.MiniIcon;
                initdesc._eFilterHero = UnitSortController.FilterHero.Hero;
                initdesc._EnableSelectTotal = false;
                initdesc._EnableWaitState = true;
                ctr.Init( initdesc );

                //
                // スクロールビュー
                //
                {
                    HeroScrollList stripScrollList = HeroScrollListFactory.Create( HeroScrollListFactory.Type.Normal, HeroScrollListFactory.ElemType.Strip );
                    ctr.SetStripScrollView( stripScrollList );
                }
                {
                    HeroScrollList miniIconScrollList = HeroScrollListFactory.Create( HeroScrollListFactory.Type.Normal, HeroScrollListFactory.ElemType.MiniIcon );
                    ctr.SetMiniIconScrollView( miniIconScrollList );
                }

                ctr._HeightBg = UnitSceneUtil.SCROLL_HEIGHT_LONG;
                m_UnitHeroSelectCtrBase = ctr;
            }
        }

        // 右側に1つ配置される選手リスト
        {
            // Material list: MergeItem mode, no hero filter, SellOrMergeBase scroll-list types,
            // and a shorter background than the base list.
            GameObject goTmp = WidgetUtil.FindChild.GameObject( "null_HeroListItem", gameObject );
            {
                UnitHeroSelectController ctr = UnitHeroSelectController.Create();
                WidgetUtil.Set.Parent( ctr.gameObject, goTmp, Vector3.zero );

                //
                // ヒーローリソースマネージャー
                //
                ctr._HeroResMgr = heroResMgr;

                //
                // 初期化
                //
                UnitHeroSelectController.InitDesc initdesc = new UnitHeroSelectController.InitDesc();
                initdesc._callback = () =>
                {
                    m_bOnClickHero = true;
                };
                initdesc._eMode = UnitHeroSelectController.Mode.MergeItem;
                initdesc._eViewMode = UnitHeroSelectController.ViewMode.MiniIcon;
                initdesc._eFilterHero = UnitSortController.FilterHero.All;
                ctr.Init( initdesc );

                //
                // スクロールビュー
                //
                {
                    HeroScrollList stripScrollList = HeroScrollListFactory.Create( HeroScrollListFactory.Type.SellOrMergeBase, HeroScrollListFactory.ElemType.Strip );
                    ctr.SetStripScrollView( stripScrollList );
                }
                {
                    HeroScrollList miniIconScrollList = HeroScrollListFactory.Create( HeroScrollListFactory.Type.SellOrMergeBase, HeroScrollListFactory.ElemType.MiniIcon );
                    ctr.SetMiniIconScrollView( miniIconScrollList );
                }

                ctr._HeightBg = UnitSceneUtil.SCROLL_HEIGHT_SMALL;
                m_UnitHeroSelectCtrItem = ctr;
            }
        }

        m_MissionDataManager = Singleton<MissionDataManager>.GetInstance();
        // 所持金
        m_UnitMoneyCtr.Init( UnitMoneyController.Mode.Merge, m_UnitHeroSelectCtrItem );
        m_UnitMoneyCtr.gameObject.SetActive( true );
        m_UnitMoneyCtr4Item.Init( UnitMoneyController.Mode.Merge, m_UnitHeroSelectCtrItem );
        m_UnitMoneyCtr4Item.gameObject.SetActive( true );
        m_UnitMoneyCtr4Item.EnableAddMoney( false );
        WidgetUtil.Set.PosY( m_UnitMoneyCtr4Item.m_nullOwn, 20 );

        // ヘッダー
        {
            // The header's return callback raises the same flag as the back button, so each state
            // handles both in one place.
            GameObject goTmp = WidgetUtil.FindChild.GameObject( "null_UnitHeader", gameObject );
            {
                TitleBarHeroController ctr = TitleBarHeroController.Create( goTmp );
                ctr.Init( string.Empty, () =>
                {
                    m_bOnClickReturn = true;
                });

                m_UnitHeaderCtr = ctr;
            }
        }

        // The mover receives the scroll and sort tweens of both lists. States play an AnimKind on
        // it and wait for IsEnd before accepting input.
        m_UnitMergeMover = GetComponent<UnitMergeMover>();
        UnitMergeMover.InitDesc initDesc = new UnitMergeMover.InitDesc();
        initDesc.tweenBaseScrollList = m_UnitHeroSelectCtrBase._tweenTabScroll;
        initDesc.tweenBaseSortPanel = m_UnitHeroSelectCtrBase._tweenSort;
        initDesc.tweenItemScrollList = m_UnitHeroSelectCtrItem._tweenTabScroll;
        initDesc.tweenItemSortPanel = m_UnitHeroSelectCtrItem._tweenSort;
        m_UnitMergeMover.Init(initDesc);

        // Each entry pairs a state name with update, init and optional end handlers. Idle, End and
        // Error are registered without handlers; End is set just before a scene change.
        m_StateFuncs = new StateFuncs();
        m_StateFuncs.Add( new StateFuncs.Elem( ST_Tut10, State_Tut10, State_Tut10_Init ) );
        m_StateFuncs.Add( new StateFuncs.Elem( ST_TutWaitLoadAB, State_TutWaitLoadAB, State_TutWaitLoadAB_Init ) );
        m_StateFuncs.Add( new StateFuncs.Elem( ST_TutBtnBattle, State_TutBtnBattle, State_TutBtnBattle_Init,State_TutBtnBattle_End ) );
        m_StateFuncs.Add( new StateFuncs.Elem( ST_Idle ) );
        m_StateFuncs.Add( new StateFuncs.Elem( ST_SelectBase, State_SelectBase, State_SelectBase_Init, State_SelectBase_End ) );
        m_StateFuncs.Add( new StateFuncs.Elem( ST_Merge, State_Merge, State_Merge_Init, State_Merge_End ) );
        m_StateFuncs.Add( new StateFuncs.Elem( ST_SelectItem, State_SelectItem, State_SelectItem_Init, State_SelectItem_End ) );
        m_StateFuncs.Add( new StateFuncs.Elem( ST_WaitPreMergeHttp, State_WaitPreMergeHttp, State_WaitPreMergeHttp_Init ) );
        m_StateFuncs.Add( new StateFuncs.Elem( ST_Confirm, State_Confirm, State_Confirm_Init, State_Confirm_End ) );
        m_StateFuncs.Add( new StateFuncs.Elem( ST_WaitMergeHttp, State_WaitMergeHttp, State_WaitMergeHttp_Init ) );
        m_StateFuncs.Add( new StateFuncs.Elem( ST_WaitResLoad, State_WaitResLoad, State_WaitResLoad_Init ) );
        m_StateFuncs.Add( new StateFuncs.Elem( ST_Result, State_Result, State_Result_Init ) );
        m_StateFuncs.Add( new StateFuncs.Elem( ST_End ) );
        m_StateFuncs.Add( new StateFuncs.Elem( ST_Error ) );
        // The tutorial starts at ST_Tut10; every other visit starts at base selection.
        if ( TutorialManager.GetInstance().IsTutorial() )
        {
            m_StateFuncs.SetState( ST_Tut10 );
        }
        else
        {
            m_StateFuncs.SetState( ST_SelectBase );
        }
        yield break;
    }

    private void Update()
    {
        if ( m_StateFuncs != null ) m_StateFuncs.Update();
    }

    /// <summary>
    /// Called at the top of most Init handlers so that clicks or HTTP results from a previous state
    /// do not trigger the new one. WaitPreMergeHttp, WaitResLoad and Result do not call it, so
    /// flags and the substate carry over into those states.
    /// </summary>
    private void ResetFlg()
    {
        m_bHttpFail = false;
        m_bHttpOK = false;
        m_bOnClickReturn = false;
        m_bOnClickHero = false;
        m_bOnClickMerge = false;
        m_bOnClickItemSelectOK = false;
        m_bOnClickYes = false;
        m_bOnClickNo = false;
        m_bOnEndEvent = false;
        m_iSubState = 0;
    }

    //================================================================================
    // State:Tut
    //================================================================================
    private void State_Tut10_Init()
    {
        ResetFlg();

        // Starts the tutorial drama with debug commands disabled.
        DramaManager drama = DramaManager.Create();
        drama._EnableDebugCmdArr = false;
        drama.Play( 410 );

        m_TutorialSubState = HeroTutorialSubState.Create();
        WidgetUtil.Set.Parent( m_TutorialSubState.gameObject, m_nullTutorial, Vector3.zero );

        // The tutorial merge button is placed at (183, -358) under m_nullTutorial; its click
        // raises m_bOnClickMerge through the tutorial sub-state.
        var obj= WidgetUtil.Res.Instantiate("2D/Prefab/Tutorial/BtnHeroMerge");
        var tutorialFooterBtnCtr = obj.GetComponent<TutorialFooterBtnController>();
        WidgetUtil.Set.Parent( obj, m_nullTutorial, new Vector3( 183, -358, 0));
        tutorialFooterBtnCtr._ButtonSE = eSound.BUTTON_1;

        m_TutorialSubState.SetButton( tutorialFooterBtnCtr, () =>
        {
            m_bOnClickMerge = true;
        });

        // Puts the button on the drama's layer and depth so it is drawn above the drama.
        DramaManager.instance.SetLayerAndZ( obj );

        // Kept so that the End handlers of the select, merge and confirm states destroy it when
        // the tutorial leaves them.
        m_goTutorialObj = obj;

        m_TutorialSubState.StartDrama();

        // Base and material come from the fixed tutorial indices instead of user selection.
        var deck = DataManager.user.GetDeckDataByDeckNo( TUTORIAL_DECK_IDX );
        var deckUnit = deck.deck_unit_list[ TUTORIAL_BASE_IDX ];
        m_BaseHeroID = deckUnit.unit_player_data_id;

        var item = DataManager.user.unit_info[ TUTORIAL_ITEM_IDX ];
        m_ItemIDArr = new long[] { item.unit_player_data_id };
    }

    /// <summary>
    /// Moves on at the first update, so the tutorial requests the merge preview straight away.
    /// </summary>
    private void State_Tut10()
    {
        m_StateFuncs.SetState( ST_WaitPreMergeHttp );
    }

    //================================================================================
    // State:SelectBase
    //================================================================================
    private void State_SelectBase_Init()
    {
        ResetFlg();

        // Refresh before showing, so the list reflects unit data that may have changed after a
        // merge.
        m_UnitHeroSelectCtrBase.RefreshScrollView();
        m_UnitHeroSelectCtrBase.gameObject.SetActive( true );

        m_UnitHeroSelectCtrBase.SwitchStateToWait();

        // Changes the header title to the base-selection entry and updates the footer marquee to
        // match.
        m_UnitHeaderCtr.PlayAndChangeName( SceneDefine.GetSceneTitle( "UnitMerge", MAQUEE_BASE ) );
        UnitSceneUtil.RefreshFooterMaquee( MAQUEE_BASE );

        if ( m_StateFuncs.GetOldStateName() == ST_Merge )
        {
            // Both branches play MainToBase; State_SelectBase waits for it to finish in substate
            // 0.
            m_UnitMergeMover.Play( UnitMergeMover.AnimKind.MainToBase );
        }
        else
        {
            m_UnitMergeMover.Play( UnitMergeMover.AnimKind.MainToBase );
        }
    }

    private void State_SelectBase()
    {
        if ( m_iSubState == 0 )
        {
            // After the animation the base-hero panel is hidden and the list becomes interactive.
            if ( m_UnitMergeMover.IsEnd() )
            {
                m_UnitMergeBaseHeroCtr.gameObject.SetActive( false );
                m_UnitHeroSelectCtrBase.SwitchStateToList();
                ++m_iSubState;
            }
        }
        else if ( m_iSubState == 1 )
        {
            if ( m_bOnClickReturn )
            {
                // The flag is cleared even when a scene change is already in progress, so a press
                // during a change is dropped rather than retried every frame.
                m_bOnClickReturn = false;
                if ( !SceneManager.GetInstance().isChangeScene )
                {
                    m_StateFuncs.SetState( ST_End );
                    SceneManager.GetInstance().ChangeScene( "Return" ,null);
                }
            }
            else if ( m_bOnClickHero )
            {
                // Choosing a different base drops the materials and the preview because they were
                // built for the old base. For example, going from base 10 to base 11 sets
                // m_ItemIDArr to null, while picking 10 again keeps both.
                var oldBaseHeroID = m_BaseHeroID;
                m_BaseHeroID = m_UnitHeroSelectCtrBase._SelectedHeroID;
                if (oldBaseHeroID != m_BaseHeroID) {
                    m_ItemIDArr = null;
                    m_unitMergeConfirmResponse = null;
                }
                // Stored in DataManager; Start only fills this value in when it is 0.
                DataManager.mergeBaseUnitID = m_BaseHeroID;

                m_StateFuncs.SetState( ST_Merge );
            }
        }
    }

    private void State_SelectBase_End()
    {
        // Destroys the tutorial button if it is still alive when leaving this state.
        if ( m_goTutorialObj != null )
        {
            Destroy( m_goTutorialObj );
            m_goTutorialObj = null;
        }

        // Clears the selection and freezes the list so it ignores input while hidden.
        m_UnitHeroSelectCtrBase.UnSelect();
        m_UnitHeroSelectCtrBase.SwitchStateToWait();
    }

    //================================================================================
    // State:Merge
    //================================================================================
    private void State_Merge_Init()
    {
        ResetFlg();

        // Both lists stay active during the transition animation and are hidden in substate 0 once
        // it ends.
        m_UnitHeroSelectCtrBase.gameObject.SetActive( true );
        m_UnitHeroSelectCtrItem.gameObject.SetActive( true );
        m_UnitMergeBaseHeroCtr.gameObject.SetActive( true );
        // Draws the base and materials along with the preview, which may be null when there are no
        // materials or no preview yet.
        m_UnitMergeBaseHeroCtr.Refresh( m_BaseHeroID, m_ItemIDArr, m_unitMergeConfirmResponse );

        m_UnitMoneyCtr.gameObject.SetActive( true );
        m_UnitMoneyCtr.RefreshForMerge( m_unitMergeConfirmResponse );
        m_UnitMoneyCtr4Item.RefreshForMerge( m_unitMergeConfirmResponse );

        m_UnitHeaderCtr.PlayAndChangeName( SceneDefine.GetSceneTitle( "UnitMerge", MAQUEE_MERGE ) );
        UnitSceneUtil.RefreshFooterMaquee( MAQUEE_MERGE );

        // Only a transition from SelectBase plays BaseToMain. Every other way in, such as from
        // SelectItem, Confirm, a failed merge or Result, plays ItemTOMain.
        if ( m_StateFuncs.GetOldStateName() == ST_SelectBase )
        {
            m_UnitMergeMover.Play( UnitMergeMover.AnimKind.BaseToMain );
        }
        else
        {
            m_UnitMergeMover.Play( UnitMergeMover.AnimKind.ItemTOMain );
        }
    }

    private void State_Merge()
    {
        if ( m_iSubState == 0 )
        {
            if ( m_UnitMergeMover.IsEnd() )
            {
                m_UnitHeroSelectCtrBase.gameObject.SetActive( false );
                m_UnitHeroSelectCtrItem.gameObject.SetActive( false );
                ++m_iSubState;
            }
        }
        else if ( m_iSubState == 1 )
        {
            // In the tutorial only the merge click is handled, and it goes straight to
            // WaitMergeHttp, skipping the confirm dialog; setting the step to Http means this
            // branch fires once.
            if ( TutorialManager.GetInstance().IsTutorial() )
            {
                if ( m_bOnClickMerge && m_iTutorialStep == TutorialStep.Merge2 )
                {
                    m_iTutorialStep = TutorialStep.Http;

                    m_StateFuncs.SetState( ST_WaitMergeHttp );
                }
            }
            else
            {
                if ( m_bOnClickReturn )
                {
                    m_StateFuncs.SetState( ST_SelectBase );
                }
                else if ( m_bOnClickMerge )
                {
                    // State_Confirm_Init reads the merge cost from m_unitMergeConfirmResponse.
                    m_StateFuncs.SetState( ST_Confirm );
                }
                else if ( m_bOnClickHero )
                {
                    m_StateFuncs.SetState( ST_SelectItem );
                }
            }
        }
    }

    private void State_Merge_End()
    {
        // Destroys the tutorial merge button when the tutorial leaves the merge screen for the
        // request.
        if ( m_goTutorialObj != null )
        {
            Destroy( m_goTutorialObj );
            m_goTutorialObj = null;
        }
    }
    






    
    //================================================================================
    // State:SelectItem
    //================================================================================
    private void OnClickItemSelectOK()
    {
        // Handler for the material OK button. It plays the button sound and only raises the flag,
        // which State_SelectItem reads on its next update.
        Singleton<SoundManager>.GetInstance ().PlaySE (eSound.BUTTON_1);

        m_bOnClickItemSelectOK = true;
    }

    private void State_SelectItem_Init()
    {
        ResetFlg();

        m_UnitHeroSelectCtrItem.gameObject.SetActive( true );
        m_UnitHeroSelectCtrItem.SwitchStateToWait();

        m_UnitMergeBaseHeroCtr.gameObject.SetActive( true );

        // The OK button is shown only from this state onward.
        m_btnItemSelectOK.gameObject.SetActive( true );

        // Removes the base unit from the material list so it cannot be picked as its own material.
        m_UnitHeroSelectCtrItem.SetIgnoreHeroID( m_BaseHeroID );
        m_UnitHeroSelectCtrItem.RefreshScrollView();
        // Preselects the current materials so the user edits the previous choice instead of
        // starting over.
        m_UnitHeroSelectCtrItem.Select( m_ItemIDArr );

        m_UnitHeaderCtr.PlayAndChangeName( SceneDefine.GetSceneTitle( "UnitMerge", MAQUEE_ITEM ) );
        UnitSceneUtil.RefreshFooterMaquee( MAQUEE_ITEM );

        // Plays MainToItem only when entering from the merge screen.
        if ( m_StateFuncs.GetOldStateName() == ST_Merge )
        {
            m_UnitMergeMover.Play( UnitMergeMover.AnimKind.MainToItem );
        }
    }

    private void State_SelectItem()
    {
        if ( m_iSubState == 0 )
        {
            if ( m_UnitMergeMover.IsEnd() )
            {
                m_UnitMergeBaseHeroCtr.gameObject.SetActive( false );
                m_UnitHeroSelectCtrItem.SwitchStateToList();
                ++m_iSubState;
            }
        }
        else if ( m_iSubState == 1 )
        {
            // Cancel leaves m_ItemIDArr and the preview unchanged and returns to the merge screen.
            if ( m_bOnClickReturn )
            {
                // 素材の編成はキャンセル
                m_StateFuncs.SetState( ST_Merge );
            }
            else if ( m_bOnClickItemSelectOK )
            {
                // ここだけちょっと違う。今回の編成設定が確定したら、編成予定リストを確定する
                if ( m_UnitHeroSelectCtrItem._IsSelectedAnything )
                {
                    // The materials are committed only when OK is pressed with something selected.
                    m_ItemIDArr = m_UnitHeroSelectCtrItem.GetSelectedHeroIDArr();

                    // The base-hero controller decides whether the new material set needs a fresh
                    // server preview; if it does, WaitPreMergeHttp requests one before returning
                    // to Merge.
                    bool isNeedRefresh = m_UnitMergeBaseHeroCtr.IsNeedRefresh( m_ItemIDArr );
                    if ( isNeedRefresh )
                    {
                        m_StateFuncs.SetState( ST_WaitPreMergeHttp );
                    }
                    else
                    {
                        m_StateFuncs.SetState( ST_Merge );
                    }
                }
                else
                {
                    // OK with nothing selected clears the materials and the preview.
                    m_ItemIDArr = null;
                    m_unitMergeConfirmResponse = null;

                    m_StateFuncs.SetState( ST_Merge );
                }
            }
        }
    }

    private void State_SelectItem_End()
    {
        if ( m_goTutorialObj != null )
        {
            Destroy( m_goTutorialObj );
            m_goTutorialObj = null;
        }

        // Removes the base-unit exclusion and freezes the material list while it is hidden.
        m_UnitHeroSelectCtrItem.ClearIgnoreHeroID();
        m_UnitHeroSelectCtrItem.SwitchStateToWait();
    }

    //================================================================================
    // State:WaitPreMergeHttp
    //================================================================================
    
    //
    // この素材でマージしていいかどうか確認する
    //
    private void ConfirmMergeUnit( long baseUnitID, long[] materialUnitIDs,
                                   System.Action<bool> errorCallback )
    {
        // Request body holding the base unit and the material IDs.
        var param = new HttpUnitMergeReq();
        {
            var mergeInfo = new MergeInfo();

            mergeInfo.base_unit_player_data_id = baseUnitID;
            mergeInfo.material_unit_player_data_ids = materialUnitIDs;

            param.merg_info = mergeInfo;
        }

        // Cleared first so that IsConfirmMergeUnit returns false until the response arrives.
        m_unitMergeConfirmResponse = null;
        WebAPIRequest.Request<HttpUnitMergeConfirmRes>("unit_merg/confirm",
                                                       param,
            (response) =>
        {
            // The response is stored even when it is not OK. IsConfirmMergeUnit then keeps
            // returning false, so State_WaitPreMergeHttp waits until the error handler's callback
            // moves the state on.
            m_unitMergeConfirmResponse = response as HttpUnitMergeConfirmRes;

            if ( !m_unitMergeConfirmResponse.IsOk() )
            {
                WebAPIResultHandle.Handle( m_unitMergeConfirmResponse, errorCallback );
            }
        }
        );
    }

    /// <summary>
    /// True only when a preview response exists and reports success.
    /// </summary>
    private bool IsConfirmMergeUnit()
    {
        if ( m_unitMergeConfirmResponse == null )
        {
            return false;
        }
        bool ret = m_unitMergeConfirmResponse.IsOk();
        return ret;
    }



    private void State_WaitPreMergeHttp_Init()
    {
        // Sets the tutorial step that State_Merge requires before it will send the tutorial merge;
        // this also runs outside the tutorial, where the step is not read.
        m_iTutorialStep = TutorialStep.Merge2;

        // This state does not call ResetFlg, so click flags from the previous state stay set until
        // Merge_Init clears them.
        ConfirmMergeUnit( m_BaseHeroID, m_ItemIDArr,
                          (errorCallback) =>
            {
                // エラー発生時はマージモードに戻る
                m_StateFuncs.SetState( ST_Merge );
            }
        );
    }

    /// <summary>
    /// Polls each frame until a successful preview arrives, then returns to the merge screen.
    /// </summary>
    private void State_WaitPreMergeHttp()
    {
        if ( IsConfirmMergeUnit() )
        {
            m_StateFuncs.SetState( ST_Merge );
        }
    }






    //================================================================================
    // State:Confirm
    //================================================================================

    private void State_Confirm_Init()
    {
        ResetFlg();

        var confirm = HeroConfirm.Create();
        // Opens the dialog under the detail window root at the confirm depth.
        WidgetUtil.Set.Parent( confirm.gameObject, m_DetailWindowRoot.gameObject, new Vector3( 0, 0, UnitSceneUtil.Z_CONFIRM ) );
        m_MergeConfirmWindow = confirm.gameObject;

        confirm._Mode = HeroConfirm.Mode.Merge;
        confirm._BeforeUnitID = m_BaseHeroID;
        confirm._ItemUnitIDArr = m_ItemIDArr;
        confirm._yesCallback = () =>
        {
            m_bOnClickYes = true;
        };
        confirm._noCallback = () =>
        {
            m_bOnClickNo = true;
        };
        // The cost shown in the dialog comes from the server preview.
        confirm._MergeMoney = m_unitMergeConfirmResponse.merg_money;
        confirm.CreateWindow();

        // Title index 3 is the confirm title.
        m_UnitHeaderCtr.PlayAndChangeName( SceneDefine.GetSceneTitle( "UnitMerge", 3 ) );

        // Hides the base-hero and money panels while the dialog is open; Merge_Init shows them
        // again.
        m_UnitMergeBaseHeroCtr.gameObject.SetActive( false );
        m_UnitMoneyCtr.gameObject.SetActive( false );
    }

    private void State_Confirm()
    {
        // Return and No both go back to the merge screen; only Yes sends the merge.
        if ( m_bOnClickReturn )
        {
            m_StateFuncs.SetState( ST_Merge );
        }
        else if ( m_bOnClickYes )
        {
            m_StateFuncs.SetState( ST_WaitMergeHttp );
        }
        else if ( m_bOnClickNo )
        {
            m_StateFuncs.SetState( ST_Merge );
        }
    }

    private void State_Confirm_End()
    {
        if ( m_goTutorialObj != null )
        {
            Destroy( m_goTutorialObj );
            m_goTutorialObj = null;
        }

        if ( m_MergeConfirmWindow != null )
        {
            // Closes the dialog through its own DestroyWindow before dropping the reference.
            var confirm = m_MergeConfirmWindow.GetComponent<HeroConfirm>();
            confirm.DestroyWindow();
            m_MergeConfirmWindow = null;
        }
    }

    //================================================================================
    // State:WaitMergeHttp
    //================================================================================
    private void State_WaitMergeHttp_Init()
    {
        ResetFlg();

        // Reverses the header animation while the request is in flight.
        m_UnitHeaderCtr.PlayBack();

        var param = new HttpUnitMergeReq();
        {
            var mergeInfo = new MergeInfo();

            mergeInfo.base_unit_player_data_id = m_BaseHeroID;
            mergeInfo.material_unit_player_data_ids = m_ItemIDArr;

            param.merg_info = mergeInfo;
        }

        // Both responses are cleared so that State_Result_Init reads only the result of this
        // request.
        m_tutorialMergeResultResponse = null;
        m_unitMergeResultResponse = null;

        if ( TutorialManager.GetInstance().IsTutorial() )
        {
            // The tutorial uses a separate endpoint with its own response type.
            WebAPIRequest.Request<HttpTutorialUnitMergeResultRes>("tutorial/unit_merg",
                                                                  param,
                (response) =>
            {
                m_tutorialMergeResultResponse = response as HttpTutorialUnitMergeResultRes;

                if ( !m_tutorialMergeResultResponse.IsOk() )
                {
                    WebAPIResultHandle.Handle( m_tutorialMergeResultResponse, (idx) =>
                        {
                            m_bHttpFail = true;
                        }
                    );
                }
                else
                {
                    // The tutorial step is advanced before the OK flag is raised, so the tutorial
                    // has moved on by the time the state machine leaves this state.
                    TutorialManager.GetInstance().NextStep();
                    m_bHttpOK = true;
                }
            }
                                                                  );

            // The tutorial sub-state is resumed as soon as the request is sent, without waiting
            // for its response.
            m_TutorialSubState.Resume();
        }
        else
        {
            WebAPIRequest.Request<HttpUnitMergeResultRes>("unit_merg/merg",
                                                          param,
                (response) =>
            {
                m_unitMergeResultResponse = response as HttpUnitMergeResultRes;

                if ( !m_unitMergeResultResponse.IsOk() )
                {
                    // Errors go through the shared result handler; its callback raises
                    // m_bHttpFail, which sends the user back to the merge screen.
                    WebAPIResultHandle.Handle( m_unitMergeResultResponse, (idx) =>
                        {
                            m_bHttpFail = true;
                        }
                    );
                }
                else
                {
                    m_bHttpOK = true;
                }
            }
                                                          );
        }
    }

    private void State_WaitMergeHttp()
    {
        // Success moves on to loading assets and failure returns to Merge; until one of the flags
        // is set, this state keeps waiting.
        if ( m_bHttpOK )
        {
            m_StateFuncs.SetState( ST_WaitResLoad );
        }
        else if ( m_bHttpFail )
        {
            m_StateFuncs.SetState( ST_Merge );
        }
    }

    private void State_WaitResLoad_Init()
    {
        // Masks input while the assets load; State_WaitResLoad removes the mask.
        Menu.GetInstance().SetEnableMask( true );

        // 素材DL
        UnitDataInfo unitData = DataManager.user.GetUnitDataByDataId( m_BaseHeroID );
        // The lookup uses unit data from before the merge, because user.unit_info is replaced only
        // later, in State_Result_Init.
        PlayerMstUnit playerUnit = DataManager.unit.GetPlayerUnit( unitData.unit_player_mst_id );
        // The base unit's image bundle handle is stored in DataManager for the merge event, and
        // the PowerUp background bundle is requested alongside it.
        DataManager.EventUnitTexture = Singleton<ResourceManager>.GetInstance().LoadAssetbundle( playerUnit.GetImageAllName() ,null, eResourceTag.None, true);
        Singleton<ResourceManager>.GetInstance().ReqLoadAssetbundle( CommonUtil.GetBgTextureName( eBgType.PowerUp ), null, eResourceTag.None, true );
    }

    private void State_WaitResLoad()
    {
        // Moves on only when the base unit's image is ready and no resource requests are pending.
        if ( !DataManager.EventUnitTexture.m_is_ready )
        {
            return;
        }
        if ( Singleton<ResourceManager>.GetInstance().IsDataRequest() )
        {
            return;
        }

        Menu.GetInstance().SetEnableMask( false );

        m_StateFuncs.SetState( ST_Result );
    }







    //================================================================================
    // State:Result
    //================================================================================
    private void State_Result_Init()
    {
        // Clears both list caches because the unit data is about to be replaced.
        m_UnitHeroSelectCtrBase.ClearCache();
        m_UnitHeroSelectCtrItem.ClearCache();

        long mergeBaseUnitPlayerDataID = 0;
        UnitDataInfo[] mergeResultInfo = null;
        if ( TutorialManager.GetInstance().IsTutorial() )
        {
            // Copies the merge result, the new money total, the base unit ID and the new unit list
            // from whichever response this mode used; only the normal response updates the mission
            // reward count.
            s_MergeResultInfo = m_tutorialMergeResultResponse.merg_info;

            DataManager.user.virtual_money = m_tutorialMergeResultResponse.virtual_money;

            mergeBaseUnitPlayerDataID = m_tutorialMergeResultResponse.merg_info.unit_player_data_id;
            mergeResultInfo = m_tutorialMergeResultResponse.unit_info;
        }
        else
        {
            s_MergeResultInfo = m_unitMergeResultResponse.merg_info;

            DataManager.user.virtual_money = m_unitMergeResultResponse.virtual_money;

            mergeBaseUnitPlayerDataID = m_unitMergeResultResponse.merg_info.unit_player_data_id;
            mergeResultInfo = m_unitMergeResultResponse.unit_info;
            DataManager.user.mission_reward_count = m_unitMergeResultResponse.mission_reward_count;
        }

        // Materials are consumed by the merge, so the selection is cleared.
        m_ItemIDArr = null;

        // Finds the base unit's pre-merge entry before unit_info is overwritten, so the merge
        // event can compare before and after. If the base is missing, beforeMergeBaseUnitInfo
        // keeps its previous value; if it appears more than once, the last match wins.
        for ( int i = 0 ; i < DataManager.user.unit_info.Length ; ++i )
        {
            if ( DataManager.user.unit_info[ i ].unit_player_data_id == mergeBaseUnitPlayerDataID )
            {
                DataManager.beforeMergeBaseUnitInfo = DataManager.user.unit_info[ i ];
            }
        }

        // DataManager更新
        DataManager.user.unit_info = mergeResultInfo;

        // The merge event scene loads on top of this one, and State_Result waits for
        // m_bOnEndEvent.
        Application.LoadLevelAdditive( "MergeEvent" );

        // The preview belonged to the consumed materials, so it is dropped.
        m_unitMergeConfirmResponse = null;
    }

    private void State_Result()
    {
        // After the event the tutorial goes on to preload battle assets; otherwise the merge
        // screen returns with the same base and no materials.
        if ( m_bOnEndEvent )
        {
            if ( TutorialManager.GetInstance().IsTutorial() )
            {
                m_StateFuncs.SetState( ST_TutWaitLoadAB );
            }
            else
            {
                m_StateFuncs.SetState( ST_Merge );
            }
        }
    }

    private void State_TutWaitLoadAB_Init()
    {
        ResetFlg();

        // 次はBattleに行く(二枚絵用のＡＢを事前にＤＬしておく)
        var rsrMgr = Singleton<ResourceManager>.GetInstance();
        // Queues image bundles for each listed master unit so they are downloaded before the
        // battle.
        foreach ( var mstIdx in s_EvoEventMstHeroIDArr )
        {
            PlayerMstUnit playerUnit = DataManager.unit.GetPlayerUnit( mstIdx );

            var name = playerUnit.GetImageAllName();
            rsrMgr.ReqLoadAssetbundle( name ,null, eResourceTag.None, true);
        }

        // Redraws the panels with no preview; m_ItemIDArr is null after the result.
        m_UnitMergeBaseHeroCtr.Refresh( m_BaseHeroID, m_ItemIDArr, null );
        m_UnitMoneyCtr.RefreshForMerge( null );
    }

    private void State_TutWaitLoadAB()
    {
        // 全部落ちた
        if ( !Singleton<ResourceManager>.GetInstance().IsDataRequest() )
        {
            m_StateFuncs.SetState( ST_TutBtnBattle );
        }
    }

    private void State_TutBtnBattle_Init()
    {
        ResetFlg();

        var tutorialFooterBtnCtr = TutorialFooterBtnController.Create( TutorialFooterBtnController.Type.Footer );
        tutorialFooterBtnCtr._ButtonSE = eSound.BUTTON_2;
        tutorialFooterBtnCtr.Refresh( TutorialFooterBtnController.FooterType.Battle );

        // The Battle footer button raises m_bOnClickReturn, which State_TutBtnBattle treats as "go
        // to battle".
        m_TutorialSubState.SetButton( tutorialFooterBtnCtr, () =>
        {
            m_bOnClickReturn = true;
        });

        // Stored so that TutBtnBattle_End destroys the button.
        m_goTutorialObj = tutorialFooterBtnCtr.gameObject;
        m_TutorialSubState.Resume();
    }

    private void State_TutBtnBattle()
    {
        if ( m_bOnClickReturn )
        {
            // Deletes the tutorial drama before leaving the scene.
            DramaManager.Delete();

            // ST_End was registered without handlers, and the state is set before the scene change
            // is requested.
            m_StateFuncs.SetState( ST_End );

            SceneManager.GetInstance().ChangeScene( "Battle" ,null);
        }
    }

    private void State_TutBtnBattle_End()
    {
        // Destroys the Battle footer button created in TutBtnBattle_Init.
        GameObject.Destroy( m_goTutorialObj );
        m_goTutorialObj = null;
    }
}
