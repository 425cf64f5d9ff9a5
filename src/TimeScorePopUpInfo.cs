/*
 * Shows a popup listing the user's time-score records in three tabs (all, solo, multi), one page
 * at a time. Create instantiates the prefab, takes over the back button and starts ReloadSetting
 * for the first tab; tab clicks and page turns rerun ReloadSetting, which clears the old grid,
 * sorts the records into per-tab dictionaries on its first run and builds list entries for the
 * pager's current range. m_tab_type names the displayed tab and changes only at the end of each
 * reload. Closing plays the tween backwards, restores the saved back callback and destroys the
 * popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ApePlugin;

public class TimeScorePopUpInfo : MonoBehaviour
{
	/// <summary>
	/// All shares value 0 with Min, so tab index i maps to All + i and the Min cases below serve
	/// the all tab.
	/// </summary>
	private enum eTabType
	{
		Min = 0,

		All = eTabType.Min,
		Solo,
		Multi,

		Max,
	}

	/*--------Variable--------*/

	public UITweener m_tw;
	public GameObject m_close_btn;
	public UILabel m_state_label;

	public UILabel m_lbl_loading;
	public UILabel m_lbl_empty;

	private RecordTimeInfo[] m_record_info = null;

	/// <summary>
	/// Keys run from 0 to n-1 in record order and are filled once per popup, so pager indexes can
	/// be used directly as keys.
	/// </summary>
	private Dictionary<int, RecordTimeInfo> m_all_record_list = new Dictionary<int, RecordTimeInfo> ();
	private Dictionary<int, RecordTimeInfo> m_solo_record_list = new Dictionary<int, RecordTimeInfo> ();
	private Dictionary<int, RecordTimeInfo> m_multi_record_list = new Dictionary<int, RecordTimeInfo> ();

	public UIGrid m_grid_all;
	public UIGrid m_grid_solo;
	public UIGrid m_grid_multi;

	public GameObject m_scroll_all;
	public GameObject m_scroll_solo;
	public GameObject m_scroll_multi;

	private GameObject m_parent_panel;

	/// <summary>
	/// False until the first reload completes; tab clicks are ignored before then.
	/// </summary>
	private bool m_Init = false;

	private eTabType m_tab_type;

	public UICheckbox[] m_tab_list;

	public Pager m_Pager;
	/// <summary>
	/// Set after the first split into the three dictionaries, so later reloads reuse them.
	/// </summary>
	private bool m_is_cnt_init;

	/*--------初期化--------*/
	private void Awake()
	{
		m_lbl_loading.gameObject.SetActive (false);
		m_lbl_empty.gameObject.SetActive (false);

		// The opening tween starts here; Create then launches the first load.
		DispModePopup (true);
	}

	// Use this for initialization
	private IEnumerator Start()
	{
		m_Pager._RowMax = Pager.ROW_MAX;

		yield break;
	}

	private System.Action m_android_back_callback;

	public static TimeScorePopUpInfo Create( GameObject parent )
	{
		GameObject t_prefab = Resources.Load("2D/Prefab/Ranking/TimeScorePopUp") as GameObject;
		GameObject t_obj = NGUITools.AddChild( parent, t_prefab );
		TimeScorePopUpInfo t_instance = t_obj.GetComponent<TimeScorePopUpInfo>();

		// The previous back callback is kept and reinstalled when the popup finishes closing.
		t_instance.m_android_back_callback = ButtonInterface.GetBackBtnCallback();
		ButtonInterface.SetBackBtnCallback(t_instance.OnClickClose);

		SoundManager t_sound_manager = Singleton<SoundManager>.GetInstance();
		t_sound_manager.PlaySE(eSound.WINDOW_OPEN01);
		t_instance.m_parent_panel = parent;

		{
			t_instance.m_lbl_loading.gameObject.SetActive(true);
			t_instance.StartCoroutine(t_instance.ReloadSetting(eTabType.Min));
		}

		return t_instance;
	}

	/*--------アイコンが押された時の処理--------*/
	private void OnClickActivateTabProfile()
	{
		if( m_Init == false )
		{
			return;
		}
		/*--------アイコンが押された判定--------*/
		eTabType t_tab = m_tab_type;
		// The first checked box gives the tab; if none is checked or it matches the current tab,
		// no reload happens.
		for (int i = 0; i < m_tab_list.Length; i++)
		{
			UICheckbox checkbox = m_tab_list[i];

			if (checkbox.isChecked)
			{
				t_tab = (eTabType)( (int)eTabType.All + i );
				break;
			}
		}

		if (t_tab != m_tab_type)
		{
			//クリックした音を再生
			SoundManager soundManager = Singleton<SoundManager>.GetInstance();
			soundManager.PlaySE(eSound.BUTTON_5);

			m_Pager.Reset();
			StartCoroutine(ReloadSetting(t_tab));
		}
	}


	/*--------ページ送り--------*/
	private void NextPage()
	{
		// Page buttons reload the same tab; the new range comes from m_Pager's start and end
		// values.
		StartCoroutine( ReloadSetting( m_tab_type ) );
	}
	/*--------ページ送り--------*/

	/*--------ページ戻し--------*/
	private void PrevPage()
	{
		StartCoroutine( ReloadSetting( m_tab_type ) );
	}
	/*---------ページ戻し--------*/


	/*--------コルーチン処理--------*/
	private IEnumerator ReloadSetting(eTabType tab_type)
	{
		// The input mask and disabled tab colliders block further clicks while the list is
		// rebuilt; both are lifted at the end.
		Menu.ReqSetEnableMask( true );

		m_lbl_empty.gameObject.SetActive (false);

		m_scroll_all.SetActive (false);
		m_scroll_solo.SetActive (false);
		m_scroll_multi.SetActive (false);

		foreach( UICheckbox cb in m_tab_list )
		{
			cb.GetComponent<Collider>().enabled = false;
		}

		yield return new WaitForSeconds( 0.1f );

		UIDraggablePanel dgPanel = m_scroll_all.GetComponent<UIDraggablePanel>();

		switch( tab_type )
		{
		case eTabType.Solo:
			dgPanel = m_scroll_solo.GetComponent<UIDraggablePanel>();
			break;
		case eTabType.Multi:
			dgPanel = m_scroll_multi.GetComponent<UIDraggablePanel>();
			break;
		}

		dgPanel.currentMomentum = Vector3.zero;
		dgPanel.DisableSpring();

		Vector3 pos = dgPanel.transform.localPosition;
		// After momentum and spring are cleared, moving by the negated local position brings the
		// scroll panel back to its origin.
		pos *= -1;

		dgPanel.MoveRelative( pos );


		// Clearing uses m_tab_type, which still names the tab shown before, so the old entries are
		// removed; the loop waits until the destruction has taken effect.
		DestroyGridChild();
		
		while (GetGrid().transform.childCount != 0)
		{
			yield return 0;
		}
		ScrollReset (tab_type);

		yield return new WaitForSeconds( 0.1f );

		// タイムスコアの情報
		m_record_info = DataManager.user.record_time_info;
		if (m_record_info != null && m_record_info.Length > 0)
		{
			Dictionary<int, QuestInfo> start_quest_list = DataManager.field.GetTimeScoreQuest ();

			if( m_is_cnt_init == false )
			{
				int solo_idx = 0;
				int multi_idx = 0;
				int all_idx = 0;

				// Records whose quest is not in the time-score list are logged and skipped, so
				// they appear in no tab; each kept record goes to the all list and to either solo
				// or multi.
				for( int i = 0; i < m_record_info.Length; i++ )
				{
					QuestInfo questMst = null;

					if( start_quest_list.ContainsKey( m_record_info[i].quest_mst_id ) == true )
					{
						questMst = start_quest_list[m_record_info[i].quest_mst_id];
					}

					if (questMst == null)
					{
						Debug.LogWarning(" TimeScore quest mst is null : mst_id -> " + m_record_info[i].quest_mst_id );
						continue;
					}
					if( questMst.is_multi == true )
					{
						m_multi_record_list.Add(multi_idx, m_record_info[i]);
						multi_idx++;
					}
					else
					{
						m_solo_record_list.Add(solo_idx, m_record_info[i]);
						solo_idx++;
					}

					m_all_record_list.Add (all_idx, m_record_info[i]);
					all_idx++;
				}

				m_is_cnt_init = true;
			}

			switch( tab_type )
			{
			case eTabType.Min:
				m_Pager.Initialize(this.gameObject, m_all_record_list.Count);
				break;
			case eTabType.Solo:
				m_Pager.Initialize(this.gameObject, m_solo_record_list.Count);
				break;
			case eTabType.Multi:
				m_Pager.Initialize(this.gameObject, m_multi_record_list.Count);
				break;
			}

			int index = 0;
			// index counts from 0 within the page and is passed to each entry, while i is the
			// dictionary key.
			int start = m_Pager.getStartPage();
			int end = m_Pager.getEndPage();

			for (int i = start; i < end; ++i, ++index)
			{
				switch( tab_type )
				{
				case eTabType.Min:
					if( m_all_record_list[i] != null && start_quest_list.ContainsKey( m_all_record_list[i].quest_mst_id ) == true )
					{
						TimeScoreListInfo.Create (index, m_all_record_list[i], start_quest_list[m_all_record_list[i].quest_mst_id], m_grid_all.gameObject,
						                          delegate(QuestInfo callback) {
							// Tapping an entry opens the friend ranking for that quest under the
							// popup's parent.
							FriendRankingPopUpInfo.Create( callback, m_parent_panel );
						});
					}
					break;

				case eTabType.Solo:
					if( m_solo_record_list[i] != null && start_quest_list.ContainsKey( m_all_record_list[i].quest_mst_id ) == true )
					{
						TimeScoreListInfo.Create (index, m_solo_record_list[i], start_quest_list[m_solo_record_list[i].quest_mst_id], m_grid_solo.gameObject,
						                          delegate(QuestInfo callback) {
							FriendRankingPopUpInfo.Create( callback, m_parent_panel );
						});
					}
					break;

				case eTabType.Multi:
					if( m_multi_record_list[i] != null && start_quest_list.ContainsKey( m_multi_record_list[i].quest_mst_id ) == true )
					{
						TimeScoreListInfo.Create (index, m_multi_record_list[i], start_quest_list[m_multi_record_list[i].quest_mst_id], m_grid_multi.gameObject,
						                          delegate(QuestInfo callback) {
							FriendRankingPopUpInfo.Create( callback, m_parent_panel );
						});
					}
					break;
				}
			}

			switch( tab_type )
			{
			case eTabType.Min:
				m_grid_all.repositionNow = true;
				break;
			case eTabType.Solo:
				m_grid_solo.repositionNow = true;
				break;
			case eTabType.Multi:
				m_grid_multi.repositionNow = true;
				break;
			}
		}

		yield return new WaitForSeconds( 0.1f );

		// Only the chosen tab's scroll view is turned back on.
		m_scroll_all.SetActive (tab_type == eTabType.Min);
		m_scroll_solo.SetActive (tab_type == eTabType.Solo);
		m_scroll_multi.SetActive (tab_type == eTabType.Multi);

		UpdateAlertText (tab_type);

		foreach( UICheckbox cb in m_tab_list )
		{
			cb.GetComponent<Collider>().enabled = true;
		}

		m_Init = true;
		m_lbl_loading.gameObject.SetActive(false);

		Menu.ReqSetEnableMask( false );

		// Recorded last, so throughout the reload GetGrid and DestroyGridChild still refer to the
		// previously shown tab.
		m_tab_type = tab_type;
	}

	// アラート表示更新
	private void UpdateAlertText( eTabType tab_type )
	{
		switch( tab_type )
		{
			case eTabType.Min:
				// The all tab counts as empty when solo and multi together hold no records.
				m_lbl_empty.gameObject.SetActive( m_multi_record_list.Count + m_solo_record_list.Count <= 0 );
				break;
			case eTabType.Solo:
				m_lbl_empty.gameObject.SetActive( m_solo_record_list.Count <= 0 );
				break;
			case eTabType.Multi:
				m_lbl_empty.gameObject.SetActive( m_multi_record_list.Count <= 0 );
				break;
		}
	}

	// スクロールリセット
	private void ScrollReset( eTabType tab_type )
	{
		switch( tab_type )
		{
			case eTabType.Min:
				m_scroll_all.transform.localPosition = new Vector3(0f, -100f, -10f);
				// NGUI clipRange holds centre x and y, then width and height: a 600 by 855 area
				// centred 43 units up.
				m_scroll_all.GetComponent<UIPanel>().clipRange = new Vector4(0f, 43f, 600f, 855f);
				break;

			case eTabType.Solo:
				m_scroll_solo.transform.localPosition = new Vector3(0f, -100f, -10f);
				m_scroll_solo.GetComponent<UIPanel>().clipRange = new Vector4(0f, 43f, 600f, 855f);
				break;

			case eTabType.Multi:
				m_scroll_multi.transform.localPosition = new Vector3(0f, -100f, -10f);
				m_scroll_multi.GetComponent<UIPanel>().clipRange = new Vector4(0f, 43f, 600f, 855f);
				break;
		}
	}

	// グリッドの取得
	private UIGrid GetGrid()
	{
		UIGrid grid = null;

		switch( m_tab_type )
		{
			case eTabType.Min:
				grid = m_grid_all;
				break;
			case eTabType.Solo:
				grid = m_grid_solo;
				break;
			case eTabType.Multi:
				grid = m_grid_multi;
				break;
		}

		return grid;
	}

	// グリッド内の子オブジェクトの開放
	private void DestroyGridChild()
	{
		UIGrid grid = null;

		switch( m_tab_type )
		{
			case eTabType.Min:
				grid = m_grid_all;
				break;
			case eTabType.Solo:
				grid = m_grid_solo;
				break;
			case eTabType.Multi:
				grid = m_grid_multi;
				break;
		}

		// ReloadSetting waits after this until the grid's child count reaches zero.
		WidgetUtil.Destroy.Children( grid.gameObject );
	}


	public void OnClickClose()
	{
		DispModePopup (false);
	}

	// 表示調整
	private void DispModePopup( bool b_disp )
	{
		// While the tween is running, a new open or close request is ignored.
		if( m_tw.enabled == true )
		{
			return;
		}

		m_tw.Play( b_disp );
		// Only the closing tween ends with the close sound, restoring the back button and
		// destroying the popup.
		m_tw.onFinished = delegate(UITweener result) {
			if( !b_disp )
			{
				SoundManager soundManager = Singleton<SoundManager>.GetInstance();
				soundManager.PlaySE(eSound.WINDOW_CLOSE);

				ButtonInterface.SetBackBtnCallback( m_android_back_callback );

				Destroy( this.gameObject );
			}
		};
	}
}
