/*
 * Shows a pop-up with the time-attack ranking for one quest, split into a global tab and a friend
 * tab. Create instantiates the prefab under a parent, takes over the back button and starts two
 * coroutines together. Init fetches both ranking arrays from the server and fills in the player's
 * own rank and time. ReloadSetting waits on the m_Init flag, then clears the current grid, sets up
 * the Pager for the chosen tab and builds one row for each entry on the current page. Tab clicks
 * and page changes rerun ReloadSetting, and m_tab_type records which tab's rows are in the grid;
 * closing plays the tween backwards and then destroys the pop-up.
 */
using UnityEngine;
using System.Collections;
using ApePlugin;
using System;
using System.Collections.Generic;

public class FieldRankingPopUpInfo : MonoBehaviour 
{
    /// <summary>
    /// Global and Min share the value 0, so code that tests for Min means the global tab; Friend is
    /// 1, which matches the second checkbox in m_tab_list.
    /// </summary>
    private enum eRankingTabType
	{
		Min = 0,
        Global = 0,
        Friend,
		Max,
	}
    public UITweener m_tw;
    public GameObject m_close_btn;
    /// <summary>
    /// Both arrays stay null until Init gets an OK response; ReloadSetting only reads them after
    /// m_Init is set.
    /// </summary>
    private RankingDataInfo[] m_friend_ranking = null;
    private RankingDataInfo[] m_global_ranking = null;
    private StageDetailSelectDeck m_select_deck = null;
    public UIGrid m_grid_global;
    public UIGrid m_grid_friend;
    public GameObject m_scroll_global;
    public GameObject m_scroll_friend;
    public GameObject m_my_score;
    public UILabel m_lb_my_time_rank;
    public UILabel m_lb_my_score;
    public UILabel m_lbl_loading;
    public UILabel m_lbl_empty;
    public UILabel m_stage_name;        // ステージ名(送信文用)
    public UILabel m_diff_label;        // 難易度表示(送信文用)
    public UISprite m_diff_icon;        // 難易度アイコン
    public GameObject m_difficulty;
    private GameObject m_parent_panel;
    /// <summary>
    /// Set at the end of a successful Init; ReloadSetting waits on it and OnClickActivateTab
    /// ignores clicks until then. After a failed request it stays false.
    /// </summary>
    private bool m_Init = false;
    /// <summary>
    /// The tab whose rows are in the grid now. It starts at Min (global) and is only updated at the
    /// end of ReloadSetting, so DestroyGridChild and GetGrid act on the previous tab's grid during
    /// a switch.
    /// </summary>
    private eRankingTabType m_tab_type = eRankingTabType.Min;
    public UICheckbox[] m_tab_list;

    /// <summary>
    /// Back-button handler that was active before this pop-up opened; it is put back when the
    /// closing tween finishes.
    /// </summary>
    private Action m_android_back_callback = null;
	
    public Pager		m_Pager = null;

	/// <summary>
	/// Starts the opening tween at once; Init waits for this tween to stop before it sends its
	/// request.
	/// </summary>
	private void Awake()
	{
        m_lbl_loading.gameObject.SetActive(false);
        m_lbl_empty.gameObject.SetActive(false);
        
        DispModePopup(true);
	}

	private IEnumerator Start()
	{
        // Twenty ranking rows per page.
        m_Pager._RowMax = 20;

		yield break;
	}

    public static FieldRankingPopUpInfo Create(StageDetailSelectDeck select_deck,GameObject parent)
	{
        GameObject obj = Resources.Load("2D/Prefab/Ranking/FieldRankingPopUp") as GameObject;
        GameObject child = NGUITools.AddChild(parent, obj);
        FieldRankingPopUpInfo pop_up = child.GetComponent<FieldRankingPopUpInfo>();

        // The previous back handler is saved before this pop-up's close handler replaces it, so
        // closing can restore it.
        pop_up.m_android_back_callback = ButtonInterface.GetBackBtnCallback();
        ButtonInterface.SetBackBtnCallback(pop_up.OnClickClose);

        SoundManager sound = Singleton<SoundManager>.GetInstance();
        sound.PlaySE(eSound.WINDOW_OPEN01, null);

        pop_up.m_parent_panel = parent;

        // ReloadSetting for the global tab blocks until Init sets m_Init, so the first page is
        // built only after the data arrives.
        pop_up.StartCoroutine(pop_up.Init(select_deck));
        pop_up.StartCoroutine(pop_up.ReloadSetting(eRankingTabType.Min));

        return pop_up;
	}

