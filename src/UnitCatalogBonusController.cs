/*
 * Drives a two-tab panel that lists catalog rewards and the history of received rewards, 20
 * entries per page. Awake builds the lists and a StateFuncs machine with idle, bonus, log and end
 * states; Init sets the pager row count and the get callback; Refresh rebuilds the data from
 * DataManager and enters the bonus state. Update advances the machine every frame, and the tab and
 * page handlers only set flags that the current state function consumes on a later Update.
 * Choosing a reward moves to the end state, copies the selected ID into _PresentID, then calls the
 * callback given to Init.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class UnitCatalogBonusController : MonoBehaviour
{
	private const int ROW_MAX = 20;
	private const string ST_Idle = "idle";
	private const string ST_Bonus = "bonus";
	private const string ST_Log = "log";
	private const string ST_End = "end";

	/// <summary>
	/// Mode values double as indices into m_CheckBoxArr, so the bonus tab's checkbox must come
	/// first among the child checkboxes.
	/// </summary>
	private enum Mode
	{
		Bonus,
		Log,
	}
	private Mode m_eMode;

	UICheckbox[] m_CheckBoxArr;

	/* StateFrag */
	bool m_bOnClickTab;
	bool m_bOnClickPage;

	StateFuncs m_StateFuncs;

	/* Component */
	public UnitPresentStripScrollList m_PresentStripScrollList;
	public CatalogBonusHistoryStripScrollList m_HistoryStripScrollList;
	public Pager m_Pager;
	public UILabel m_labelNoLog;

	public int _PresentID
	{
		get;
		private set;
	}

	/* Data */
	private List<CatalogBonusUserInfo> m_BonusList;
	private List<CatalogBonusUserInfo> m_LogList;

	/* functions */
	System.Action m_OnClickGet;

	/// <summary>
	/// Both lists start hidden; a state's init function shows the one it uses.
	/// </summary>
	public void Init( System.Action callbackGet )
	{
		m_eMode = Mode.Bonus;

		m_Pager._RowMax = UnitCatalogBonusController.ROW_MAX;
		m_OnClickGet = callbackGet;

		m_PresentStripScrollList.Init( this.OnClickGet );
		m_HistoryStripScrollList.gameObject.SetActive( false );
		m_PresentStripScrollList.gameObject.SetActive( false );
	}

	/// <summary>
	/// The bonus list is the user's bonus entries followed by a placeholder, with data id 0, for
	/// every master bonus that appears in neither those entries nor the history. For example,
	/// master IDs 1–4, user entries {2} and history {3} give 2, then 1 and 4 as placeholders.
	/// </summary>
	public void Refresh()
	{

		CatalogBonusUserInfo[] logArr = DataManager.user.catalog_bonus_history;
		m_LogList.Clear();
		m_LogList.AddRange( logArr );

		m_BonusList.Clear();
		m_BonusList.AddRange( DataManager.user.catalog_bonus_info );

		var bonusAllList = new List<CatalogBonusInfo>( DataManager.catalog.catalog_bonus_list );
		foreach( var p in m_BonusList )
		{
			var bonusInfo = p;
			bonusAllList.RemoveAll( p2 => p2.catalog_bonus_mst_id == bonusInfo.catalog_bonus_mst_id );
		}

		var user_catalog_bonus_history = DataManager.user.catalog_bonus_history;
		foreach( var p in user_catalog_bonus_history )
		{
			var logInfo = p;
			bonusAllList.RemoveAll( p2 => p2.catalog_bonus_mst_id == logInfo.catalog_bonus_mst_id );
		}

		foreach( var bonusInfo in bonusAllList )
		{
			var addInfo = new CatalogBonusUserInfo();
			addInfo.catalog_bonus_data_id = 0;
			addInfo.catalog_bonus_mst_id = bonusInfo.catalog_bonus_mst_id;

			m_BonusList.Add( addInfo );
		}

		// Refresh always returns to the bonus tab, checking its box and selecting the state whose
		// init is State_Bonus_Init.
		m_eMode = Mode.Bonus;
		m_CheckBoxArr[(int)Mode.Bonus].isChecked = true;
		m_StateFuncs.SetState( UnitCatalogBonusController.ST_Bonus );
	}

	void Awake()
	{
		// Passing true also collects checkboxes on inactive children.
		m_CheckBoxArr = GetComponentsInChildren<UICheckbox>( true );

		m_StateFuncs = new StateFuncs();
		m_StateFuncs.Add(
			new StateFuncs.Elem( UnitCatalogBonusController.ST_Idle )
		);
		m_StateFuncs.Add(
			new StateFuncs.Elem(
				UnitCatalogBonusController.ST_Bonus,
				State_Bonus,
				State_Bonus_Init,
				State_Bonus_End
			)
		);
		m_StateFuncs.Add(
			new StateFuncs.Elem(
				UnitCatalogBonusController.ST_Log,
				State_Log,
				State_Log_Init,
				State_Log_End
			)
		);
		m_StateFuncs.Add(
			new StateFuncs.Elem( UnitCatalogBonusController.ST_End )
		);
		// The idle state has no functions, so nothing runs until Refresh selects the bonus state.
		m_StateFuncs.SetState( UnitCatalogBonusController.ST_Idle );


		m_BonusList = new List<CatalogBonusUserInfo>();
		m_LogList = new List<CatalogBonusUserInfo>();
	}

	void Update()
	{
		m_StateFuncs.Update();
	}

	private void CreateBonusScrollList()
	{
		{
			var bonusList = m_BonusList;
			// For example, 45 entries on page index 2 give idxBegin 40; 40 + 20 is not below 45,
			// so num is 5 and entries 40–44 are shown. With 0 entries on page 0, num is 0 and the
			// page is empty.
			int idxBegin = UnitCatalogBonusController.ROW_MAX * m_Pager._CurPageIdx;
			int num = (idxBegin + UnitCatalogBonusController.ROW_MAX < bonusList.Count)
			? UnitCatalogBonusController.ROW_MAX
			: (bonusList.Count - idxBegin);

			var bonusListPage = bonusList.GetRange( idxBegin, num );

			m_PresentStripScrollList.CreateList( bonusListPage );
		}
	}
	private void CreateLogScrollList()
	{
		{
			var logList = m_LogList;
			// Uses the same page slicing as CreateBonusScrollList, applied to the history list.
			int idxBegin = UnitCatalogBonusController.ROW_MAX * m_Pager._CurPageIdx;
			int num = (idxBegin + UnitCatalogBonusController.ROW_MAX < logList.Count)
			? UnitCatalogBonusController.ROW_MAX
			: (logList.Count - idxBegin);

			var logListPage = logList.GetRange( idxBegin, num );

			m_HistoryStripScrollList.CreateList( logListPage );
		}
	}
	private void ResetFlg()
	{
		m_bOnClickTab = false;
		m_bOnClickPage = false;
	}


	void State_Bonus_Init()
	{
		// Clearing the flags first keeps a click made in the other tab from being acted on in this
		// one.
		ResetFlg();

		m_Pager.Reset();
		// The pager is re-initialised with this list's count, so page numbers match the 20-row
		// slices.
		m_Pager.Initialize( gameObject, m_BonusList.Count );

		m_PresentStripScrollList.gameObject.SetActive( true );
		CreateBonusScrollList();

		UnitSceneUtil.RefreshFooterMaquee( UnitCatalogSceneController.MAQUEE_BONUS );
		if( m_BonusList.Count >= 1 ) {
			m_labelNoLog.cachedGameObject.SetActive( false );
		}
		else {
			m_labelNoLog.cachedGameObject.SetActive( true );
			m_labelNoLog.text = "現在図鑑報酬には何もありません";
		}

	}
	void State_Bonus()
	{

		// A tab click leaves for the log state at once; a page click rebuilds only the current
		// page from the pager's index and then clears the flag.
		if( m_bOnClickTab )
		{
			m_StateFuncs.SetState( UnitCatalogBonusController.ST_Log );
			return;
		}

		if( m_bOnClickPage )
		{
			m_bOnClickPage = false;
			CreateBonusScrollList();
			return;
		}

	}
	void State_Bonus_End()
	{

		m_PresentStripScrollList.gameObject.SetActive( false );

	}

	void State_Log_Init()
	{
		// As in State_Bonus_Init, stale flags are cleared and the pager is re-initialised, this
		// time with the history count.
		ResetFlg();

		m_Pager.Reset();
		m_Pager.Initialize( gameObject, m_LogList.Count );

		m_HistoryStripScrollList.gameObject.SetActive( true );
		CreateLogScrollList();


		UnitSceneUtil.RefreshFooterMaquee( UnitCatalogSceneController.MAQUEE_LOG );
		if( m_LogList.Count >= 1 ) {
			m_labelNoLog.cachedGameObject.SetActive( false );
		}
		else {
			m_labelNoLog.cachedGameObject.SetActive( true );
			m_labelNoLog.text = "受け取り履歴には何もありません";
		}
	}
	void State_Log()
	{

		// Mirrors State_Bonus with the target tabs swapped.
		if( m_bOnClickTab )
		{
			m_StateFuncs.SetState( UnitCatalogBonusController.ST_Bonus );
			return;
		}

		if( m_bOnClickPage )
		{
			m_bOnClickPage = false;
			CreateLogScrollList();
			return;
		}

	}
	void State_Log_End()
	{

		m_HistoryStripScrollList.gameObject.SetActive( false );

	}

	/// <summary>
	/// Only the call with true acts; the new mode comes from whether the bonus checkbox is checked,
	/// and clicking the tab already shown changes nothing.
	/// </summary>
	private void OnClickActivateBonusTab( bool b )
	{
		if( b )
		{
			var newMode = m_CheckBoxArr[(int)Mode.Bonus].isChecked ? Mode.Bonus : Mode.Log;
			if( m_eMode != newMode ) {
				Singleton<SoundManager>.GetInstance().PlaySE( eSound.BUTTON_5 );
				m_eMode = newMode;
				m_bOnClickTab = true;
			}
		}
	}
	private void OnClickGet()
	{
		// Entering the end state first stops tab and page handling before the owner's callback
		// runs.
		m_StateFuncs.SetState( UnitCatalogBonusController.ST_End );

		_PresentID = m_PresentStripScrollList._SelectedPresentID;

		if( m_OnClickGet != null ) {
			m_OnClickGet();
		}
	}

	/// <summary>
	/// The page index itself lives in m_Pager; NextPage and PrevPage only request a rebuild of the
	/// current page.
	/// </summary>
	private void NextPage()
	{
		m_bOnClickPage = true;
	}

	private void PrevPage()
	{
		m_bOnClickPage = true;
	}

}
