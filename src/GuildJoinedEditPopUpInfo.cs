/*
 * Lets a guild manage incoming join requests and outgoing invitations in two tabs. Each tab is
 * rebuilt by the ReloadSetting coroutine. The coroutine masks input and fetches the guild data,
 * then waits for the callback. It clears and refills the tab's grid with one row per FriendInfo
 * and shows only that tab's scroll panel. A row opens a confirmation popup. After a successful
 * accept, refuse or invitation cancel, the current tab reloads so the list matches the server.
 * m_tab_type changes only when a reload completes, and it drives both tab-change detection and the
 * reload after each action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildJoinedEditPopUpInfo : MonoBehaviour
{
    /// <summary>
    /// Min and Join share the value 0, so switches that test Min handle the join tab; a tab's
    /// position in m_tab_list plus Min gives its value.
    /// </summary>
    enum eGuildTabType
    {
        Min = 0,
        Join = 0,
        Invitation,
        Max,
    };
    public UIGrid m_grid_join;                  // 参加申請一覧
    public UIGrid m_grid_invitation;            // 招待一覧
    public GameObject m_scroll_join;            // 参加申請ドラッグパネル
    public GameObject m_scroll_invitation;      // 招待ドラッグパネル

    private eGuildTabType m_tab_type = eGuildTabType.Join;

    public UICheckbox[] m_tab_list;             // タブリスト
    public UITweener m_tw;                      // ポップアップアニメ
    GuildTopDispInfo m_guild_top_disp_info;
    public GameObject m_badge_icon;
    public UILabel m_lbl_invitation_user_empty;
    public UILabel m_lbl_request_user_empty;

    static public GuildJoinedEditPopUpInfo Create(GuildTopDispInfo guild_top_disp_info)
    {
        GameObject parent = guild_top_disp_info.PanelMain;
        GameObject prefab = Resources.Load("2D/Prefab/guild/GuildJoinedEditPopUpInfo") as GameObject;
        GameObject obj = NGUITools.AddChild(parent, prefab);

        GuildJoinedEditPopUpInfo script = obj.GetComponent<GuildJoinedEditPopUpInfo>();
        script.m_guild_top_disp_info = guild_top_disp_info;
        script.m_guild_top_disp_info.m_guild_top.m_join_invitaion_edit = script;
        // The first load always targets the join-request tab.
        script.StartCoroutine(script.ReloadSetting(eGuildTabType.Min));
        script.Setting();

        FooterController.GetInstance().SetTextToMaquee(SceneDefine.GetSceneDesc("GuildTop", GuildUtil.join_manage_maquee_id));

        Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_OPEN01, null);
        return script;
    }

    void Setting()
    {
        m_badge_icon.SetActive(DataManager.user.IsCommingGuildJoinRequest());
    }

    void OnClickActivateTab()
    {
        // Finds the first checked tab; if none is checked the current tab is kept and nothing
        // reloads.
        eGuildTabType tab_type = m_tab_type;
        for (int t = 0; t < m_tab_list.Length; ++t)
        {
            UICheckbox cb = m_tab_list[t];
            if (cb.isChecked)
            {
                tab_type = (eGuildTabType)((int)eGuildTabType.Min + t);
                break;
            }
        }

        // Reload only on a real change, so clicking the tab that is already shown does nothing.
        if (m_tab_type != tab_type)
        {
            SoundManager sm = Singleton<SoundManager>.GetInstance();
            sm.PlaySE(eSound.BUTTON_5);

            StartCoroutine(ReloadSetting(tab_type));
        }
    }

    IEnumerator ReloadSetting(eGuildTabType tab_type)
    {
        // Blocks input for the whole rebuild; it is turned off only at the end of the coroutine.
        Menu.ReqSetEnableMask(true);

        m_scroll_join.SetActive(false);
        m_scroll_invitation.SetActive(false);
        m_lbl_invitation_user_empty.gameObject.SetActive(false);
        m_lbl_request_user_empty.gameObject.SetActive(false);

        bool b_result = false;
        FriendInfo[] list = null;
        // The callback both collects the list and sets b_result; the loop below waits for it with
        // no timeout.
        GuildComm.GetGuildData(DataManager.user.guild_info.guild_data_id, (guild_data_cb) =>
        {
            b_result = true;
            switch (tab_type)
            {
                case eGuildTabType.Min:
                    // Loading the join tab also refreshes the guild top badge, since fresh request
                    // data has just arrived.
                    m_guild_top_disp_info.m_guild_top.UpdateBadgeIcon();
                    list = guild_data_cb.join_request_list;
                    break;
                case eGuildTabType.Invitation:
                    list = guild_data_cb.invitation_list;
                    break;
            }
        });

        while (!b_result)
            yield return 0;

        UIGrid grid = null;
        // Defaults to the join-request row type; only the invitation tab changes it.
        eFriendListType type = eFriendListType.GuildRecieveJoinRequest;
        switch (tab_type)
        {
            case eGuildTabType.Min:
                grid = m_grid_join;
                break;
            case eGuildTabType.Invitation:
                grid = m_grid_invitation;
                type = eFriendListType.GuildSendInvitation;
                break;
        }

        // 切り替え中は変更を禁止する
        foreach (UICheckbox cb in m_tab_list)
        {
            cb.GetComponent<Collider> ().enabled = false;
        }

        yield return new WaitForSeconds (0.1f);
        // ドラッグパネルの移動を停止する
        UIDraggablePanel dgPanel = ( int )m_tab_type == ( int )eGuildTabType.Min ? m_scroll_join.GetComponent<UIDraggablePanel> () : m_scroll_invitation.GetComponent<UIDraggablePanel> ();
        dgPanel.currentMomentum = Vector3.zero;
        dgPanel.DisableSpring ();

        // 元の座標に戻す
        Vector3 pos = dgPanel.transform.localPosition;
        // Negating the panel's local position and moving by that amount returns its content to the
        // origin, for example from (0, 240, 0) back to (0, 0, 0).
        pos *= -1f;
        dgPanel.MoveRelative(pos);

        // リストの削除
        WidgetUtil.Destroy.Children(grid.gameObject);
        // Waits until the old rows are really gone so the new rows are not placed among them.
        while (grid.transform.childCount != 0)
            yield return 0;

        ScrollReset(tab_type);
        // リストの作成
        CreateFriendList(list, grid, type);
        CheckUserList(list, tab_type);

        // 配置を直ぐさま変更
        grid.repositionNow = true;

        yield return new WaitForSeconds(0.1f);
        // リストの表示
        m_scroll_join.SetActive(tab_type == eGuildTabType.Min);
        // Only the target tab's panel becomes visible; both were hidden at the start.
        m_scroll_invitation.SetActive(tab_type == eGuildTabType.Invitation);

        // 切り替え終わったので操作を受け付ける
        foreach (UICheckbox cb in m_tab_list)
        {
            cb.GetComponent<Collider>().enabled = true;
        }

        // Recorded last, so actions and tab checks that run during a reload still see the previous
        // tab.
        m_tab_type = tab_type;
        Menu.ReqSetEnableMask(false);
    }

    /// <summary>
    /// Creates one row per entry, using i as its index. A null list creates nothing. Each row's
    /// click callback opens a popup chosen by the list type.
    /// </summary>
    void CreateFriendList(FriendInfo[] list, UIGrid grid, eFriendListType type)
    {
        if (list != null)
        {
            for (int i = 0; i < list.Length; i++)
            {
                FriendListInfo info = null;
                // info is read inside the callback, after Create has returned and assigned it, to
                // learn whether the row's accept or refuse button was pressed.
                info = FriendListInfo.Create(i, list[i], type, grid.gameObject, (friend_info) =>
                {
                    switch (type)
                    {
                        case eFriendListType.GuildSendInvitation:
                            // 招待キャンセル
                            GuildCommonPopUpInfo.Create(m_guild_top_disp_info, friend_info, null, eGuildPopUpType.ScoutCancel, (callback) =>
                            {
                                // Cancels the invitation for the chosen user; only a successful
                                // result shows the message, closes the popup and reloads the tab.
                                GuildComm.InvitationCancel(callback.m_friend_info.uid, (result) =>
                                {
                                    if (result.IsOk())
                                    {
                                        MessageHandle.Handle(eMessageCode.GuildScoutCancel, (res) =>
                                        {
                                            callback.OnClickClose();
                                            StartCoroutine(ReloadSetting(m_tab_type));
                                        });
                                    }
                                });
                            });
                            break;
                        case eFriendListType.GuildRecieveJoinRequest:
                            // 参加申請承認／拒否
                            MessageExDesc desc = new MessageExDesc();
                            // Passes the applicant's name to the success message.
                            desc.param_7 = friend_info.name;
                            if (info.isAccept())
                            {
                                // 参加申請承認
                                GuildCommonPopUpInfo.Create(m_guild_top_disp_info, friend_info, null, eGuildPopUpType.JoinAccept, (callback) =>
                                {
                                    GuildComm.JoinApprovalFromUser(callback.m_friend_info.uid, (result) =>
                                    {
                                        if (result.IsOk())
                                        {
                                            // Refreshes the guild top badge first, because the
                                            // number of pending requests has just changed.
                                            m_guild_top_disp_info.m_guild_top.UpdateBadgeIcon();
                                            MessageHandle.Handle(eMessageCode.GuildJoinAccept, (res) =>
                                            {
                                                callback.OnClickClose();
                                                StartCoroutine(ReloadSetting(m_tab_type));
                                            }, desc, m_guild_top_disp_info.PanelOverFontPopUp);
                                        }
                                    });
                                });
                            }
                            else
                            {
                                // 参加申請拒否
                                GuildCommonPopUpInfo.Create(m_guild_top_disp_info, friend_info, null, eGuildPopUpType.JoinCancel, (callback) =>
                                {
                                    // Refuses the join request; on failure nothing happens here
                                    // and the confirmation popup stays open.
                                    GuildComm.JoinRefuseFromUser(callback.m_friend_info.uid, (result) =>
                                    {
                                        if (result.IsOk())
                                        {
                                            m_guild_top_disp_info.m_guild_top.UpdateBadgeIcon();
                                            MessageHandle.Handle(eMessageCode.GuildJoinCancel, (res) =>
                                            {
                                                callback.OnClickClose();
                                                StartCoroutine(ReloadSetting(m_tab_type));
                                            }, desc, m_guild_top_disp_info.PanelOverFontPopUp);
                                        }
                                    });
                                });
                            }
                            break;
                    }
                });
            }
        }
    }

    /// <summary>
    /// Shows the "no users" label for the tab when its list is null or empty; it was hidden at the
    /// start of the reload.
    /// </summary>
    void CheckUserList(FriendInfo[] list, eGuildTabType type)
    {
        if (list == null || list.Length <= 0)
        {
            switch (type)
            {
                case eGuildTabType.Invitation:
                    m_lbl_invitation_user_empty.gameObject.SetActive(true);
                    break;
                case eGuildTabType.Min:
                    m_lbl_request_user_empty.gameObject.SetActive(true);
                    break;
            }
        }
    }

    /// <summary>
    /// Puts the tab's scroll panel back to a fixed position and clip rectangle; both tabs use the
    /// same values.
    /// </summary>
    void ScrollReset(eGuildTabType tab_type)
    {
        switch (tab_type)
        {
            case eGuildTabType.Min:
                m_scroll_join.transform.localPosition = new Vector3 (0.0f, -100.0f, -10.0f);
                m_scroll_join.GetComponent<UIPanel> ().clipRange = new Vector4 (0.0f, 135.0f, 600.0f, 650.0f);
                break;
            case eGuildTabType.Invitation:
                m_scroll_invitation.transform.localPosition = new Vector3(0.0f, -100.0f, -10.0f);
                m_scroll_invitation.GetComponent<UIPanel>().clipRange = new Vector4(0.0f, 135.0f, 600.0f, 650.0f);
                break;
        }
    }

    public void UpdateBadgeIcon() { m_badge_icon.SetActive(DataManager.user.IsCommingGuildJoinRequest()); }
}
