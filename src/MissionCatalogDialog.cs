/*
 * Runs the two-tab mission list dialog, with normal and event tabs. Create instantiates it and
 * swaps in its own back-button handler; Setup fetches missions from MissionDataManager, while
 * OpenDialog takes a ready list. Each row is a MissionCatalogInfo whose callbacks route into
 * DispDetail, StartSuccessEvent and StartError. Update polls the tab index each frame and keeps
 * the selected row's detail open. Completion coroutines animate rows out and in behind an input
 * mask, and close only ends in OnFinishTweenScale, which restores the earlier back handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ApePlugin;

public class MissionCatalogDialog : MonoBehaviour
{
	// pivot type of mission list
	private enum eMissionTab
	{
		Normal,
		Event,
	}

	/// <summary>
	/// Fallback banner resource name, used when the home data has no mission banner.
	/// </summary>
	private const string m_strBanner = "mission_banner";
	
	public UIPanel m_pnlDetail;
	public MissionCatalogDetail m_Detail;
	public Transform m_trsReward = null;

	private UIWindowAnimation	m_WindowAnime;
	public UIWindowAnimation windowAnime
	{
		get { return m_WindowAnime; }
	}

	public TabController m_Tab;
	[Header("Normal")]
	public GameObject	m_NormalRoot;
	public UIPanel		m_NormalPanel;
	public UIGrid 		m_NormalGrid;
	public UISprite		m_NormalBadge;
	public UILabel		m_lblTotalNum;

	[Header("Event")]
	public GameObject	m_EventRoot;
	public UIPanel		m_EventPanel;
	public UIGrid 		m_EventGrid;
	public UISprite 	m_EventBadge;
	public UITexture	m_EventBanner;
	/// <summary>
	/// Holds the last Mission-type banner found in SetEventTab; OnClickBanner does nothing while it
	/// is null.
	/// </summary>
	private BannerInfo	m_EventBannerInfo;
	public GameObject	m_EventMask;
	public GameObject	m_EventNewIcon;

	/// <summary>
	/// The back handler that was active before this dialog took over, put back in
	/// OnFinishTweenScale.
	/// </summary>
	private System.Action	m_android_back_callback;
	/// <summary>
	/// Called after the close animation, once the back handler is restored.
	/// </summary>
	private System.Action	m_callback;

	private List<daMission> m_NormalMissionAll = new List<daMission>();
	private List<daMission> m_EventMission = new List<daMission>();

	/// <summary>
	/// Tab state from the previous frame; Update compares it with the tab controller to detect a
	/// switch.
	/// </summary>
	private bool m_bEventTab = false;
	private bool m_bDispDetail = false;

	/// <summary>
	/// The row whose detail is shown, or null when none is selected.
	/// </summary>
	[SerializeField]
	private MissionCatalogInfo	m_MissionInfo = null;

	public static MissionCatalogDialog Create(GameObject parent, System.Action callback)
	{
		GameObject prefab = Resources.Load("2D/Prefab/Home/MissionCatalogDialog") as GameObject;
		GameObject obj = NGUITools.AddChild(parent, prefab);
		WidgetUtil.Set.Layer(obj.transform, parent.layer);
		// The current back handler must be read before SetBackBtnCallback replaces it below, or it
		// could not be restored on close.
		System.Action cb = ButtonInterface.GetBackBtnCallback();
		MissionCatalogDialog diag = obj.GetComponent<MissionCatalogDialog>();
		diag.m_android_back_callback = cb;
		diag.m_callback = callback;

		diag.m_WindowAnime = obj.GetComponent<UIWindowAnimation>();
		diag.m_pnlDetail.gameObject.SetActive(false);
		// Badges start hidden and are turned on later by MissionListUtil.SetActiveBadge.
		diag.m_NormalBadge.gameObject.SetActive(false);
		diag.m_EventBadge.gameObject.SetActive(false);
		diag.m_EventMask.SetActive(false);
		ButtonInterface.SetBackBtnCallback(diag.OnClickClose);
		return diag;
	}

	private void Update()
	{
		// While a row is selected, its detail and item balloon are reopened on any frame where
		// they were closed.
		if (m_MissionInfo != null)
		{
			if (!m_Detail.gameObject.activeInHierarchy)
			{
				m_Detail.SetMission(m_MissionInfo.m_mission);
			}
			if (!m_MissionInfo.m_objBaloon.activeInHierarchy)
			{
				m_MissionInfo.OpenItem();
			}
		}

		// The old value is kept so that a change in the tab index plays a sound, closes any open
		// detail and refreshes the tab display.
		bool bEventTab = m_bEventTab;
		m_bEventTab = m_Tab.GetTabIndex() == (int)eMissionTab.Event;
		if (m_bEventTab != bEventTab)
		{
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_5);
			if (m_Detail.gameObject.activeInHierarchy)
			{
				if (m_MissionInfo != null)
				{
					m_MissionInfo.CloseItem(null);
				}
				m_MissionInfo = null;
				m_Detail.SetMission(null);
			}
			StartCoroutine(ReloadSettingList(bEventTab? m_EventGrid : m_NormalGrid));
		}
	}

	public void Setup()
	{
		gameObject.SetActive(true);
		// The list is built only after the server request completes in ReloadMissionData.
		StartCoroutine(ReloadMissionData());
	}

	// インフォメーションを表示
	public void SetEventNewIcon(bool is_active)
	{
		m_EventNewIcon.SetActive(is_active);
	}

	public void OpenDialog(List<daMission> list)
	{
		gameObject.SetActive(true);
		m_Detail.gameObject.SetActive(false);
		System.Action cb = ButtonInterface.GetBackBtnCallback();
		m_android_back_callback = cb;
		ButtonInterface.SetBackBtnCallback(OnClickClose);

		m_NormalRoot.SetActive(true);
		m_EventRoot.SetActive(true);
		// Resets to the normal tab; both roots are activated here, and SetActiveTab later hides
		// the inactive one.
		m_bEventTab = false;
		m_Tab.Reset();

		ReloadMissionList(list);
	}

	private void OnClickClose()
	{
		// Close is ignored while the window animation plays or while the mask is up during a
		// completion sequence.
		if (m_WindowAnime.IsPlaying() )
		{
			return;
		}

		if (m_EventMask.activeSelf)
		{
			return;
		}

		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);
		// The back handler is cleared so close cannot fire again during the closing animation;
		// OnFinishTweenScale restores the saved one.
		ButtonInterface.SetBackBtnCallback(null);
		CloseDetail();
		m_WindowAnime.setOnFinished(this.gameObject, "OnFinishTweenScale");
		m_WindowAnime.Play(false);
	}

	private void OnClickBanner()
	{
		if (m_EventBannerInfo != null)
		{
			string url = m_EventBannerInfo.url;
			WebviewDialog.CreateWebviewWindow(url, null, m_trsReward.gameObject);
		}
	}

	private void CloseDetail()
	{
		// Only acts while the detail is visible: it closes the selected row's item, clears the
		// selection and closes the balloon.
		if (m_Detail.gameObject.activeInHierarchy)
		{
			if (m_MissionInfo != null)
			{
				m_MissionInfo.CloseItem(null);
			}
			m_MissionInfo = null;
			m_Detail.SetMission(null);
		}
	}

//----------
	private void ReloadMissionList(List<daMission> list)
	{
		m_WindowAnime.m_Window.gameObject.SetActive(false);
		m_WindowAnime.m_Window.gameObject.SetActive(true);

		SetNormalTab(list);
		SetEventTab(list);
		StartCoroutine(ReloadSettingList(m_NormalGrid));

		// The empty handler name makes the open animation finish with no callback; the close path
		// sets OnFinishTweenScale instead.
		m_WindowAnime.setOnFinished(this.gameObject, string.Empty);
		m_WindowAnime.Play(true);
	}

//----------
	private IEnumerator ReloadMissionData()
	{
		m_WindowAnime.m_Window.gameObject.SetActive(false);
		bool bWait = true;
		var mgr = Singleton<MissionDataManager>.GetInstance();
        // The request is polled once per frame until IsDataReady; the loop yields one more frame
        // after the flag turns true.
        mgr.RequestListFromServer(true);
        while(bWait)
        {
            if(mgr.IsDataReady())
			{
				bWait = false;
            }
			yield return 0;
        }

		// The list is built before ReadMissions and the count label update.
		ReloadMissionList( mgr.GetMissionList());
		mgr.ReadMissions();
		SetMissionNum(mgr.complete_normal_mission, mgr.all_normal_mission);
	}

	public void SetMissionNum(int compNum, int totalNum)
	{
		// For example, 3 completed of 10 gives "3/10".
		m_lblTotalNum.text = string.Format("{0:D}/{1:D}", compNum, totalNum);
	}

	/// <summary>
	/// Runs to completion on the first step, since the only yield is yield break. Moving the
	/// draggable panel by the negation of its local position returns it to the origin, e.g.
	/// (0,240,0) moves by (0,-240,0); momentum is zeroed and the spring disabled first so it does
	/// not drift afterwards.
	/// </summary>
	private IEnumerator ReloadSettingList(UIGrid grid)
	{
		UIDraggablePanel dgPanel = grid.GetComponentInParent<UIDraggablePanel>();
		if (dgPanel)
		{
			dgPanel.currentMomentum = Vector3.zero;
			dgPanel.DisableSpring();
			Vector3 pos = dgPanel.transform.localPosition;
			pos *= -1;
			dgPanel.MoveRelative(pos);
		}

		SetActiveTab(m_bEventTab);
		yield break;
	}

	private void SetActiveTab(bool bEvent)
	{
		UIGrid grid = bEvent? m_EventGrid : m_NormalGrid;

		if (bEvent)
		{
			m_NormalRoot.SetActive(false);
			m_EventRoot.SetActive(true);
		}
		else
		{
			m_NormalRoot.SetActive(true);
			m_EventRoot.SetActive(false);
		}

		// Every row under the shown grid is set to display.
		MissionCatalogInfo[] infos = grid.gameObject.transform.GetComponentsInChildren<MissionCatalogInfo>();
		foreach (MissionCatalogInfo info in infos)
		{
			info.SetDisplay(true);
		}
	}

	/// <summary>
	/// Receives row callbacks. An automatic call (bAuto) only clears the selection when it targets
	/// the selected row. A click on a different row springs the panel so that row is centered,
	/// closes the previous row's item and opens the detail; a click on the selected row closes it.
	/// </summary>
	private void DispDetail(MissionCatalogInfo info, bool bAuto)
	{
		UIPanel panel = m_bEventTab? m_EventPanel : m_NormalPanel;
		if (bAuto)
		{
			if (m_MissionInfo == info)
			{
				m_MissionInfo = null;
				m_Detail.SetMission(null);
			}
			return;
		}
		if (info != m_MissionInfo)
		{
			if (!m_Detail.gameObject.activeInHierarchy)
			{
				SpringPanel.Begin(panel.gameObject, -info.gameObject.transform.localPosition, 13.0f);
			}
			else
			{
				SpringPanel.Begin(panel.gameObject, -info.gameObject.transform.localPosition, 13.0f);
				// Unity's object truth test also treats a destroyed row as false.
				if (m_MissionInfo)
				{
					m_MissionInfo.CloseItem(null);
				}
			}

			m_MissionInfo = info;
			m_Detail.SetMission(m_MissionInfo.m_mission);
		}
		else
		{
			m_MissionInfo = null;
			m_Detail.SetMission(null);
		}
	}

	private void SetNormalTab(List<daMission> list)
	{
		// Old rows are destroyed before the grid is rebuilt from the prepared list, and Reposition
		// lays out the new children.
		m_NormalMissionAll = MissionListUtil.MakeCompNormalMissionList(list);

		WidgetUtil.Destroy.Children(m_NormalGrid.gameObject);
		foreach (daMission mission in m_NormalMissionAll)
		{
			MissionCatalogInfo info = MissionCatalogInfo.Create(mission, m_NormalGrid.gameObject, this.gameObject, Vector3.zero,
				DispDetail, this.StartSuccessEvent, this.StartError);
		}
		m_NormalGrid.Reposition();
		MissionListUtil.SetActiveBadge(m_NormalMissionAll, m_NormalBadge.gameObject);
	}

	private void SetEventTab(List<daMission> list)
	{
		m_EventMission = MissionListUtil.MakeCompEventMissionList(list);
		// With no event missions the event tab is disabled and its grid and banner are left
		// untouched.
		if (m_EventMission.Count == 0)
		{
			m_Tab.SetEnableTab((int)eMissionTab.Event, false);
			return;
		}

		WidgetUtil.Destroy.Children(m_EventGrid.gameObject);
		foreach (daMission mission in m_EventMission)
		{
			MissionCatalogInfo info = MissionCatalogInfo.Create(mission, m_EventGrid.gameObject, this.gameObject, Vector3.zero,
				DispDetail, this.StartSuccessEvent, this.StartError);
		}
		m_EventGrid.Reposition();

		// バナー
		string bannerName = null;

		if(DataManager.home != null)
		{
			// Every Mission-type banner overwrites the previous one, so the last in banner_list
			// wins.
			foreach (var banner in DataManager.home.banner_list)
			{
				if(banner.banner_type == eBannerType.Mission)
				{
					m_EventBannerInfo = banner;
					bannerName = banner.resource_name;
				}
			}
		}
		if (bannerName == null)
		{
			bannerName = m_strBanner;
		}
		StartCoroutine(SetBanner(bannerName));
		MissionListUtil.SetActiveBadge(m_EventMission, m_EventBadge.gameObject);
	}


	// UIのアニメ終了コールバック
	private void OnFinishTweenScale()
	{
		this.gameObject.SetActive(false);
		ButtonInterface.SetBackBtnCallback(m_android_back_callback);
		if( this.m_callback != null)
		{
			m_callback();
		}
	}

	// クエスト一覧で、クリア時の処理(通常、イベントで処理を分ける)
	private void StartSuccessEvent(MissionCatalogInfo info, daMission next)
	{
		// Any open detail is closed before the completion sequence starts.
		CloseDetail();
		if (info.m_mission.IsEvent())
		{		
			StartCoroutine(CompPopPlayEvent(info, next));
		}
		else
		{
			StartCoroutine(CompPopPlayNormal(info, next));
		}
	}

	// クエスト一覧で、報告時にエラーが発生した時の処理
	private void StartError(MissionCatalogInfo info)
	{
		CloseDetail();
		StartCoroutine(CompPopPlayError(info));
	}

	// 通常：クエスト完了時の演出(通常、イベントで処理を分ける)
	private IEnumerator CompPopPlayNormal(MissionCatalogInfo info, daMission next)
	{
		SetEnebleMask(true);
		UIPanel		panel	= m_NormalPanel;
		UIGrid		grid	= m_NormalGrid;

		// アイテムを中央に移動する
		SpringPanel.Begin(panel.gameObject, -info.gameObject.transform.localPosition, 13.0f);
		MissionSuccessPopup pop = MissionSuccessPopup.Create(m_trsReward.gameObject, info.m_mission.item_info);
		while (m_trsReward.GetComponentInChildren<MissionSuccessPopup>())
		{
			yield return 0;
		}

		// クエストが届いている
		info.StartSlideOut();
		m_NormalMissionAll.Remove(info.m_mission);
		Singleton<MissionDataManager>.GetInstance().DeleteMission(info.m_mission);
		MissionListUtil.SetActiveBadge(m_NormalMissionAll, m_NormalBadge.gameObject);
		
		// アニメ終了待ち
		while (info) { yield return 0; }
		// グリッドのアニメ開始(アイテム無くして下詰に移動する)
		Squash(grid);
		yield return new WaitForSeconds(0.5f);

		// 次のクエストがない
		if (next == null)
		{
			SetEnebleMask(false);
			yield break;
		}

		// 次のクエストがある
		Singleton<MissionDataManager>.GetInstance().AddMission(next);
		m_lblTotalNum.text = string.Format("{0:D}/{1:D}", Singleton<MissionDataManager>.GetInstance().complete_normal_mission, Singleton<MissionDataManager>.GetInstance().all_normal_mission);
		// グリッドのアニメ開始(アイテムが挿入されたように広がる)
		int i = MissionListUtil.GetInsertIndexNormal(m_NormalMissionAll, next);

		// 追加するアイテムを見えるようにスライド
		SpringPanel.Begin(panel.gameObject, new Vector3(0, i * grid.cellHeight, 0), 5);
		SpringPanel sp = panel.GetComponent<SpringPanel>();
		while (sp.enabled)
		{
			yield return 0;
		}

		// 追加するアイテムの分広げる
		Expand(grid, i);
		yield return new WaitForSeconds(0.5f);
		// クエストがある(アイテムが登場)
		MissionCatalogInfo nextInfo = MissionCatalogInfo.Create(next, m_NormalGrid.gameObject, this.gameObject, new Vector3(640,  -(i * m_NormalGrid.cellHeight), 0),
			DispDetail, this.StartSuccessEvent, null);
		nextInfo.StartSlideIn();
		yield return new WaitForSeconds(0.5f);
		SetEnebleMask(false);
	}

	// イベント：クエスト完了時の演出(通常、イベントで処理を分ける)
	private IEnumerator CompPopPlayEvent(MissionCatalogInfo info, daMission next)
	{
		SetEnebleMask(true);

		UIPanel		panel	= m_EventPanel;
		UIGrid		grid	= m_EventGrid;

		// アイテムを中央に移動する
		SpringPanel.Begin(panel.gameObject, -info.gameObject.transform.localPosition, 13.0f);
		MissionSuccessPopup pop = MissionSuccessPopup.Create(m_trsReward.gameObject, info.m_mission.item_info);
		while (m_trsReward.GetComponentInChildren<MissionSuccessPopup>())
		{
			yield return 0;
		}

		// クエストが届いている
		info.StartSlideOut();
		m_EventMission.Remove(info.m_mission);
		Singleton<MissionDataManager>.GetInstance().DeleteMission(info.m_mission);
		MissionListUtil.SetActiveBadge(m_EventMission, m_EventBadge.gameObject);

		while (info) { yield return 0; }

		// 残ったアイテムを表示順に上詰に移動
		List<Transform> children = new List<Transform>();
		for (int j = 0; j < grid.transform.childCount; j++)
		{
			children.Add(grid.transform.GetChild(j));
		}
		// Sorts rows from top to bottom; a row at y 0 comes before one at y -100 because 0 -
		// (-100) is positive. The difference is cast to int, so rows less than one unit apart
		// compare equal.
		children.Sort((Transform a, Transform b) => (int)(b.localPosition.y - a.localPosition.y));
		int index = 0;
		foreach (Transform child in children)
		{
			Vector3 pos = new Vector3(0, -grid.cellHeight * index, 0);
			TweenPosition tw = TweenPosition.Begin(child.gameObject, .2f, pos);
			index++;
		}
		yield return new WaitForSeconds(0.5f);

		// 報告済みにする(報酬受取は表示しない)
		info.m_mission.bIs_reward_received = true;
		m_EventMission.Add(info.m_mission);
		// The index is computed after the mission is re-added to the list.
		int i = MissionListUtil.GetInsertIndexEvent(m_EventMission, info.m_mission);

		// 追加したアイテムが入る分展開する
		Expand(grid, i);
		yield return new WaitForSeconds(0.5f);
		Singleton<MissionDataManager>.GetInstance().AddMission(info.m_mission);

		// 演出用のクエストを追加する
		MissionCatalogInfo nextInfo = MissionCatalogInfo.Create(info.m_mission, grid.gameObject, this.gameObject, new Vector3(0, -(i * grid.cellHeight), 0),
			null, null, null);
		nextInfo.m_objButton.SetActive(false);
		nextInfo.m_objLimitTime.SetActive(false);

		//アイテムを下に送るアニメ開始
		nextInfo.StartSlideDown();
		nextInfo.SetDisplay(true);

		SetEnebleMask(false);
	}

	// エラー発生時に演出
	private IEnumerator CompPopPlayError(MissionCatalogInfo info)
	{
		// Removes the failed row from its tab's list and the manager, then closes the gap, with
		// the mask up throughout.
		SetEnebleMask(true);

		bool bEvent = info.m_mission.IsEvent();

		UIPanel		panel	= bEvent? m_EventPanel	: m_NormalPanel;
		UIGrid		grid	= bEvent? m_EventGrid	: m_NormalGrid;

		// アイテムを中央に移動する
		SpringPanel.Begin(panel.gameObject, -info.gameObject.transform.localPosition, 13.0f);

		// 消す対象のクエスト
		info.StartSlideOut();
		if (bEvent)
		{
			m_EventMission.Remove(info.m_mission);
			Singleton<MissionDataManager>.GetInstance().DeleteMission(info.m_mission);
		}
		else
		{
			m_NormalMissionAll.Remove(info.m_mission);			
			Singleton<MissionDataManager>.GetInstance().DeleteMission(info.m_mission);
			MissionListUtil.SetActiveBadge(m_NormalMissionAll, m_NormalBadge.gameObject);
		}
		while (info) { yield return 0; }

		// グリッドのアニメ開始(下詰に移動する)
		Squash(grid);
		yield return new WaitForSeconds(0.5f);

		SetEnebleMask(false);
	}

	// アイテムを上詰に移動
	private void Squash(UIGrid grid)
	{
		for (int i = 0; i < grid.transform.childCount; i++)
		{
			Transform child = grid.transform.GetChild(i);
			Vector3 pos = new Vector3(0, -grid.cellHeight * i, 0);
			TweenPosition tw = TweenPosition.Begin(child.gameObject, .2f, pos);
		}
	}

	// アイテムを挿入用に移動
	private void Expand(UIGrid grid, int threshold)
	{
		for (int i = 0; i < grid.transform.childCount; i++)
		{
			Transform child = grid.transform.GetChild(i);
			if (i >= threshold)
			{
				Vector3 pos = child.transform.localPosition + new Vector3(0, -grid.cellHeight, 0);
				TweenPosition tw = TweenPosition.Begin(child.gameObject, .2f, pos);
			}
		}
	}

	// バナー
	private IEnumerator SetBanner(string name)
	{
		// The bundle path is "Image/" plus the name, and the texture is assigned once the bundle
		// reports ready.
		ResourceData data = Singleton<ResourceManager>.GetInstance().LoadAssetbundle("Image/" + name, null, eResourceTag.None, true);
		while (!data.m_is_ready)
		{
			yield return 0;
		}
		m_EventBanner.mainTexture = (Texture) data.m_data;
	}

	/// <summary>
	/// While the mask is active, OnClickClose returns early and the back button has no handler;
	/// clearing the mask reinstalls OnClickClose as the back handler.
	/// </summary>
	private void SetEnebleMask(bool bEnable)
	{
		m_EventMask.SetActive(bEnable);
		if (bEnable)
		{
			ButtonInterface.SetBackBtnCallback(null);
		}
		else
		{
			ButtonInterface.SetBackBtnCallback(OnClickClose);
		}
	}
}