    private IEnumerator Init(StageDetailSelectDeck select_deck)
    {
        m_lbl_loading.gameObject.SetActive(true);
        
        m_select_deck = select_deck;
        m_stage_name.text = m_select_deck.quest_info.detail.quest_name;
        FieldComm.SettingDifficultyStage(m_select_deck.quest_info, m_difficulty, m_diff_icon, m_diff_label);

        while (m_tw.enabled){ yield return 0; }

        HttpRankingReq req = new HttpRankingReq();
        req.quest_mst_id = m_select_deck.quest_info.quest_mst_id;

        HttpRankingRes res = null;
        // The callback only stores the response; the loop below polls each frame until it is set.
        WebAPIRequest.Request<HttpRankingRes>("game_data/ranking", req, delegate(WebAPIResponseBase response)
        {
            res = response as HttpRankingRes;
        });
        while (res == null) { yield return 0; }

        if (res.IsOk()){
            m_friend_ranking = res.friend_ranking_info;
            m_global_ranking = res.global_ranking_info;
        }
        else
        {
            // On error the result handler deals with the response, the input mask is lifted and
            // the coroutine ends without setting m_Init.
            WebAPIResultHandle.Handle(res);
            Menu.ReqSetEnableMask(false);
            yield break;
        }

        // Looks for the player's uid in the friend ranking. A match with positive rank and time
        // shows the rank with the 位 suffix and the formatted time. A match with a zero rank or
        // time shows the pending label, and no match shows the not-played label. If the uid
        // appeared twice, the last match would win.
        bool b_play = false;
        for (int i = 0; i < m_friend_ranking.Length; ++i)
        {
            if (m_friend_ranking[i].uid == DataManager.user.uid)
            {
                b_play = true;

                if (m_friend_ranking[i].rank > 0 && m_friend_ranking[i].quest_time > 0)
                {
                    m_lb_my_time_rank.text = m_friend_ranking[i].rank.ToString() + "位";
                    // 時間を％２０d:％０２d:％０２d:％０３dの形にして返す。
                    m_lb_my_score.text = FieldComm.GetTimeAttackStr(m_friend_ranking[i].quest_time);
                }
                else
                {
                    m_lb_my_time_rank.text = "集計待ち";
                    m_lb_my_score.text = "集計待ち";

                }
            }
        }
        if (!b_play)
        {
            m_lb_my_time_rank.text = "未プレイ";
            m_lb_my_score.text = "未プレイ";
        }

        m_lbl_loading.gameObject.SetActive(false);
        m_Init = true;
        Menu.ReqSetEnableMask(false);
        yield break;
    }

    /// <summary>
    /// Takes the first checked checkbox as the tab, with index i mapping to Min + i; if none is
    /// checked, the current tab stays. Only a real change plays the sound, resets the Pager and
    /// reloads.
    /// </summary>
    private void OnClickActivateTab()
    {
        if (!m_Init) { return; }

        eRankingTabType tab_type = m_tab_type;
        for (int i = 0; i < m_tab_list.Length; ++i)
        {
            UICheckbox cb = m_tab_list[i];
            if (cb.isChecked)
            {
                tab_type = eRankingTabType.Min + i;
                break;
            }
        }

        if (m_tab_type != tab_type)
        {
            SoundManager sound = Singleton<SoundManager>.GetInstance();
            sound.PlaySE(eSound.BUTTON_5, null);

            m_Pager.Reset();
            StartCoroutine(ReloadSetting(tab_type));
        }
    }

