/*
 * Runs a hero selection screen that shows owned heroes in one of two scroll lists (strip or mini
 * icon), with a job tab bar, a sort panel and a detail window on long press. A string-keyed state
 * machine built in Awake and ticked from Update drives the screen, and UI callbacks only raise
 * flags that the current state's update function handles on a later frame. Filter, sort and job
 * choices are staged in a CacheUnitDataInfo, which builds the list, and per-mode sort options are
 * loaded in Init and saved after a sort is applied. Selected hero ids are kept in order in
 * m_SelInfoList. Callers attach both scroll lists and call Init before the list is refreshed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnitHeroSelectController : MonoBehaviour
{
    private const int INVALID_HEROID=-1;
    /// <summary>
    /// Caps the selection only in ProcSelectInSell; Select(long[]) accepts any count. Also shown as
    /// the denominator in the selection label.
    /// </summary>
    private const int SELECT_MAX = 10;
    public const int FILTER_TYPE_NONE = 0;
    /// <summary>
    /// One selected hero id; its position in m_SelInfoList gives the number marked on the list
    /// element.
    /// </summary>
    class SelectInfo
    {
        public SelectInfo(long id) { _HeroID = id; }
        public long _HeroID{get;private set;}
    }
    /// <summary>
    /// The integer value indexes s_OptionSortTable, so entries must stay in the same order; Max has
    /// no table entry and would throw if used as a mode.
    /// </summary>
    public enum Mode
    {
        Noraml = 0,

        Party,

        MergeBase, 

        MergeItem,

        Evo,

        Sell,

        List,

        Catalog,

        Share,

        Max
    }

    /// <summary>
    /// Cast by value to and from UnitSortController.ViewMode, so the two enums must keep matching
    /// values.
    /// </summary>
    public enum ViewMode
    {
        Strip,

        MiniIcon,
    }

    /// <summary>
    /// Indexed by (int)Mode, e.g. Mode.Party (1) gives SortType.Deck; Dummy means the mode neither
    /// loads nor saves a sort option.
    /// </summary>
    private static readonly daLocalSave.SortType[] s_OptionSortTable = new daLocalSave.SortType[]
    {
        /*Normal*/      daLocalSave.SortType.Dummy,
        /*Party*/       daLocalSave.SortType.Deck,
        /*MergeBase*/   daLocalSave.SortType.MergeBase,
        /*MergeItem*/   daLocalSave.SortType.MergeItem,
        /*Evo*/         daLocalSave.SortType.Evo,
        /*Sell*/        daLocalSave.SortType.Sell,
        /*List*/        daLocalSave.SortType.List,
        /*Catalog*/     daLocalSave.SortType.Dummy,
        /*Share*/       daLocalSave.SortType.Share,
    };

    /// <summary>
    /// Static, so it is shared by every instance; a missing id is cached as null and later returns
    /// null without rescanning.
    /// </summary>
    private static Dictionary<int, PlayerMstUnit> s_cachedPlayerMstHash = new Dictionary<int, PlayerMstUnit>();

    /// <summary>
    /// Init may overwrite the view, filter and sort fields of the passed object with the saved
    /// option for the mode.
    /// </summary>
    public class InitDesc
    {
        public Action _callback;
        public Mode _eMode;
        public ViewMode _eViewMode;
        public UnitSortController.FilterHero _eFilterHero = UnitSortController.FilterHero.Hero;
        public int _FilterMana;
        public UnitSortController.Sort _eSort;
        public bool _EnableSelectTotal = true;
        public bool _EnableOwnTotal = true;
        public bool _EnableWaitState;
    }

    public static UnitHeroSelectController Create()
    {
        GameObject pf = WidgetUtil.Res.Instantiate("2D/Prefab/Unit/UnitHeroSelectController");

        UnitHeroSelectController p = pf.GetComponent<UnitHeroSelectController>();
        return p;
    }

    public Action onUnitSelect = null;

    public string ownerSceneName = null;

    public UnitJobSelect m_unitJobSelect;

    public GameObject m_goNullListAll;

    public GameObject m_goNullScrollListRoot;

    [SerializeField] TweenPosition m_tweenPosTabScroll;
    /// <summary>
    /// When false, State_List ignores long presses, so no detail window opens.
    /// </summary>
    public bool _EnableHold{private get;set;}

    [SerializeField] TweenPosition m_tweenPosSort;

    public UILabel m_labelSelect;

    public UILabel m_labelTotal;

    public UILabel m_labelCurSort;

    //
    public GameObject m_nullSelect;

    public GameObject m_nullTotal;

    /// <summary>
    /// Set from the active scroll list on click or hold; in Catalog mini icon view it holds the
    /// master id rather than an owned unit id.
    /// </summary>
    public long _SelectedHeroID{get;private set;}

	public HeroResourceManager _HeroResMgr{private get;set;}

    public GameObject cachedGameObject
    {
        get
        {
            if (m_goMy == null) m_goMy = gameObject;
            return m_goMy;
        }
    }

    public TweenPosition _tweenTabScroll { get { return m_tweenPosTabScroll; } }

    public TweenPosition _tweenSort { get { return m_tweenPosSort; } }

    /// <summary>
    /// Cleared in the wait state so every input callback drops its event.
    /// </summary>
    private bool _IsReactBtn { get;set; }

    public bool _DisactiveRemoveStrip { set{ m_CacheUnitDataInfo._DisactiveRemoveStrip = value; } }

    public UISprite m_spriteBg;

    public GameObject m_nullTotalAndSelect;

    public bool _IsSelectedAnything { get { return m_SelInfoList.Count > 0; } }

    /// <summary>
    /// Assigning height 600: background y scale 600, total/select row at background y minus 600,
    /// scroll clip and backgrounds 480 tall, scrollbar at 240 plus clip centre y, grids at 126 for
    /// the first array entry and 144 for the second, list root at (750-600)/2 = 75. Both scroll
    /// lists must be set first.
    /// </summary>
    public int _HeightBg
	{
		set
		{
			int height = value;

			// BG
			{
				Vector3 scale = m_spriteBg.cachedTransform.localScale;
				scale.y = height;
				m_spriteBg.cachedTransform.localScale = scale;

				float pos = m_spriteBg.cachedTransform.localPosition.y;

				WidgetUtil.Set.PosY(m_nullTotalAndSelect, pos - height);
			}

			// Scroll
			{
				GameObject[] arr = new GameObject[]
				{
					m_unitHeroMiniIconScrollList.gameObject, // NOTICE: パネル範囲は通知予定に余裕を持たせるので先にやること
					m_unitHeroStripScrollList.gameObject
				};

				for(int i = 0; i < arr.Length; i++)
				{
					// The visible scroll area is 120 units shorter than the background.
					float offset=height-120;

					// パネル
					UIPanel p=arr[i].GetComponentInChildren<UIPanel>();
					{
						Vector4 v=p.clipRange;
						v.w=offset;
						p.clipRange=v;
					}

					// BG
					{
						UISprite sprite = WidgetUtil.FindChild.Sprite("BackGround", arr[i]);
						WidgetUtil.Set.ScaleY(sprite.cachedTransform, offset);
					}

					// グリップ
					{
						Transform t=WidgetUtil.FindChild.Transform("Scrollbar", arr[i]);
						WidgetUtil.Set.PosY(t, (offset/2)+p.clipRange.y);
					}

					// 通知
					{
						UIGrid[] arrGrid = arr[i].GetComponentsInChildren<UIGrid>(true); // NOTICE: Activeが外れてるやつがあるのでtrue
						float wy=0;
						// Integer division: an odd height such as 601 gives 300 before the offset
						// is applied.
						if(i==0)
							wy=(height/2)-174; // Strip
						else
							wy=(height/2)-156; // Mini
						WidgetUtil.Set.PosY(arrGrid[0].gameObject, wy);
						// 「GetComponentsInChildren<UIGrid>()[0]」と「anyScrollView.transform.GetChild(0).transform.GetChild(0)」どちらがやすく安全だろうか。
						// で2回目は不安なので毎度行い、UIGridは複数Child内に内包している事を前提として配列にしてやる
					}
				}
			}

			// NullScrollListRoot
			{
				// Integer division, e.g. height 601 gives 74.
				WidgetUtil.Set.PosY(m_goNullScrollListRoot, (750-height)/2);
			}
		}
	}

    /// <summary>
    /// Moves the child named "null_tabscroll" to the given y.
    /// </summary>
    public int _TabScrollListY 
    {
        set
        {
            GameObject tabscroll=WidgetUtil.FindChild.GameObject("null_tabscroll" ,cachedGameObject);
            WidgetUtil.Set.PosY(tabscroll, value);
        }
    }

    /// <summary>
    /// Holds the pending mode, filter, sort and job values (the _eNew* fields) and builds the unit
    /// list from them; created in Awake.
    /// </summary>
    private CacheUnitDataInfo m_CacheUnitDataInfo;


    /// <summary>
    /// Selection in click order; element i is marked with number i+1.
    /// </summary>
    private List<SelectInfo> m_SelInfoList;


    private Mode m_eMode;

    private ViewMode m_eViewMode;


    private HeroScrollList m_unitHeroStripScrollList;

    private  HeroScrollList m_unitHeroMiniIconScrollList;

    private UnitSortController m_UnitSortCtr;

    private GameObject m_HeroDetailWindow;


    private Action m_OnClickStripCallback;

    long[] m_IgnoreHeroIdArr;

    private GameObject m_goMy;

    /// <summary>
    /// Clears cached list data but keeps player master data.
    /// </summary>
    public void ClearCache()
	{
        m_CacheUnitDataInfo.ClearWithoutPlayerMst();
	}

    /// <summary>
    /// Copies ids in selection order; returns an empty array when nothing is selected.
    /// </summary>
    public long[] GetSelectedHeroIDArr()
    {
        int n = m_SelInfoList.Count;
        long[] idArr = new long[n];
        for(int i=0; i<n; i++)
            idArr[i] = m_SelInfoList[i]._HeroID;
        return idArr;
    }

    public void ClearIgnoreHeroID()
    {
        m_CacheUnitDataInfo._NewIgnoreHeroIdArr = null;
    }

    public void SetIgnoreHeroID(long id)
    {
        m_CacheUnitDataInfo._NewIgnoreHeroIdArr = new long[] { id };
    }

    /// <summary>
    /// Stores the caller's array reference, so later edits to that array reach the cache; null
    /// clears the ignore list.
    /// </summary>
    public void SetIgnoreHeroIDArr(long[] arr)
    {
        m_CacheUnitDataInfo._NewIgnoreHeroIdArr = arr;
    }

    /// <summary>
    /// Shows or hides the "null_sort" child.
    /// </summary>
    public void EnableSortPanel(bool b)
    {
        GameObject obj = WidgetUtil.FindChild.GameObject("null_sort", cachedGameObject);
        obj.SetActive(b);
    }

    private StateFuncs m_StateFuncs;

	/// <summary>
	/// When true, a hero click moves to the wait state, and input stays blocked until
	/// SwitchStateToList is called.
	/// </summary>
	private bool m_bEnableWaitState;

    private const string ST_List = "list";

    private const string ST_Wait = "wait";

    private const string ST_Sort = "sort";

    private const string ST_Detail = "detail";

    /// <summary>
    /// Input flags set by the callbacks below and consumed by the state update functions; ResetFlg
    /// clears them when a state is entered.
    /// </summary>
    private bool m_bOnClickTab;

    private bool m_bOnHoldHero;

    private bool m_bOnClickHero;

    private bool m_bOnClickSort;

    private bool m_bOnClickApply;

    private bool m_bOnClickCancel;
	
	/// <summary>
	/// Set when a sort is applied; the list is rebuilt when the list state is entered again.
	/// </summary>
	private bool m_bNeedRefreshScrollView;
	
	/// <summary>
	/// Lock state of the selected hero when the detail window opened, compared against its state on
	/// close.
	/// </summary>
	private bool m_bOldLockState;

    /// <summary>
    /// Set by the detail window close callback when the lock state changed; State_List then
    /// re-checks the selection for Sell and MergeItem.
    /// </summary>
    private bool m_bNeedRefreshSelected;

    public void SwitchStateToWait()
    {
        m_StateFuncs.SetState(ST_Wait);
    }

    public void SwitchStateToList()
    {
        m_StateFuncs.SetState(ST_List);
    }

    /// <summary>
    /// Copies _HeroResMgr at call time, so it must be assigned before this; both lists share the
    /// same click and hold handlers.
    /// </summary>
    public void SetStripScrollView(HeroScrollList p)
    {
		p._HeroResMgr=_HeroResMgr;
        m_unitHeroStripScrollList = p;

        WidgetUtil.Set.Parent(m_unitHeroStripScrollList.gameObject, m_goNullScrollListRoot, Vector3.zero);
        m_unitHeroStripScrollList.Init(OnClickStrip, OnHoldStrip,true);
    }

    public void SetMiniIconScrollView(HeroScrollList p)
    {
		p._HeroResMgr=_HeroResMgr;
        m_unitHeroMiniIconScrollList = p;

        WidgetUtil.Set.Parent(m_unitHeroMiniIconScrollList.gameObject, m_goNullScrollListRoot, Vector3.zero);
        m_unitHeroMiniIconScrollList.Init(OnClickStrip, OnHoldStrip,true);
    }

    /// <summary>
    /// Loads the saved option for the mode over desc, forces the hero filter in hero-only modes,
    /// stages everything in the cache with job type 0 (all) and resets the job tabs. It does not
    /// build the list; RefreshScrollView does that.
    /// </summary>
    public void Init(InitDesc desc)
    {
		ClearCache();

        m_OnClickStripCallback = desc._callback;

        m_eMode = desc._eMode;

        daLocalSave.SortType st = s_OptionSortTable[(int)m_eMode];

        if(st!=daLocalSave.SortType.Dummy)
        {
            daLocalSave.SortOption op=DataManager.option.GetSortOption(st);
            if(op!=null)
            {
                desc._eViewMode=(ViewMode)op._ViewMode;
                desc._eFilterHero=(UnitSortController.FilterHero)op._FilterHero;
                desc._FilterMana=op._FilterMana;
                desc._eSort=(UnitSortController.Sort)op._Sort;
            }
        }

        // Party, MergeBase, Evo and Share list heroes only, so any other saved or passed filter is
        // replaced.
        if(IsHeroOnlyScrollViewMode())
        {
            if(desc._eFilterHero!=UnitSortController.FilterHero.Hero)
                Debug.LogWarning(string.Format("この選択画面ではヒーローのみ選択 Mode={0}, FilterHero={1}",m_eMode,desc._eFilterHero));
            desc._eFilterHero=UnitSortController.FilterHero.Hero;
        }

        m_eViewMode = desc._eViewMode;

        m_CacheUnitDataInfo._eNewMode = m_eMode;

        m_CacheUnitDataInfo._eNewFilterHero = desc._eFilterHero;

        m_CacheUnitDataInfo._iNewFilterMana = desc._FilterMana;

        m_CacheUnitDataInfo._eNewSort = desc._eSort;

        m_CacheUnitDataInfo._iNewJobType = 0;

        m_CacheUnitDataInfo._NeedRefresh = true;

        SetSortName(desc._eSort);

        SetSelectTotal(0);

        m_unitJobSelect.Init(OnClickTab);

        m_nullSelect.SetActive(desc._EnableSelectTotal);

        m_nullTotal.SetActive(desc._EnableOwnTotal);

        m_bEnableWaitState=desc._EnableWaitState;
    }

    /// <summary>
    /// Clears the selection and the marks in whichever lists are attached; the selection label is
    /// not updated here.
    /// </summary>
    public void UnSelect()
    {
        _SelectedHeroID=INVALID_HEROID;

        m_SelInfoList.Clear();

        if(m_unitHeroStripScrollList != null)
            m_unitHeroStripScrollList.UnSelectAll();

        if(m_unitHeroMiniIconScrollList != null)
            m_unitHeroMiniIconScrollList.UnSelectAll();
    }

    /// <summary>
    /// Replaces the selection without checking SELECT_MAX or duplicates; the null path requires the
    /// strip list to be set.
    /// </summary>
    public void Select(long[] arr)
    {
        m_SelInfoList.Clear();

        if(arr != null)
        {
            for(int i=0; i<arr.Length; i++)
                m_SelInfoList.Add(new SelectInfo(arr[i]));

            RefreshSelectNumber();
        }
        else
        {
            m_unitHeroStripScrollList.UnSelectAll();
            if(m_unitHeroMiniIconScrollList != null)
                m_unitHeroMiniIconScrollList.UnSelectAll();
            SetSelectTotal(0);
        }
    }

    public void RefreshScrollView()
    {
        // A tab change calls this while m_bOnClickTab is still true, so hero resources are kept
        // loaded when only the job filter changes.
        if(!m_bOnClickTab) _HeroResMgr.UnloadResouces(0, true);

        if(m_eMode==Mode.Catalog)
            RefreshCatalogScrollView();
        else
            RefreshGeneralScrollView();

        RefreshOwnTotal();
    }

    /// <summary>
    /// The mini icon list must be a UnitHeroCatalogScrollList here, or the cast throws; job type 0
    /// keeps every master unit.
    /// </summary>
    private void RefreshCatalogScrollView()
    {
        PlayerMstUnit[] pmuArr = DataManager.unit.player_info;

        List<PlayerMstUnit> list = new List<PlayerMstUnit>(pmuArr);

        if(m_CacheUnitDataInfo._iNewJobType!=0)
            list.RemoveAll(p=>p.unit_info.job!=m_CacheUnitDataInfo._iNewJobType);

        ((UnitHeroCatalogScrollList)m_unitHeroMiniIconScrollList).CreateList(list);
    }

    /// <summary>
    /// Requires both scroll lists; both are hidden and only the one for the current view mode is
    /// shown and cleared before the list is rebuilt.
    /// </summary>
    private void RefreshGeneralScrollView()
    {
		m_unitHeroMiniIconScrollList.gameObject.SetActive(false);
		m_unitHeroStripScrollList.gameObject.SetActive(false);
        if( m_eViewMode == ViewMode.Strip)
		{
			m_unitHeroStripScrollList.gameObject.SetActive(true);
            m_unitHeroStripScrollList.UnSelectAll();
		}
        else
		{
			m_unitHeroMiniIconScrollList.gameObject.SetActive(true);
            m_unitHeroMiniIconScrollList.UnSelectAll();
		}

        List<UnitDataInfo> list = m_CacheUnitDataInfo.GetList();

        if("UnitExchange" == ownerSceneName)
        {
            list = m_CacheUnitDataInfo.FilterUnitListForExchangeScene(list);
        }

        if(m_eViewMode == ViewMode.Strip)
            m_unitHeroStripScrollList.CreateList(list);
        else
        {
            // The mini icon list needs the sort name before CreateList builds its elements.
            UnitSortController.Sort e = m_CacheUnitDataInfo._eNewSort;
            string npath = UnitSceneUtil.GetSortDefineName(e);
            m_unitHeroMiniIconScrollList._CurSortName = npath;
            m_unitHeroMiniIconScrollList.CreateList(list);
        }

        // Rebuilding cleared the marks, so the stored selection is marked again.
        RefreshSelectNumber();
    }

    private void RefreshOwnTotal()
    {
        // Owned count over capacity, e.g. "37/100".
        int n = DataManager.user.unit_info.Length;
        int nMax = DataManager.user.max_unit_num;
        m_labelTotal.text = string.Format("{0}/{1}", n, nMax);   
    }

    /// <summary>
    /// Linear scan of the master units on the first lookup of an id; the result, including null, is
    /// cached.
    /// </summary>
    private PlayerMstUnit GetPlayerMst(int mstid)
    {
        if(s_cachedPlayerMstHash.ContainsKey(mstid))
        {
            return s_cachedPlayerMstHash[mstid];
        }

        PlayerMstUnit[] pmuArr = DataManager.unit.player_info;
        int max = pmuArr.Length;

        PlayerMstUnit ret = null;
        for(int i=0; i<max; i++)
        {
            if(pmuArr[i].unit_player_mst_id == mstid)
            {
                ret = pmuArr[i];
                break;
            }
        }

        s_cachedPlayerMstHash[mstid] = ret;

        return ret;
    }

    private bool IsHeroOnlyScrollViewMode()
    {
        switch(m_eMode)
        {
            default:
            {
            }
            break;

            case Mode.MergeBase:
            case Mode.Party:
            case Mode.Evo:
            case Mode.Share:
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same as IsHeroOnlyScrollViewMode plus Catalog.
    /// </summary>
    private bool IsSelectablePartyHero()
    {
        switch(m_eMode)
        {
            default:
            {
            }
            break;

            case Mode.MergeBase:
            case Mode.Party:
            case Mode.Evo:
            case Mode.Share:
            case Mode.Catalog:
            {
                return true;
            }
        }

        return false;
    }

    private void SetSelectTotal(int n)
    {
        m_labelSelect.text = string.Format("選択数 {0}/{1}", n, SELECT_MAX);
    }

    /// <summary>
    /// The cache, the selection list and the state machine are created before SetState enters the
    /// list state; m_bNeedRefreshScrollView starts false, so no list is built yet.
    /// </summary>
    private void Awake()
    {
        m_tweenPosSort.enabled=false;
		m_tweenPosTabScroll.enabled=false;
		
        m_CacheUnitDataInfo = new CacheUnitDataInfo();

        _EnableHold=true;

        EnableSortPanel(true);

        _IsReactBtn = true;
		
        m_SelInfoList = new List<SelectInfo>();

		m_StateFuncs = new StateFuncs();

        m_StateFuncs.Add(new StateFuncs.Elem(ST_List,   State_List  , State_List_Init));
        // The wait state has no update function; it only toggles input on enter and leave.
        m_StateFuncs.Add(new StateFuncs.Elem(ST_Wait,   null        , State_Wait_Enter  , State_Wait_Leave));
        m_StateFuncs.Add(new StateFuncs.Elem(ST_Sort,   State_Sort  , State_Sort_Init   , State_Sort_End));
        m_StateFuncs.Add(new StateFuncs.Elem(ST_Detail, State_Detail, State_Detail_Init, State_Detail_End));

        m_StateFuncs.SetState(ST_List);
    }

    private void Update()
	{
        m_StateFuncs.Update();
	}

    /// <summary>
    /// The two refresh flags are left as they are, so pending refreshes survive state changes.
    /// </summary>
    private void ResetFlg()
    {
        m_bOnHoldHero = false;
        m_bOnClickTab = false;
        m_bOnClickHero = false;
        m_bOnClickApply = false;
        m_bOnClickCancel = false;
        m_bOnClickSort = false;
    }

    private void State_List_Init()
    {
        ResetFlg();
        m_goNullListAll.SetActive(true);

        if(m_bNeedRefreshScrollView)
        {
            m_bNeedRefreshScrollView=false;
            RefreshScrollView();
        }
    }

    /// <summary>
    /// Handles at most one input per frame, in this priority: pending selection re-check, sort
    /// button, job tab, long press, click.
    /// </summary>
    private void State_List()
    {
        if(m_bNeedRefreshSelected)
        {
            m_bNeedRefreshSelected = false;
            if(m_eMode != Mode.Catalog)
            {
                // If the detail window changed the lock of a selected hero, ProcSelectInSell finds
                // it in the list and removes it, e.g. a hero picked for sale and then locked is
                // dropped from the selection.
                if(m_eMode == Mode.Sell || m_eMode == Mode.MergeItem)
                {
                    int idx = FindIndexInSelInfoList(_SelectedHeroID);
                    if(idx != -1)
                        ProcSelectInSell(_SelectedHeroID);
                }
            }
        }

        if(m_bOnClickSort)
        {
            Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);
            m_StateFuncs.SetState(ST_Sort);
            return;
        }

        if(m_bOnClickTab)
        {
            int jobtype=m_unitJobSelect._Index;
            // Rebuilds only when the job actually changed; the flag is cleared afterwards so
            // RefreshScrollView keeps resources.
            if(jobtype!=m_CacheUnitDataInfo._iNewJobType)
            {
                m_CacheUnitDataInfo._iNewJobType = jobtype;
                RefreshScrollView();
            }
            m_bOnClickTab = false;
            return;
        }

        if(_EnableHold&&m_bOnHoldHero)
        {
            m_bOnHoldHero = false;
            // The hero id must be read before the detail state starts, because State_Detail_Init
            // looks it up.
            ProcSelectedHeroID();
            if(m_eMode == Mode.Catalog)
                Debug.LogError("カタログでは長押し詳細無効にして", null);
            m_StateFuncs.SetState(ST_Detail);
            return;
        }

        if(m_bOnClickHero)
        {
            m_bOnClickHero = false;
            ProcSelectedHeroID();

            // In Sell and MergeItem a click toggles the hero in the selection; in other modes only
            // _SelectedHeroID changes.
            if(m_eMode == Mode.Sell || m_eMode == Mode.MergeItem)
                ProcSelectInSell(_SelectedHeroID);

            if(m_OnClickStripCallback != null)
                m_OnClickStripCallback();

            if(m_bEnableWaitState)
                m_StateFuncs.SetState(ST_Wait);
            return;
        }
    }

    /// <summary>
    /// Strip lists give an owned unit id; the mini icon list gives a master id in Catalog mode and
    /// an owned unit id otherwise.
    /// </summary>
    private void ProcSelectedHeroID()
    {
        if(m_eViewMode == ViewMode.Strip)
            _SelectedHeroID = m_unitHeroStripScrollList._SelectedHeroID;
        else if(m_eMode == Mode.Catalog)
            _SelectedHeroID = m_unitHeroMiniIconScrollList._SelectedMstHeroID;
        else
            _SelectedHeroID = m_unitHeroMiniIconScrollList._SelectedHeroID;
    }

    private void State_Wait_Enter()
    {
        ResetFlg();
        _IsReactBtn=false;
    }

    private void State_Wait_Leave()
    {
        _IsReactBtn=true;
    }

    /// <summary>
    /// Hides the list and opens a new sort panel seeded with the staged values; its apply and
    /// cancel buttons only raise flags. Hero-only modes hide the hero filter and use the shorter
    /// 810 background instead of 960.
    /// </summary>
    private void State_Sort_Init()
    {
        ResetFlg();
        m_goNullListAll.SetActive(false);
        m_UnitSortCtr = UnitSortController.Create();
        WidgetUtil.Set.Parent(m_UnitSortCtr.gameObject, cachedGameObject, new Vector3(0, 60, -100));
        m_UnitSortCtr.Init(
            delegate(){ m_bOnClickApply = true; },
            delegate(){ m_bOnClickCancel = true; },
            (UnitSortController.ViewMode)m_eViewMode,
            m_CacheUnitDataInfo._eNewFilterHero,
            m_CacheUnitDataInfo._iNewFilterMana,
            m_CacheUnitDataInfo._eNewSort
            );

        bool b = IsHeroOnlyScrollViewMode();
        if(b)
        {
            m_UnitSortCtr._EnableFilterHero = false;
            m_UnitSortCtr._BgHeight = 810;
        }
        else
        {
            m_UnitSortCtr._BgHeight = 960;
        }

        m_UnitSortCtr.Reposition();
        m_UnitSortCtr.Open();
    }

    private void State_Sort()
    {
        if(m_bOnClickApply)
        {
            // Reads the panel before SetState, because leaving the sort state destroys the panel.
            CheckRefreshScrollViewBySort();
            m_StateFuncs.SetState(ST_List);
            return;
        }

        if(m_bOnClickCancel)
        {
            m_StateFuncs.SetState(ST_List);
            return;
        }
    }

    /// <summary>
    /// Runs on both apply and cancel; cancel leaves the staged values unchanged.
    /// </summary>
    private void State_Sort_End()
    {
        if(m_UnitSortCtr != null)
        {
            m_UnitSortCtr.CloseAndDestroy();
            m_UnitSortCtr = null;
        }
    }

    /// <summary>
    /// Records the lock state and opens the detail window; its close callback raises the cancel
    /// flag and, when the lock changed, refreshes the selected list element outside Catalog mode.
    /// </summary>
    private void State_Detail_Init()
    {
        ResetFlg();
        UnitDataInfo unit_info = DataManager.user.GetUnitDataByDataId(_SelectedHeroID);
        // An id with no owned unit, such as a Catalog master id, counts as unlocked.
        if(unit_info == null)
            m_bOldLockState=false;
        else
            m_bOldLockState=UnitSceneUtil.IsLock(unit_info);
        UnitDetailWindowController ctrl = UnitDetailWindowController.Create();
        ctrl.initialize(_SelectedHeroID, () =>
        {
            m_bOnClickCancel = true;
            unit_info = DataManager.user.GetUnitDataByDataId( _SelectedHeroID );
            if(unit_info != null)
                m_bNeedRefreshSelected = m_bOldLockState!=UnitSceneUtil.IsLock(unit_info);

            if(m_bNeedRefreshSelected && m_eMode != Mode.Catalog)
            {
                if(m_eViewMode == ViewMode.Strip)
                    m_unitHeroStripScrollList.RefreshSelectedElem();
                else
                    m_unitHeroMiniIconScrollList.RefreshSelectedElem();
            }
        });
        
        m_HeroDetailWindow = ctrl.gameObject;
    }

    private void State_Detail()
    {
        if(m_bOnClickCancel)
        {
            m_StateFuncs.SetState(ST_List);
            return;
        }
    }
    /// <summary>
    /// The detail window is destroyed here when the list state is entered.
    /// </summary>
    private void State_Detail_End()
    {
        if(m_HeroDetailWindow != null)
        {
            Destroy(m_HeroDetailWindow);
            m_HeroDetailWindow = null;
        }
    }

    /// <summary>
    /// Copies the panel's choices into the cache and marks the list for rebuild on return to the
    /// list state, then saves them for modes with a sort type. The saved hero filter is the panel's
    /// value even where the cache is forced to Hero.
    /// </summary>
    private void CheckRefreshScrollViewBySort()
    {
        m_eViewMode = (ViewMode)m_UnitSortCtr._ViewMode;

        if(IsHeroOnlyScrollViewMode())
        {
            m_CacheUnitDataInfo._eNewFilterHero = UnitSortController.FilterHero.Hero;
        }
        else
        {
            m_CacheUnitDataInfo._eNewFilterHero = m_UnitSortCtr._FilterHero;
        }

        m_CacheUnitDataInfo._iNewFilterMana = m_UnitSortCtr._FilterMana;
        m_CacheUnitDataInfo._eNewSort = m_UnitSortCtr._SortMode;
        m_bNeedRefreshScrollView=true;

        SetSortName(m_UnitSortCtr._SortMode);

        daLocalSave.SortType st = s_OptionSortTable[(int)m_eMode];

        if(st != daLocalSave.SortType.Dummy)
        {
            daLocalSave.SortOption op=new daLocalSave.SortOption();
            op._ViewMode = (int)m_UnitSortCtr._ViewMode;
            op._FilterHero = (int)m_UnitSortCtr._FilterHero;
            op._FilterMana = m_UnitSortCtr._FilterMana;
            op._Sort = (int)m_UnitSortCtr._SortMode;
            DataManager.option.SetSortOption(st,op);
            DataManager.option.SaveData();
        }
    }

    /// <summary>
    /// Label text comes from the sort's define name, not from the enum name.
    /// </summary>
    private void SetSortName(UnitSortController.Sort e)
    {
        string path = UnitSceneUtil.GetSortDefineName(e);
        m_labelCurSort.text = UnitSceneUtil.getSortDispName(path);
    }

    /// <summary>
    /// Numbers follow selection order starting at 1, e.g. [A, B, C] marks A=1, B=2, C=3; in mini
    /// view with no mini list only the label changes.
    /// </summary>
    private void RefreshSelectNumber()
    {
        int n = 1;

        if(DLEF.Unit)
            Debug.Log("----- UpdateSelectNumber -----");

        foreach(var v in m_SelInfoList)
        {
            if(m_eViewMode == ViewMode.Strip)
                m_unitHeroStripScrollList.Select(v._HeroID, n);
            else if(m_unitHeroMiniIconScrollList != null)
                    m_unitHeroMiniIconScrollList.Select(v._HeroID, n);
            n++;
        }

        SetSelectTotal(m_SelInfoList.Count);
    }

    /// <summary>
    /// Toggles one hero: a selected id is removed and unmarked, otherwise it is added only while
    /// fewer than SELECT_MAX are selected and the unit is not locked. Renumbering follows, e.g.
    /// removing B from [A, B, C] makes C number 2.
    /// </summary>
    private void ProcSelectInSell(long id)
    {
        int i = FindIndexInSelInfoList(id);

        if(i >= 0)
        {
            if(m_eViewMode == ViewMode.Strip)
                m_unitHeroStripScrollList.UnSelect(id);
            else if(m_unitHeroMiniIconScrollList != null)
                m_unitHeroMiniIconScrollList.UnSelect(id);

            m_SelInfoList.RemoveAt(i);
        }
        else
        {
            UnitDataInfo unit_info = DataManager.user.GetUnitDataByDataId(id);

            if(m_SelInfoList.Count < SELECT_MAX && !UnitSceneUtil.IsLock(unit_info))
                m_SelInfoList.Add(new SelectInfo(id));
        }

        RefreshSelectNumber();
        if(onUnitSelect != null)
        {
            onUnitSelect();
        }
    }

    private int FindIndexInSelInfoList(long id)
    {
        int i = m_SelInfoList.FindIndex(p=>p._HeroID==id);
        return i;
    }

    /// <summary>
    /// This handler and the ones below only raise flags while input is accepted; the state update
    /// acts on them.
    /// </summary>
    private void OnClickTab()
    {
        if(_IsReactBtn)
        {
            m_bOnClickTab = true;
        }
    }

    private void OnClickStrip()
    {
        if(_IsReactBtn)
        {
            m_bOnClickHero = true;
        }
    }

    private void OnHoldStrip()
    {
        if(_IsReactBtn)
        {
            m_bOnHoldHero = true;
        }
    }

    private void OnClickSort()
    {
        if(_IsReactBtn)
        {
            m_bOnClickSort = true;
        }
    }
}
