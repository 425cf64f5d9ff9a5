using ApePlugin;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//ギルド メンバー加入中・加入申請編集
public class GuildMemberJoinedEditPopUpInfo : MonoBehaviour
{
    /// <summary>
    /// The tab index maps directly to the enum, and tab i in m_tab_list is value Min + i, so the
    /// inspector order of the tabs must match this enum.
    /// </summary>
    private enum eGuildMemberJoinedTabType
    {
        Min = 0,
        RecieveInvitation = Min,    //加入中
        SendRequest,                //加入申請
        Max
    }

    public UIGrid   m_grid_send_request     = null;
    public UIGrid   m_grid_recieve_invitation = null;
    
    public GameObject m_scroll_send_request = null;
    public GameObject m_scroll_recieve_invitation = null;

    public GameObject m_close_btn = null;

    private System.Action m_btn_callback;
    private eGuildMemberJoinedTabType m_tab_type = eGuildMemberJoinedTabType.Min;
    public UICheckbox[]     m_tab_list = null;

    public UITweener m_tw = null;

    private GuildTopDispInfo m_guild_top_disp_info = null;

    public UILabel m_lbl_invitation_guild_empty = null;
    public UILabel m_lbl_request_guild_empty = null;

    public GameObject m_badge_icon = null;

    /// <summary>
    /// Create
    /// </summary>
    public static GuildMemberJoinedEditPopUpInfo Create(GuildTopDispInfo guild_top_disp_info)
    {
        // インスタンス生成
        GameObject prefab = Resources.Load("2D/Prefab/guild/GuildMemberJoinedEditPopUpInfo") as GameObject;
        GameObject obj = NGUITools.AddChild(guild_top_disp_info.PanelMain, prefab);
        GuildMemberJoinedEditPopUpInfo script = obj.GetComponent<GuildMemberJoinedEditPopUpInfo>();

        script.m_guild_top_disp_info = guild_top_disp_info;
        script.m_guild_top_disp_info.m_guild_top.m_member_join_invitaion_edit = script;

        // Loading starts on the invitations tab; m_tab_type also starts at Min, which matches.
        script.StartCoroutine(script.ReloadSetting(eGuildMemberJoinedTabType.Min));
        script.Setting();

        //フッター
        // ギルド招待を受けています。
        FooterController.GetInstance().SetTextToMaquee(SceneDefine.GetSceneDesc("GuildTop", GuildUtil.join_invitation_maquee_id));

        //オープンのSE
        Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_OPEN01);
        return script;
    }

    /// Setting
    private void Setting()
    {
        // 招待されてるかのフラグ
        UpdateBadgeIcon();
        
    }

    #region Scroll
    /// 通常アクティブタブの設定
    private void OnClickActivateTab()
    {
        // If no checkbox is checked, the current tab is kept and nothing reloads.
        eGuildMemberJoinedTabType tab_type = m_tab_type;
        for (int i = 0; i < m_tab_list.Length; i++)
        {
            UICheckbox cb = m_tab_list[i];
            if (cb.isChecked == true)
            {
                tab_type = eGuildMemberJoinedTabType.Min + i;
                break;
            }
        }

        if (m_tab_type != tab_type)
        {
            var sound_manager = Singleton<SoundManager>.GetInstance();
            sound_manager.PlaySE(eSound.BUTTON_5);
            StartCoroutine(ReloadSetting(tab_type));
        }
    }

    /// リロードセッティング
    private IEnumerator ReloadSetting(eGuildMemberJoinedTabType tab_type)
    {
        Menu.ReqSetEnableMask(true, null);

        // Only a player without a guild gets this window's own back handler and close button.
        if (DataManager.user.guild_info == null)
        {
            m_btn_callback = ButtonInterface.GetBackBtnCallback();
            ButtonInterface.SetBackBtnCallback(OnClickClose);
        }

        // The close button follows the same rule as the back handler.
        m_close_btn.SetActive(DataManager.user.guild_info == null);
        
        m_scroll_send_request.SetActive(false);
        m_scroll_recieve_invitation.SetActive(false);

        m_lbl_invitation_guild_empty.gameObject.SetActive(false);
        m_lbl_request_guild_empty.gameObject.SetActive(false);


        bool b_result = false;
        GuildInfo[] list = null;
        // The response is stored in locals and the coroutine polls b_result, turning the callback
        // into a wait. If the callback never fires, the mask stays on.
        GuildComm.JoinRequestInvitationGuildList(DataManager.user.uid, result =>
        {
            b_result = true;

            switch (tab_type)
            {
                case eGuildMemberJoinedTabType.RecieveInvitation:
                    // The top screen's badge is refreshed only when viewing invitations, since
                    // that tab is what clears the notice.
                    m_guild_top_disp_info.m_guild_top.UpdateBadgeIcon();
                    list = result.invitation_guild_list;
                break;

                case eGuildMemberJoinedTabType.SendRequest:
                    list = result.join_request_guild_list;
                    break;
            }
        });
        while (b_result == false)
        {
            yield return 0;
        }

        UIGrid grid = null;
        eGuildListType type = eGuildListType.Invitation;
        switch (tab_type)
        {
            case eGuildMemberJoinedTabType.RecieveInvitation:

                grid = m_grid_recieve_invitation;
                if (DataManager.user.guild_info != null)
                {
                    // Rows for a player who is already in a guild are drawn at a fixed 212 cell
                    // height.
                    m_grid_recieve_invitation.cellHeight = 212f;
                    type = eGuildListType.InvitationBelongGuild;
                }
                break;

            case eGuildMemberJoinedTabType.SendRequest:

                grid = m_grid_send_request;
                if (DataManager.user.guild_info != null)
                {
                    type = eGuildListType.JoinRequestBelongGuild;
                }
                else
                {
                    type = eGuildListType.JoinRequest;
                }
                break;
        }

        //切り替え完了まで他のタブをタッチされないようにする
        foreach (var cb in m_tab_list)
        {
            // Tab colliders stay off until the switch completes, so a second tap cannot start an
            // overlapping reload.
            cb.GetComponent<Collider>().enabled = false;
        }

        yield return new WaitForSeconds(0.10f);

        // This uses m_tab_type, which still holds the tab being left, so the old tab's panel is
        // the one reset.
        var dgPanel = m_tab_type == eGuildMemberJoinedTabType.RecieveInvitation ? m_scroll_recieve_invitation.GetComponent<UIDraggablePanel>() : m_scroll_send_request.GetComponent<UIDraggablePanel>();
        dgPanel.currentMomentum = Vector3.zero;
        dgPanel.DisableSpring();
        Vector3 pos = dgPanel.transform.localPosition;
        // MoveRelative by the negated position returns the panel to its origin.
        pos *= -1;  //相対移動させる為
        dgPanel.MoveRelative(pos);
        
        WidgetUtil.Destroy.Children(grid.gameObject);
        // Destroy is deferred, so the coroutine waits for the children to leave before building
        // new rows; otherwise old and new rows would mix in the grid.
        while (grid.transform.childCount != 0)
        {
            yield return 0;
        }
        ScrollReset(tab_type);

        CreateGuildList(list, grid, type);
        CheckGuildList(list, tab_type);

        grid.repositionNow = true;
        

        yield return new WaitForSeconds(0.10f);

        m_scroll_recieve_invitation.SetActive(tab_type == eGuildMemberJoinedTabType.RecieveInvitation);
        m_scroll_send_request.SetActive(tab_type == eGuildMemberJoinedTabType.SendRequest);

        //切り替え完了
        foreach (var cb in m_tab_list)
        {
            cb.GetComponent<Collider>().enabled = true;
        }

        // The tab is committed only after a successful rebuild; OnClickActivateTab compares
        // against this value.
        m_tab_type = tab_type;

        Menu.ReqSetEnableMask(false, null);
        yield break;
    }

    /// 作成処理
    private void CreateGuildList(GuildInfo[] list, UIGrid grid, eGuildListType type)
    {
        if (list != null)
        {
            for (int i = 0; i < list.Length; i++)
            {
                GuildListInfo create_info = null;

                create_info = GuildListInfo.Create(i, list[i], type, grid.gameObject, new GuildCallback((guild_info) =>
                {
                    MessageExDesc ex_desc = new MessageExDesc();
                    ex_desc.param_7 = guild_info.guild_name;

                    switch (type)
                    {
                        case eGuildListType.JoinRequest:

                            // A pending join request the player sent can only be cancelled from
                            // here.
                            GuildCommonPopUpInfo.Create(m_guild_top_disp_info, null, guild_info, eGuildPopUpType.GuildToUserRequestCancel,
                                (cb) =>
                                {
                                    GuildComm.GuildJoinRefuse(cb.m_guild_info.guild_data_id, result =>
                                    {
                                        if (result.IsOk() == true)
                                        {
                                            // The list reload runs alongside the success message
                                            // rather than waiting for it.
                                            StartCoroutine(ReloadSetting(m_tab_type));
                                            MessageHandle.Handle(eMessageCode.JoinRequestCancelOkToGuild, x =>
                                                {
                                                    cb.OnClickClose();
                                                },
                                                ex_desc,
                                                m_guild_top_disp_info.PanelOverFontPopUp
                                            );
                                        }
                                    });
                                }
                            );
                            break;

                        case eGuildListType.Invitation:
                            // Whether the row's accept or refuse button was pressed decides which
                            // popup opens.
                            if ((create_info).isAccept())
                            {
                                GuildCommonPopUpInfo.Create(m_guild_top_disp_info, null, guild_info, eGuildPopUpType.GuildToUserJoinAccept,
                                    (cb) =>
                                    {
                                        GuildComm.InvitationApproval(cb.m_guild_info.guild_data_id, join_result =>
                                        {
                                            if (join_result.IsOk() == true)
                                            {
                                                //ギルドへのウインドウの着やを検知し反映
                                                m_guild_top_disp_info.m_guild_top.UpdateBadgeIcon();

                                                MessageHandle.Handle(eMessageCode.GuildJoinOK, result =>
                                                    {
                                                        cb.OnClickClose();
                                                        DispPopup(false);
                                                        // Joining closes this window and hands control to
                                                        // the top screen's join flow.
                                                        m_guild_top_disp_info.m_guild_top.GuildJoin(false);
                                                    },
                                                    ex_desc,
                                                    m_guild_top_disp_info.PanelOverFontPopUp
                                                );
                                            }
                                        });
                                    }
                                );
                            }
                            else
                            {
                                GuildCommonPopUpInfo.Create(m_guild_top_disp_info, null, guild_info, eGuildPopUpType.GuildToUserJoinCancel,
                                    (cb) =>
                                    {
                                        GuildComm.InvitationRefuse(cb.m_guild_info.guild_data_id, refuse_result =>
                                        {
                                            if (refuse_result.IsOk() == true)
                                            {
                                                //ギルドへのウインドウの着やを検知し反映
                                                m_guild_top_disp_info.m_guild_top.UpdateBadgeIcon();

                                                StartCoroutine(ReloadSetting(m_tab_type));
                                                MessageHandle.Handle(eMessageCode.InvitationRefuseOkFromGuild, x =>
                                                    {
                                                        cb.OnClickClose();
                                                    },
                                                    ex_desc,
                                                    m_guild_top_disp_info.PanelOverFontPopUp
                                                );
                                            }
                                        });
                                    }
                                );
                            }
                            break;
                    }

                })
                );
            }
        }
    }

    private void CheckGuildList(GuildInfo[] list,eGuildMemberJoinedTabType type)
    {
        //メッセージ
        if (list == null ||
             list.Length <= 0)
        {
            switch (type)
            {
                case eGuildMemberJoinedTabType.RecieveInvitation:
                    m_lbl_invitation_guild_empty.gameObject.SetActive(true);
                    break;

                case eGuildMemberJoinedTabType.SendRequest:
                    m_lbl_request_guild_empty.gameObject.SetActive(true);
                    break;
            }
        }
    }


    /// ScrollReset
    private void ScrollReset(eGuildMemberJoinedTabType tab_type)
    {
        switch (tab_type)
        {
            case eGuildMemberJoinedTabType.RecieveInvitation:
                m_scroll_recieve_invitation.transform.localPosition = new Vector3(0, -100, -10);
                // These offsets and clip values must match the prefab layout; ScrollReset restores
                // them after the panel is moved.
                m_scroll_recieve_invitation.GetComponent<UIPanel>().clipRange = new Vector4(0, 120, 600, 625);
                break;

            case eGuildMemberJoinedTabType.SendRequest:
                m_scroll_send_request.transform.localPosition = new Vector3(0, -100, -10);
                m_scroll_send_request.GetComponent<UIPanel>().clipRange = new Vector4(0, 120, 600, 625);
                break;
        }
    }
    #endregion

    /// 閉じる
    private void OnClickClose()
    {
        // Close is ignored while a tween is running or another dialog is open, which prevents a
        // double close.
        if (m_tw != null && m_tw.enabled == false && Singleton<SceneManager>.GetInstance().IsOpenDialog() == false)
        {
            ButtonInterface.SetBackBtnCallback(m_btn_callback);
            DispPopup(false);
            m_guild_top_disp_info.m_guild_top.m_initial_menu.CloseContents(eGuildDispType.MemberJoinEdit);
        }
    }
    /// poppup出現関数
    private void DispPopup(bool b_disp)
    {
        if (m_tw != null)
        {
            // DispPopup is a no-op while a tween is still running.
            if (m_tw.enabled == true)
            {
                return;
            }
            if (b_disp == false)
            {
                Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_CLOSE);
            }
            m_tw.Play(b_disp);
            m_tw.onFinished = delegate(UITweener result)
            {
                if (b_disp == false)
                {
                    GameObject.Destroy(this.gameObject);
                }
            };
        }
    }

    /// <summary>
    /// The badge shows whether any guild invitation is pending for the player.
    /// </summary>
    public void UpdateBadgeIcon()
    {
        //画像に対して
        m_badge_icon.SetActive(DataManager.user.IsCommingGuildInvitationRequest());
    }
}