    /// <summary>
    /// Both page handlers reload the current tab in the same way; the Pager's state decides the
    /// range that getStartPage and getEndPage return.
    /// </summary>
    private void NextPage()
    {
        StartCoroutine(ReloadSetting(m_tab_type));
    }
    private void PrevPage()
    {
        StartCoroutine(ReloadSetting(m_tab_type));
    }

    private IEnumerator ReloadSetting(eRankingTabType tab_type)
    {
        while (!m_Init) { yield return 0; }
        // Input is masked and the tab checkboxes' colliders are off while the grid is rebuilt, so
        // no click can start a second reload midway.
        Menu.ReqSetEnableMask(true);

        m_lbl_empty.gameObject.SetActive(false);
        m_scroll_global.SetActive(false);
        m_scroll_friend.SetActive(false);
        // The own-score panel is hidden only when switching tabs; on a page change within the same
        // tab it stays visible.
        if (tab_type != m_tab_type) { m_my_score.SetActive(false); }
        foreach (UICheckbox cb in m_tab_list)
        {
            cb.GetComponent<Collider>().enabled = false;
        }

        yield return new WaitForSeconds(0.1f);

        // The scroll reset uses the panel of m_tab_type, the tab shown before this reload.
        // Momentum is stopped and the panel is moved by the negative of its local position: from
        // (0,250,0) it moves by (0,-250,0) back to the origin.
        UIDraggablePanel dgPanel = (m_tab_type == eRankingTabType.Min) ?
            m_scroll_global.GetComponent<UIDraggablePanel>() : m_scroll_friend.GetComponent<UIDraggablePanel>();
        dgPanel.currentMomentum = Vector3.zero;
        dgPanel.DisableSpring();
        Vector3 pos = dgPanel.transform.localPosition;
        pos *= -1.0f;
        dgPanel.MoveRelative( pos );

		DestroyGridChild();
        // Waits a frame at a time until the destroyed rows have left the grid, so new rows are not
        // mixed with old ones.
        while (GetGrid().transform.childCount != 0)
        {
            yield return 0;
        }

        // Sets the position and clip range of the tab being shown; the global clip area is 775
        // high against 825 for the friend tab.
        ScrollReset(tab_type);

        yield return new WaitForSeconds(0.1f);

        // ページャ初期化
        switch (tab_type)
        {
            case eRankingTabType.Min:   // グローバル
                m_Pager.Initialize(this.gameObject, m_global_ranking.Length);
                break;
            case eRankingTabType.Friend:// フレンド
                m_Pager.Initialize(this.gameObject, m_friend_ranking.Length);
                break;
        }


        int index = 0;
        int start	= m_Pager.getStartPage();
        int end		= m_Pager.getEndPage();

        // start and end come from the Pager as array indices for the current page, e.g. page 2
        // with 20 rows gives 20 to 40, capped at the array length. index restarts at 0 for each
        // page and sets the row's place in the grid; friend rows pass i, their place in the
        // whole list, which gives their rank.
        for (int i = start; i < end ; i++, index++){
            // ランキング詳細作成処理(タブごと)
            switch (tab_type)
            {
            case eRankingTabType.Min:   // グローバル
                if (m_global_ranking != null && m_global_ranking.Length > 0)
                {
                    FieldRankingListInfo.Create(index, m_global_ranking[i], null, false, m_grid_global.gameObject);
                }
                break;
            case eRankingTabType.Friend:// フレンド
                if (m_friend_ranking != null && m_friend_ranking.Length > 0)
                {
                    FieldRankingListInfo.Create(i, m_friend_ranking[i], null, true, m_grid_friend.gameObject);
                }
                break;
            }
        }

        // Only the grid that got new rows is asked to lay them out again.
        if (tab_type == eRankingTabType.Min) { m_grid_global.repositionNow = true; }
        if (tab_type == eRankingTabType.Friend) { m_grid_friend.repositionNow = true; }

        yield return new WaitForSeconds(0.1f);

        // After the grid has had time to reposition, only the chosen tab's scroll view is shown,
        // and the own-score panel appears only on the global tab.
        m_scroll_global.SetActive(tab_type == eRankingTabType.Min);
        m_scroll_friend.SetActive(tab_type == eRankingTabType.Friend);
        m_my_score.SetActive(tab_type == eRankingTabType.Min);

        UpdateAlertText(tab_type);
        foreach (UICheckbox cb in m_tab_list)
        {
            cb.GetComponent<Collider>().enabled = true;
        }

        // Recorded last, so DestroyGridChild, GetGrid and the panel reset above all used the
        // previous tab.
        m_tab_type = tab_type;
        Menu.ReqSetEnableMask(false);
    }

