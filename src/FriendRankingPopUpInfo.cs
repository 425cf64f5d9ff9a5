/*
 * Shows a pop-up with one quest's friend ranking, paged twenty rows at a time. Create instantiates
 * the prefab under a parent, sets its z position, takes over the back button and starts Init and
 * ReloadSetting together. ReloadSetting waits until Init has fetched m_ranking and set m_Init.
 * Each reload clears the grid and builds rows for the Pager's current range, and NextPage and
 * PrevPage simply rerun it. Closing plays the tween backwards, then restores the saved back
 * handler and destroys the pop-up.
 */
using UnityEngine;
using System.Collections;
using ApePlugin;
using System;
using System.Collections.Generic;

public class FriendRankingPopUpInfo : MonoBehaviour 
{
	public GameObject m_scroll;
    public UITweener m_tw;
    public GameObject m_close_btn;
    public UIGrid m_grid;
    private FriendRankingDataInfo[] m_ranking = null;
    /// <summary>
    /// Set only after a successful request; ReloadSetting waits on it.
    /// </summary>
    private bool m_Init = false;
    private Action m_android_back_callback = null;
    public UILabel m_stage_name;        // ステージ名(送信文用)
    public UILabel m_diff_label;        // 難易度表示(送信文用)
    public UISprite m_diff_icon;        // 難易度アイコン
    public GameObject m_difficulty;
    public UILabel m_lbl_loading;
    public UILabel m_lbl_empty;
    public Pager		m_Pager = null;

    private void Awake()
    {
		m_lbl_loading.gameObject.SetActive(false);
		m_lbl_empty.gameObject.SetActive(false);

        DispModePopup( true );
    }

    private IEnumerator Start()
    {
        m_Pager._RowMax = 20;

        yield break;
    }

    public static FriendRankingPopUpInfo Create( QuestInfo quest_info,GameObject parent )
    {
        GameObject obj = Resources.Load("2D/Prefab/Ranking/FriendRankingPopUp") as GameObject;
        GameObject child = NGUITools.AddChild(parent, obj);
        FriendRankingPopUpInfo pop_up = child.GetComponent<FriendRankingPopUpInfo>();

        pop_up.m_android_back_callback = ButtonInterface.GetBackBtnCallback();
        ButtonInterface.SetBackBtnCallback(pop_up.OnClickClose);

        // Places the pop-up at z -100 in its parent's space.
        pop_up.transform.localPosition = new Vector3(0, 0, -100.0f);

        SoundManager sound = Singleton<SoundManager>.GetInstance();
        sound.PlaySE(eSound.WINDOW_OPEN01, null);

        pop_up.StartCoroutine(pop_up.Init(quest_info));

        pop_up.StartCoroutine(pop_up.ReloadSetting());

        return pop_up;
    }

	private IEnumerator Init( QuestInfo quest_info )
    {
        m_lbl_loading.gameObject.SetActive(true); 
		
		// The Pager is reset before the data loads, so the first ReloadSetting uses its starting
		// range.
		m_Pager.Reset();
		
        m_stage_name.text = quest_info.detail.quest_name;
        FieldComm.SettingDifficultyStage(quest_info, m_difficulty, m_diff_icon, m_diff_label);

        // The request is sent only after the opening tween stops.
        while (m_tw.enabled) { yield return 0; }

        HttpRankingReq req = new HttpRankingReq();
        req.quest_mst_id = quest_info.quest_mst_id;

        HttpFriendRankingRes res = null;
        // The callback only stores the response; the loop below polls each frame until it arrives.
        WebAPIRequest.Request<HttpFriendRankingRes>("game_data/friend_ranking", req, delegate(WebAPIResponseBase response)
        {
            res = response as HttpFriendRankingRes;
        });

        while (res == null) { yield return 0; }

        if (res.IsOk())
        {
            m_ranking = res.friend_ranking_info;
        }
        else
        {
            // On error the handler processes the result, the mask is lifted and m_Init stays
            // false.
            WebAPIResultHandle.Handle(res);
            Menu.ReqSetEnableMask(false);
            yield break;
        }

        m_lbl_loading.gameObject.SetActive(false);

        m_Init = true;
        Menu.ReqSetEnableMask(false);
        yield break;
    }

    private IEnumerator ReloadSetting()
    {
        while (!m_Init) { yield return 0; }
        Menu.ReqSetEnableMask(true);

        m_lbl_empty.gameObject.SetActive(false);

        // The scroll view is hidden, its momentum and spring are stopped, and it is moved by the
        // negative of its local position back to the origin before the old rows are destroyed.
        m_scroll.SetActive(false);
        UIDraggablePanel dgPanel = m_scroll.GetComponent<UIDraggablePanel>();
        dgPanel.currentMomentum = Vector3.zero;
        dgPanel.DisableSpring();
        Vector3 pos = dgPanel.transform.localPosition;
        pos *= -1.0f;
        dgPanel.MoveRelative(pos);

		WidgetUtil.Destroy.Children( m_grid.gameObject );
        // Waits until the destroyed rows are gone from the grid.
        while (m_grid.transform.childCount != 0)
        {
            yield return 0;
        }

        // m_ranking is already set once m_Init is true, so after a successful Init this wait
        // passes at once.
        while (m_ranking == null) { yield return 0; }

        m_scroll.transform.localPosition = new Vector3(0, 0, -10.0f);
        m_scroll.GetComponent<UIPanel>().clipRange = new Vector4(0, -30, 600, 905);

        yield return new WaitForSeconds(0.1f);




        // ページャ初期化
        m_Pager.Initialize(this.gameObject, m_ranking.Length);
        // An empty array shows the empty label.
        if (m_ranking == null || m_ranking.Length <= 0)
        {
            m_lbl_empty.gameObject.SetActive(true);
        }

        int start	= m_Pager.getStartPage();
        int end		= m_Pager.getEndPage();

        // start and end are array indices for the current page as given by the Pager; i, the
        // row's place in the whole list, gives its rank.
        for (int i = start; i < end; i++)
        {
            FieldRankingListInfo.Create(i, null, m_ranking[i], false, m_grid.gameObject);
        }

        // The grid lays out the new rows, and the scroll view is shown again a tenth of a second
        // later.
        m_grid.repositionNow = true;

        yield return new WaitForSeconds(0.1f);

        m_scroll.SetActive(true);

        Menu.ReqSetEnableMask(false);
    }

    private void NextPage()
    {
        StartCoroutine(ReloadSetting());
    }
    private void PrevPage()
    {
        StartCoroutine(ReloadSetting());
    }

    /// <summary>
    /// [X]ボタンを押下した時の処理
    /// </summary>
    public void OnClickClose()
    {
        DispModePopup( false );
    }

    /// <summary>
    /// Opens or closes by playing the tween forward or backward, and ignores a call while the tween
    /// runs. Only the closing run, when it finishes, plays the close sound, restores the saved back
    /// handler and destroys the pop-up.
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
