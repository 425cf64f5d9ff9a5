/*
 * Runs the deck-editing scene as a string-keyed state machine that Update advances each frame.
 * Start builds the party view, hero picker, header and slide animator, then registers each state's
 * update, enter and leave callbacks and starts in "tut0" or "party". UI callbacks only raise
 * boolean flags; each state's update polls them and switches state, and ResetFlg clears them on
 * entry to most states. Edits are written straight into DataManager.user.deck_info, and
 * ChangeCoroutine, registered with SceneManager as the pre-load function, compares them to a
 * snapshot taken in Start and sends deck/update only if something changed. The tutorial path
 * instead sends one fixed deck change, waits for resources, then leads to the battle button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitDeckSceneController : MonoBehaviour
{
	/// <summary>
	/// Index into DataManager.user.unit_info of the unit the tutorial puts into the deck.
	/// </summary>
	private const int TUTORIAL_ITEM_IDX = 4;

	/// <summary>
	/// Passed to the hero picker as its tab scroll list Y position.
	/// </summary>
	private const int DECKSCENE_TABSCROLLLIST_Y = -150;

	/// <summary>
	/// Footer marquee indices given to RefreshFooterMaquee: party view, deck change and hero
	/// select.
	/// </summary>
	private const int MAQUEE_PARTY = 0;
	private const int MAQUEE_DECK = 1;
	private const int MAQUEE_SELECT = 2;

	/// <summary>
	/// State keys. The registrations and SetState calls below use the same text as string literals,
	/// so a rename must change both.
	/// </summary>
	private const string ST_Party = "party";
	private const string ST_ChangeDeck = "changeDeck";
	private const string ST_Detail = "detail";
	private const string ST_HeroSelect = "heroSel";
	private const string ST_End = "end";
	private const string ST_Error = "error";
	private const string ST_Tut0 = "tut0";
	private const string ST_TutWaitHttp = "tutWaitHttp";
	private const string ST_TutWaitResLoad = "tutWaitResLoad";
	private const string ST_TutWaitClickBattle = "tutWaitBattle";

	public UnitDeckInfo m_UnitParty;

	public UITexture m_Bg;

	public UnitCurrentDeckController m_CurrentDeckCtr;

	public GameObject m_NullTutorial;

	public UnitDeckIconController m_BeforeHeroStripCtr;

	/// <summary>
	/// Phase inside heroSel: 0 waits for the slide animation, 1 accepts input. ResetFlg sets it
	/// back to 0.
	/// </summary>
	private int m_iSubState;

	/// <summary>
	/// Input flags raised by UI callbacks and read by the current state's update method.
	/// </summary>
	private bool m_bOnHoldHero;

	private bool m_bOnClickChangeDeck;

	private bool m_bOnClickHero;

	private bool m_bOnClickReturn;

	private bool m_bOnClickConfirmYes;

	private bool m_bOnClickConfirmNo;

	private StateFuncs m_StateFuncs;

	private UnitHeroSelectController m_UnitHeroSelectCtr;

	private TitleBarHeroController m_UnitHeaderCtr;

	private UnitDeckMover m_UnitDeckMover;

	private UnitDeckSelectController m_DeckSelectCtr;

	/// <summary>
	/// Strip and mini-icon lists of the hero picker, kept so State_HeroSelect_Init can give both
	/// the current deck index.
	/// </summary>
	private HeroScrollList[] m_pHeroScrollListArr;

	/// <summary>
	/// Tutorial-only button object. It is destroyed when party or heroSel is left, or when the
	/// battle button is clicked.
	/// </summary>
	private GameObject m_goTutorialObj;

	private GameObject m_HeroDetailWindow;

	/// <summary>
	/// Stays null until the tutorial deck update answers, and State_TutWaitHttp polls it.
	/// </summary>
	private HttpUpdateDeckRes m_HttpUpdateDeckRes;

	private HeroTutorialSubState m_TutorialSubState;

	/// <summary>
	/// Unit in the slot being edited. The tutorial sets it to 0 for an empty slot, and
	/// changeDeckUnit moves it into the slot the chosen unit leaves.
	/// </summary>
	private long m_BaseUnitID = -1L;

	/// <summary>
	/// Index into deck_info of the deck being edited. It is -1 until Start finds the deck whose id
	/// equals last_deck_data_id.
	/// </summary>
	private int m_CurDeckIdx = -1;

	/// <summary>
	/// Slot within the current deck that heroSel fills.
	/// </summary>
	private int m_CurHeroDeckPosition = -1;

	private int m_CurDeckHappiness;

	private long m_ChangeUnitID = -1L;

	/// <summary>
	/// Deck state captured at the end of Start, used by ChangeCoroutine to detect edits.
	/// </summary>
	private DeckTmpInfo m_tmp_deck_info;

	private IEnumerator Start()
	{
		CommonUtil.SetCommonBg(m_Bg);
		SceneManager instance = Singleton<SceneManager>.GetInstance();
		instance.SetPreLoadSceneFunc(ChangeCoroutine());
		// The hardware back button is wired only outside the tutorial, so a tutorial run cannot
		// leave through it.
		if (!Singleton<TutorialManager>.GetInstance().IsTutorial())
		{
			ApePlugin.ButtonInterface.SetBackBtnCallback(delegate
			{
				m_bOnClickReturn = true;
			});
		}
		// If several decks carried the same id, the last match would win. If none matches, the
		// index stays -1.
		for (int i = 0; i < DataManager.user.deck_info.Length; i++)
		{
			DeckDataInfo deckDataInfo = DataManager.user.deck_info[i];
			if (deckDataInfo.deck_data_id == DataManager.user.last_deck_data_id)
			{
				m_CurDeckIdx = i;
				m_CurDeckHappiness = deckDataInfo.GetHappiness();
			}
		}
		m_CurrentDeckCtr.Refresh(m_CurDeckIdx, m_CurDeckHappiness);
		m_UnitParty.initialize(null, null, delegate
		{
			m_bOnClickHero = true;
		}, delegate
		{
			m_bOnHoldHero = true;
		});
		// Turns off the before-unit strip's click callback. Only the hold callback given below
		// stays active.
		m_BeforeHeroStripCtr._EnableCallback = false;
		m_BeforeHeroStripCtr.Init(0, null, delegate
		{
			m_bOnHoldHero = true;
		});
		// One resource manager is shared with the hero picker created next.
		HeroResourceManager heroResMgr = base.gameObject.AddComponent<HeroResourceManager>();
		GameObject goTmp = WidgetUtil.FindChild.GameObject("null_HeroList", base.gameObject);
		UnitHeroSelectController heroCtr = UnitHeroSelectController.Create();
		WidgetUtil.Set.Parent(heroCtr.gameObject, goTmp);
		// m_BaseUnitID is still -1 here. State_HeroSelect_Init sets the real value each time the
		// picker opens.
		heroCtr.SetIgnoreHeroID(m_BaseUnitID);
		heroCtr._HeroResMgr = heroResMgr;
		UnitHeroSelectController.InitDesc initdescHero = new UnitHeroSelectController.InitDesc();
		initdescHero._callback = delegate
		{
			m_bOnClickHero = true;
		};
		initdescHero._eMode = UnitHeroSelectController.Mode.Party;
		initdescHero._eViewMode = UnitHeroSelectController.ViewMode.Strip;
		initdescHero._eFilterHero = UnitSortController.FilterHero.Hero;
		initdescHero._EnableSelectTotal = false;
		initdescHero._EnableWaitState = true;
		heroCtr.Init(initdescHero);
		HeroScrollList heroScrollList = HeroScrollListFactory.Create(HeroScrollListFactory.Type.Deck, HeroScrollListFactory.ElemType.Strip);
		heroCtr.SetStripScrollView(heroScrollList);
		HeroScrollList heroScrollList2 = HeroScrollListFactory.Create(HeroScrollListFactory.Type.Deck, HeroScrollListFactory.ElemType.MiniIcon);
		heroCtr.SetMiniIconScrollView(heroScrollList2);
		heroCtr._HeightBg = UnitSceneUtil.SCROLL_HEIGHT_DECK;
		heroCtr._TabScrollListY = DECKSCENE_TABSCROLLLIST_Y;
		// Both lists are kept so State_HeroSelect_Init can tell each of them the current deck.
		m_pHeroScrollListArr = new HeroScrollList[2];
		m_pHeroScrollListArr[0] = heroScrollList;
		m_pHeroScrollListArr[1] = heroScrollList2;
		m_UnitHeroSelectCtr = heroCtr;
		GameObject headerRoot = WidgetUtil.FindChild.GameObject("null_UnitHeader", base.gameObject);
		TitleBarHeroController titleBarHeroController = TitleBarHeroController.Create(headerRoot);
		titleBarHeroController.Init(string.Empty, delegate
		{
			m_bOnClickReturn = true;
		});
		m_UnitHeaderCtr = titleBarHeroController;
		// The mover gets the party and picker tweens so it can slide between the party layout and
		// the selection layout.
		TweenPosition twScrollList = m_UnitHeroSelectCtr._tweenTabScroll;
		TweenPosition twSortPanel = m_UnitHeroSelectCtr._tweenSort;
		m_UnitDeckMover = GetComponent<UnitDeckMover>();
		UnitDeckMover.InitDesc mvInitDesc = new UnitDeckMover.InitDesc();
		mvInitDesc.tweenPosPartyArr = m_UnitParty._TweenPosArr;
		mvInitDesc.beforeHeroStrip = m_BeforeHeroStripCtr.gameObject;
		mvInitDesc.tweenScrollList = twScrollList;
		mvInitDesc.tweenSortPanel = twSortPanel;
		mvInitDesc.goNullList = m_UnitHeroSelectCtr.gameObject;
		mvInitDesc.goNullParty = m_UnitParty.gameObject;
		m_UnitDeckMover.Init(mvInitDesc);
		// Each entry takes a name, an update, an enter and a leave callback. "end" and "error"
		// have none, so the machine idles there. Leaving tutWaitHttp runs
		// State_TutWaitClickBattle_End, which hides the current deck panel.
		m_StateFuncs = new StateFuncs();
		m_StateFuncs.Add(new StateFuncs.Elem("party", State_Party, State_Party_Init, State_Party_End));
		m_StateFuncs.Add(new StateFuncs.Elem("changeDeck", State_ChangeDeck, State_ChangeDeck_Enter, State_ChangeDeck_Leave));
		m_StateFuncs.Add(new StateFuncs.Elem("detail", State_Detail, State_Detail_Init, State_Detail_End));
		m_StateFuncs.Add(new StateFuncs.Elem("heroSel", State_HeroSelect, State_HeroSelect_Init, State_HeroSelect_End));
		m_StateFuncs.Add(new StateFuncs.Elem("end", null, null, null));
		m_StateFuncs.Add(new StateFuncs.Elem("error", null, null, null));
		m_StateFuncs.Add(new StateFuncs.Elem("tut0", State_Tut0, State_Tut0_Init, null));
		m_StateFuncs.Add(new StateFuncs.Elem("tutWaitHttp", State_TutWaitHttp, State_TutWaitHttp_Init, State_TutWaitClickBattle_End));
		m_StateFuncs.Add(new StateFuncs.Elem("tutWaitResLoad", State_TutWaitResLoad, State_TutWaitResLoad_Init, null));
		m_StateFuncs.Add(new StateFuncs.Elem("tutWaitBattle", State_TutWaitClickBattle, State_TutWaitClickBattle_Init, null));
		if (Singleton<TutorialManager>.GetInstance().IsTutorial())
		{
			m_StateFuncs.SetState("tut0");
		}
		else
		{
			m_StateFuncs.SetState("party");
		}
		m_UnitParty.RefreshDeckInfo(m_CurDeckIdx);
		// Snapshot of the decks and selected id after setup. ChangeCoroutine passes it to
		// CheckModyfied to decide whether a server update is needed.
		DeckTmpInfo deckTmpInfo = new DeckTmpInfo();
		deckTmpInfo.last_deck_data_id = DataManager.user.last_deck_data_id;
		deckTmpInfo.deck_info = DataManager.user.deck_info;
		m_tmp_deck_info = deckTmpInfo.Duplicate();
		yield return null;
	}

	private void Update()
	{
		// Update does nothing until Start has created the state machine.
		if (m_StateFuncs != null)
		{
			m_StateFuncs.Update();
		}
	}

	/// <summary>
	/// Clears pending input so a click made in one state cannot fire in the next.
	/// State_ChangeDeck_Enter does not call it.
	/// </summary>
	private void ResetFlg()
	{
		m_iSubState = 0;
		m_bOnHoldHero = false;
		m_bOnClickChangeDeck = false;
		m_bOnClickConfirmNo = false;
		m_bOnClickConfirmYes = false;
		m_bOnClickHero = false;
		m_bOnClickReturn = false;
	}

	private void State_Tut0_Init()
	{
		// Starts the tutorial drama and creates the sub-state that later wires the tutorial's
		// highlighted buttons.
		ResetFlg();
		DramaManager.Create().Play(810);
		m_TutorialSubState = HeroTutorialSubState.Create();
		WidgetUtil.Set.Parent(m_TutorialSubState.gameObject, m_NullTutorial);
	}

	private void State_Tut0()
	{
		// The tutorial state only sets things up; on its first update it hands over to the party
		// view.
		m_StateFuncs.SetState("party");
	}

	private void State_Party_Init()
	{
		ResetFlg();
		// Reloads the party view for the possibly changed deck and takes its happiness value, so
		// the header reflects edits or a deck switch.
		m_UnitParty.RefreshDeckInfo(m_CurDeckIdx);
		m_CurDeckHappiness = m_UnitParty._deckHappinessValue;
		m_CurrentDeckCtr.Refresh(m_CurDeckIdx, m_CurDeckHappiness);
		m_UnitHeaderCtr.PlayAndChangeName(SceneDefine.GetSceneTitle("UnitDeck"));
		UnitSceneUtil.RefreshFooterMaquee(MAQUEE_PARTY);
		m_CurrentDeckCtr.Open();
		// After hero selection the picker slides away. State_Party waits until the mover finishes.
		if (m_StateFuncs.GetOldStateName() == "heroSel")
		{
			m_UnitDeckMover.PlayBack();
		}
		// In the tutorial a separate icon is placed on the tutorial layer, and its click is the
		// only input the party view accepts.
		if (Singleton<TutorialManager>.GetInstance().IsTutorial())
		{
			UnitDeckIconController unitDeckIconController = UnitDeckIconController.Create();
			WidgetUtil.Set.Parent(unitDeckIconController.gameObject, m_NullTutorial, new Vector3(0f, -332f, 0f));
			DramaManager.instance.SetLayerAndZ(unitDeckIconController.gameObject);
			m_goTutorialObj = unitDeckIconController.gameObject;
			unitDeckIconController.UpdateIcon();
			unitDeckIconController._EnableCallback = true;
			m_TutorialSubState.SetButton(unitDeckIconController, delegate
			{
				m_bOnClickHero = true;
			});
			m_TutorialSubState.StartDrama();
		}
	}

	private void State_Party()
	{
		// Input is ignored while the slide animation runs. The flags stay set, so a click during
		// the animation still applies afterwards.
		if (!m_UnitDeckMover.IsEnd())
		{
			return;
		}
		// Checks run in a fixed priority: deck change, hold for details, return, then hero click.
		// Only the first raised flag acts.
		if (Singleton<TutorialManager>.GetInstance().IsTutorial())
		{
			if (m_bOnClickHero)
			{
				// The tutorial always edits the fifth slot (index 4 of HeroNumInDeck = 5),
				// treating it as empty through base id 0.
				m_BaseUnitID = 0L;
				m_CurHeroDeckPosition = 4;
				m_StateFuncs.SetState("heroSel");
			}
		}
		else if (m_bOnClickChangeDeck)
		{
			m_StateFuncs.SetState("changeDeck");
		}
		else if (m_bOnHoldHero)
		{
			m_BaseUnitID = m_UnitParty._SelectedHeroID;
			m_StateFuncs.SetState("detail");
		}
		else if (m_bOnClickReturn)
		{
			m_bOnClickReturn = false;
			// Guards against a second scene change while one is already under way.
			if (!Singleton<SceneManager>.GetInstance().isChangeScene)
			{
				m_StateFuncs.SetState("end");
				Singleton<SceneManager>.GetInstance().ChangeScene("Return");
			}
		}
		else if (m_bOnClickHero)
		{
			m_BaseUnitID = m_UnitParty._SelectedHeroID;
			m_CurHeroDeckPosition = m_UnitParty._SelectedIndex;
			m_CurrentDeckCtr.Close();
			m_StateFuncs.SetState("heroSel");
		}
	}

	private void State_Party_End()
	{
		if (m_goTutorialObj != null)
		{
			UnityEngine.Object.Destroy(m_goTutorialObj);
			m_goTutorialObj = null;
		}
	}

	private void State_ChangeDeck_Enter()
	{
		// Deck buttons are disabled while the selector is open. State_ChangeDeck_Leave enables
		// them again.
		m_CurrentDeckCtr.SetActiveButton(false);
		UnitSceneUtil.RefreshFooterMaquee(MAQUEE_DECK);
		m_DeckSelectCtr = UnitDeckSelectController.Create();
		// The selector's parent is looked up by name across the whole scene, not under this
		// object.
		GameObject parent = GameObject.Find("null_SelectDeck");
		WidgetUtil.Set.Parent(m_DeckSelectCtr.gameObject, parent);
		m_DeckSelectCtr.Init(m_CurDeckIdx);
		m_DeckSelectCtr.Open();
	}

	private void State_ChangeDeck()
	{
		if (m_bOnClickReturn)
		{
			m_StateFuncs.SetState("party");
		}
		else if (m_DeckSelectCtr.IsEnd())
		{
			// Only a different deck changes the index. State_Party_Init then reloads the party
			// view for it.
			if (m_CurDeckIdx != m_DeckSelectCtr._CurDeckIdx)
			{
				m_CurDeckIdx = m_DeckSelectCtr._CurDeckIdx;
				m_CurHeroDeckPosition = m_UnitParty._SelectedIndex;
			}
			m_StateFuncs.SetState("party");
		}
	}

	private void State_ChangeDeck_Leave()
	{
		m_CurrentDeckCtr.SetActiveButton(true);
		m_DeckSelectCtr.CloseAndDestroy();
		m_DeckSelectCtr = null;
	}

	private void State_Detail_Init()
	{
		ResetFlg();
		UnitDetailWindowController unitDetailWindowController = UnitDetailWindowController.Create();
		// The window's close callback refreshes the held icon and raises the return flag that
		// State_Detail polls.
		unitDetailWindowController.initialize(m_BaseUnitID, delegate
		{
			m_UnitParty.RefreshSelectedIcon();
			m_bOnClickReturn = true;
		});
		m_HeroDetailWindow = unitDetailWindowController.gameObject;
	}

	private void State_Detail()
	{
		if (m_bOnClickReturn)
		{
			// Returns to the state the details were opened from: party, otherwise heroSel.
			if (m_StateFuncs.GetOldStateName() == "party")
			{
				m_StateFuncs.SetState("party");
			}
			else
			{
				m_StateFuncs.SetState("heroSel");
			}
		}
	}

	private void State_Detail_End()
	{
		if (m_HeroDetailWindow != null)
		{
			UnityEngine.Object.Destroy(m_HeroDetailWindow);
			m_HeroDetailWindow = null;
		}
	}

	private void State_HeroSelect_Init()
	{
		ResetFlg();
		// The unit being replaced is passed as the ignored hero, and the picker stays in its wait
		// state until State_HeroSelect has seen the slide finish.
		m_UnitHeroSelectCtr.SetIgnoreHeroID(m_BaseUnitID);
		m_UnitHeroSelectCtr.SwitchStateToWait();
		foreach (HeroScrollList heroScrollList in m_pHeroScrollListArr)
		{
			UnitDeckScrollList unitDeckScrollList = (UnitDeckScrollList)heroScrollList;
			unitDeckScrollList._iCurrentDeckNo = m_CurDeckIdx;
		}
		// Example rules: an empty slot (id <= 0) hides the remove strip and cannot be held for
		// details. A deck's only member cannot be removed, so the strip is hidden but holding
		// still works. Otherwise both are allowed.
		if (m_BaseUnitID <= 0)
		{
			m_UnitHeroSelectCtr._DisactiveRemoveStrip = true;
			m_BeforeHeroStripCtr._EnableHoldCallback = false;
		}
		else if (IsSingleParty())
		{
			m_UnitHeroSelectCtr._DisactiveRemoveStrip = true;
			m_BeforeHeroStripCtr._EnableHoldCallback = true;
		}
		else
		{
			m_UnitHeroSelectCtr._DisactiveRemoveStrip = false;
			m_BeforeHeroStripCtr._EnableHoldCallback = true;
		}
		m_UnitHeroSelectCtr.RefreshScrollView();
		m_UnitHeaderCtr.PlayAndChangeName(SceneDefine.GetSceneTitle("UnitDeck", 1));
		UnitSceneUtil.RefreshFooterMaquee(MAQUEE_SELECT);
		// The slide runs only when coming from party. Returning from details finds the picker
		// already in place.
		if (m_StateFuncs.GetOldStateName() == "party")
		{
			m_UnitDeckMover.PlayForward(m_CurHeroDeckPosition);
		}
		if (!Singleton<TutorialManager>.GetInstance().IsTutorial())
		{
			UnitDataInfo unitDataByDataId = DataManager.user.GetUnitDataByDataId(m_BaseUnitID);
			m_BeforeHeroStripCtr.Refresh(unitDataByDataId);
		}
		else
		{
			// The tutorial shows a single fixed unit (TUTORIAL_ITEM_IDX) as the thing to tap,
			// instead of the normal list.
			UnitDeckIconController unitDeckIconController = UnitDeckIconController.Create();
			WidgetUtil.Set.Parent(unitDeckIconController.gameObject, m_NullTutorial, new Vector3(0f, -93f, 0f));
			unitDeckIconController.transform.localScale = new Vector3(0.93f, 0.93f, 1f);
			DramaManager.instance.SetLayerAndZ(unitDeckIconController.gameObject);
			m_goTutorialObj = unitDeckIconController.gameObject;
			UnitDataInfo unitDataInfo = DataManager.user.unit_info[TUTORIAL_ITEM_IDX];
			m_BeforeHeroStripCtr.Refresh();
			PlayerMstUnit playerUnit = DataManager.unit.GetPlayerUnit(unitDataInfo.unit_player_mst_id);
			unitDeckIconController.RefreshByMstInfo(playerUnit, 1, false);
			unitDeckIconController._EnableCallback = true;
			m_TutorialSubState.SetButton(unitDeckIconController, delegate
			{
				m_bOnClickHero = true;
			});
			m_TutorialSubState.Resume();
		}
	}

	/// <summary>
	/// Counts slots holding a positive unit id. Example: ids {12, 0, 0, 0, 0} give 1, so it returns
	/// true. A count of 0 logs a warning and returns false.
	/// </summary>
	private bool IsSingleParty()
	{
		DeckDataInfo deckDataInfo = DataManager.user.deck_info[m_CurDeckIdx];
		int num = 0;
		foreach (DeckUnitInfo deckUnitInfo in deckDataInfo.deck_unit_list)
		{
			if (deckUnitInfo.unit_player_data_id > 0)
			{
				num++;
			}
		}
		if (num <= 0)
		{
			Debug.LogWarning("Invalid Total number of Party member =" + num);
		}
		return num == 1;
	}

	private void State_HeroSelect()
	{
		if (m_iSubState == 0)
		{
			// While the slide runs, clicks and holds are discarded, not queued. When it ends the
			// picker switches to list mode and input is read.
			m_bOnClickHero = false;
			m_bOnHoldHero = false;
			if (m_UnitDeckMover.IsEnd())
			{
				m_iSubState++;
				m_UnitHeroSelectCtr.SwitchStateToList();
			}
		}
		else if (m_iSubState == 1)
		{
			if (Singleton<TutorialManager>.GetInstance().IsTutorial())
			{
				if (m_bOnClickHero)
				{
					// Any tutorial click places the fixed tutorial unit, whichever icon was
					// tapped, then waits for the server.
					UnitDataInfo unitDataInfo = DataManager.user.unit_info[TUTORIAL_ITEM_IDX];
					m_ChangeUnitID = unitDataInfo.unit_player_data_id;
					changeDeckUnit(m_ChangeUnitID);
					m_StateFuncs.SetState("tutWaitHttp");
				}
			}
			else if (m_bOnClickReturn)
			{
				m_StateFuncs.SetState("party");
			}
			else if (m_bOnHoldHero)
			{
				m_StateFuncs.SetState("detail");
			}
			else if (m_bOnClickHero)
			{
				m_ChangeUnitID = m_UnitHeroSelectCtr._SelectedHeroID;
				// Picking the remove strip empties the slot (unit id 0). Otherwise the picked unit
				// is placed, swapping with the base unit if it was already in the deck.
				if (UnitSceneUtil.IsRemoveStrip(m_ChangeUnitID))
				{
					changeDeckUnit(0L);
				}
				else
				{
					changeDeckUnit(m_ChangeUnitID);
				}
				m_StateFuncs.SetState("party");
			}
		}
	}

	private void State_HeroSelect_End()
	{
		if (m_goTutorialObj != null)
		{
			UnityEngine.Object.Destroy(m_goTutorialObj);
			m_goTutorialObj = null;
		}
		// Puts the picker back into its wait state so it ignores input while another state is
		// active.
		m_UnitHeroSelectCtr.SwitchStateToWait();
	}

	private void State_TutWaitHttp_Init()
	{
		ResetFlg();
		// Cleared first so State_TutWaitHttp waits for this request's answer.
		m_HttpUpdateDeckRes = null;
		HttpUpdateDeckReq httpUpdateDeckReq = new HttpUpdateDeckReq();
		DeckDataInfo deckDataByDeckNo = DataManager.user.GetDeckDataByDeckNo(0);
		UnitDataInfo unitDataInfo = DataManager.user.unit_info[TUTORIAL_ITEM_IDX];
		// Puts the tutorial unit into slot 4 of deck number 0 locally before sending all decks to
		// the server.
		deckDataByDeckNo.deck_unit_list[4].unit_player_data_id = unitDataInfo.unit_player_data_id;
		httpUpdateDeckReq.deck_info = DataManager.user.deck_info;
		httpUpdateDeckReq.last_deck_data_id = deckDataByDeckNo.deck_data_id;
		WebAPIRequest.Request<HttpUpdateDeckRes>("tutorial/update_deck", httpUpdateDeckReq, delegate(WebAPIResponseBase response)
		{
			m_HttpUpdateDeckRes = response as HttpUpdateDeckRes;
			if (!m_HttpUpdateDeckRes.IsOk())
			{
				Debug.Log("----- TutorialupdateUserDeck Fail!! -----");
				WebAPIResultHandle.Handle(m_HttpUpdateDeckRes);
			}
			else
			{
				Debug.Log("----- TutorialupdateUserDeck OK -----");
				// On success the server's decks replace local data and the tutorial moves on. On
				// failure WebAPIResultHandle handles the result and State_TutWaitHttp moves to
				// "error".
				DataManager.user.deck_info = m_HttpUpdateDeckRes.deck_info;
				DataManager.user.last_deck_data_id = m_HttpUpdateDeckRes.last_deck_data_id;
				Singleton<TutorialManager>.GetInstance().NextStep();
			}
		});
	}

	private void State_TutWaitHttp()
	{
		if (m_HttpUpdateDeckRes != null)
		{
			if (m_HttpUpdateDeckRes.IsOk())
			{
				m_StateFuncs.SetState("tutWaitResLoad");
			}
			else
			{
				m_StateFuncs.SetState("error");
			}
		}
	}

	private void State_TutWaitResLoad_Init()
	{
		ResetFlg();
		// Requests the party's resources for the new deck. State_TutWaitResLoad waits until
		// ResourceManager reports no pending request.
		UnitFactory.RequestParty();
	}

	private void State_TutWaitResLoad()
	{
		if (!Singleton<ResourceManager>.GetInstance().IsDataRequest())
		{
			m_StateFuncs.SetState("tutWaitBattle");
		}
	}

	private void State_TutWaitClickBattle_Init()
	{
		ResetFlg();
		// Restores the party layout (slide back, deck panel open), then shows a battle footer
		// button whose click raises m_bOnClickReturn.
		m_UnitParty.RefreshDeckInfo(m_CurDeckIdx);
		m_UnitHeaderCtr.PlayAndChangeName(SceneDefine.GetSceneTitle("UnitDeck"));
		m_CurrentDeckCtr.Open();
		m_UnitDeckMover.PlayBack();
		TutorialFooterBtnController tutorialFooterBtnController = TutorialFooterBtnController.Create(TutorialFooterBtnController.Type.Footer);
		tutorialFooterBtnController.Refresh(TutorialFooterBtnController.FooterType.Battle);
		m_goTutorialObj = tutorialFooterBtnController.gameObject;
		tutorialFooterBtnController._ButtonSE = eSound.BUTTON_2;
		m_TutorialSubState.SetButton(tutorialFooterBtnController, delegate
		{
			m_bOnClickReturn = true;
		});
		m_TutorialSubState.Resume();
	}

	private void State_TutWaitClickBattle()
	{
		// The battle click is acted on only after the slide back has finished.
		if (!m_UnitDeckMover.IsEnd())
		{
			return;
		}
		if (m_bOnClickReturn)
		{
			if (m_goTutorialObj != null)
			{
				UnityEngine.Object.Destroy(m_goTutorialObj);
				m_goTutorialObj = null;
			}
			// Clears the tutorial drama before leaving for the field scene.
			DramaManager.Delete();
			m_StateFuncs.SetState("end");
			Singleton<SceneManager>.GetInstance().ChangeScene("FieldTop");
		}
	}

	private void State_TutWaitClickBattle_End()
	{
		m_CurrentDeckCtr.gameObject.SetActive(false);
	}

	private void OnClickChangeDeck()
	{
		// Raises the flag State_Party polls to open the deck selector.
		m_bOnClickChangeDeck = true;
	}

	/// <summary>
	/// Writes unitID into slot m_CurHeroDeckPosition of the current deck and recomputes happiness.
	/// If the unit already sits in another slot, that slot receives m_BaseUnitID, so the two swap.
	/// Example: ids [10, 20, 30, 0, 0], base 10 at slot 0, choose 30: slot 2 becomes 10, slot 0
	/// becomes 30, giving [30, 20, 10, 0, 0]. A unit not in the deck only fills the slot. unitID 0
	/// skips the search and empties the slot.
	/// </summary>
	private void changeDeckUnit(long unitID)
	{
		DeckDataInfo deckDataInfo = DataManager.user.deck_info[m_CurDeckIdx];
		if (unitID != 0L)
		{
			int num = -1;
			for (int i = 0; i < deckDataInfo.deck_unit_list.Length; i++)
			{
				DeckUnitInfo deckUnitInfo = deckDataInfo.deck_unit_list[i];
				if (deckUnitInfo.unit_player_data_id == unitID)
				{
					num = i;
				}
			}
			if (num >= 0)
			{
				deckDataInfo.deck_unit_list[num].unit_player_data_id = m_BaseUnitID;
			}
		}
		deckDataInfo.deck_unit_list[m_CurHeroDeckPosition].unit_player_data_id = unitID;
		m_CurDeckHappiness = deckDataInfo.GetHappiness();
	}

	/// <summary>
	/// Runs before the next scene loads. With no edits it ends at once. Otherwise it sends every
	/// deck plus the current deck's id, and on success adopts the server's decks and waits for
	/// party resources to reload. A failed answer goes to WebAPIResultHandle.
	/// </summary>
	private IEnumerator ChangeCoroutine()
	{
		DeckTmpInfo deckTmpInfo = new DeckTmpInfo();
		deckTmpInfo.deck_info = DataManager.user.deck_info;
		deckTmpInfo.last_deck_data_id = DataManager.user.deck_info[m_CurDeckIdx].deck_data_id;
		if (deckTmpInfo.CheckModyfied(m_tmp_deck_info))
		{
			HttpUpdateDeckRes updateDeckResponse = null;
			HttpUpdateDeckReq updateDeckRequest = new HttpUpdateDeckReq();
			updateDeckRequest.deck_info = DataManager.user.deck_info;
			updateDeckRequest.last_deck_data_id = DataManager.user.deck_info[m_CurDeckIdx].deck_data_id;
			WebAPIRequest.Request<HttpUpdateDeckRes>("deck/update", updateDeckRequest, delegate(WebAPIResponseBase response)
			{
				updateDeckResponse = response as HttpUpdateDeckRes;
			});
			// Polls every frame until the request callback has stored a response.
			while (updateDeckResponse == null)
			{
				yield return 0;
			}
			if (!updateDeckResponse.IsOk())
			{
				WebAPIResultHandle.Handle(updateDeckResponse);
			}
			else
			{
				Debug.Log("----- updateUserDeck OK -----");
				DataManager.user.deck_info = updateDeckResponse.deck_info;
				DataManager.user.last_deck_data_id = updateDeckResponse.last_deck_data_id;
				UnitFactory.RequestParty();
				while (Singleton<ResourceManager>.GetInstance().IsDataRequest())
				{
					yield return 0;
				}
			}
		}
	}
}