    /// <summary>
    /// Destroys the rows of the grid that belongs to m_tab_type, which during a switch is the tab
    /// being left.
    /// </summary>
    private void DestroyGridChild()
    {
        UIGrid grid = null;
        switch (m_tab_type)
        {
            case eRankingTabType.Min:   // グローバル
                grid = m_grid_global;
                break;
            case eRankingTabType.Friend:// フレンド
                grid = m_grid_friend;
                break;
        }

        WidgetUtil.Destroy.Children( grid.gameObject );
    }

    private void ScrollReset(eRankingTabType tab_type)
    {
        switch (tab_type)
        {
            case eRankingTabType.Min:   // グローバル
                m_scroll_global.transform.localPosition = new Vector3(0, -100, -10.0f);
                m_scroll_global.GetComponent<UIPanel>().clipRange = new Vector4(0, 55, 600, 775);
                break;
            case eRankingTabType.Friend:// フレンド
                m_scroll_friend.transform.localPosition = new Vector3(0, -100, -10.0f);
                m_scroll_friend.GetComponent<UIPanel>().clipRange = new Vector4(0, 30, 600, 825);
                break;
        }
    }

    /// <summary>
    /// Shows the empty label when the chosen tab's array is null or has no entries.
    /// </summary>
    private void UpdateAlertText(eRankingTabType tab_type)
    {
        switch (tab_type)
        {
            case eRankingTabType.Min:   // グローバル
                m_lbl_empty.gameObject.SetActive(m_global_ranking == null || !(m_global_ranking.Length > 0));
                break;
            case eRankingTabType.Friend:// フレンド
                m_lbl_empty.gameObject.SetActive(m_friend_ranking == null || !(m_friend_ranking.Length > 0));
                break;
        }
    }

    /// <summary>
    /// Returns the grid of m_tab_type; ReloadSetting polls its child count after DestroyGridChild
    /// has emptied that same grid.
    /// </summary>
    private UIGrid GetGrid()
    {
        UIGrid grid = null;
        switch (m_tab_type)
        {
        case eRankingTabType.Min:   // グローバル
            grid = m_grid_global;
            break;
        case eRankingTabType.Friend:// フレンド
            grid = m_grid_friend;
            break;
        }
        return grid;
    }

    /// <summary>
    /// [X]ボタンを押下した時の処理
    /// </summary>
    public void OnClickClose()
    {
        DispModePopup( false );
    }

    /// <summary>
    /// Plays the tween forward to open or backward to close. It does nothing while a tween is still
    /// running, so a close pressed during opening is ignored. The finish callback is replaced on
    /// every call, and only the closing run restores the saved back handler and destroys the
    /// pop-up.
    /// </summary>
    private void DispModePopup( bool b_disp )
    {
        if (m_tw.enabled) { return; }

        m_tw.Play(b_disp);
        m_tw.onFinished = delegate(UITweener result)
        {
            if (!b_disp)
            {
                SoundManager sound = Singleton<SoundManager>.GetInstance();
                sound.PlaySE(eSound.WINDOW_CLOSE, null);

                ButtonInterface.SetBackBtnCallback(m_android_back_callback);
                Destroy(this.gameObject);
            }
        };
    }
}
