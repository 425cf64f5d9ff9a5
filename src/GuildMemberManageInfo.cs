/*
 * Opens a panel listing every guild member except the player, where picking a row lets the player
 * expel that member. Create puts the prefab under the main panel, swaps the back-button handler
 * for OnClickClose and registers on the guild top as m_member_manage. It then starts Setting,
 * which waits for the opening tween before building rows. A confirmed expel sends a "guild/expel"
 * request. On success the cached member list is replaced with the server's list, a success popup
 * is shown and Reload rebuilds the list. Reload clears the grid, waits until the old rows are
 * gone, resets the scroll view and runs Setting again.
 */
using ApePlugin;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildMemberManageInfo : MonoBehaviour
{
    private GuildTopDispInfo m_guild_top_disp_info = null;

    private System.Action m_btn_callback;

    public UITweener m_tw;
    public UIGrid m_grid;
    public GameObject m_scroll;
    public UILabel m_empty_lbl;
	
    public static GuildMemberManageInfo Create( GuildTopDispInfo guild_disp_info )
    {
        // インスタンス生成
        GameObject prefab = Resources.Load("2D/Prefab/guild/GuildMemberManageInfo") as GameObject;
        GameObject obj = NGUITools.AddChild(guild_disp_info.PanelMain, prefab);
        GuildMemberManageInfo script = obj.GetComponent<GuildMemberManageInfo>();

        // The saved handler is restored in OnClickClose and again when the close tween finishes.
        script.m_btn_callback = ButtonInterface.GetBackBtnCallback();
        ButtonInterface.SetBackBtnCallback(script.OnClickClose);

        script.m_guild_top_disp_info = guild_disp_info;
        script.m_guild_top_disp_info.m_guild_top.m_member_manage = script;

        //フッター
        FooterController.GetInstance().SetTextToMaquee(SceneDefine.GetSceneDesc("GuildTop" , GuildUtil.member_manage_maquee_id));

        //オープンのSE
        Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_OPEN01);

        script.StartCoroutine( script.Setting() );
        return script;
    }

    private IEnumerator Setting()
    {
        // Runs again after every Reload, so the empty label appears once the last other member has
        // been expelled.
        m_empty_lbl.gameObject.SetActive(DataManager.user.IsGuildOtherMember() == false);

        // Waits frame by frame until the tweener component is disabled. During a reload the tween
        // is already idle, so this passes at once.
        while (m_tw.enabled)
        {
            yield return 0;
        }

        CreateMemberList();
        yield break;
    }


    /// 作成処理
    private void CreateMemberList()
    {
        if (DataManager.user.guild_info != null  && DataManager.user.guild_info.guild_member_list != null && DataManager.user.guild_info.guild_member_list.Length > 0)
        {
            for (int i = 0; i < DataManager.user.guild_info.guild_member_list.Length; i++)
            {
                // The player's own entry gets no row, and the array index is kept as the row
                // index.
                if (DataManager.user.guild_info.guild_member_list[i].uid != DataManager.user.uid)
                {
                    FriendListInfo.Create(
                        i,
                        DataManager.user.guild_info.guild_member_list[i],
                        eFriendListType.GuildMemberManage,
                        m_grid.gameObject,
                        new FriendCallback((callback) =>
                        {
                            // Each tap builds a new description carrying the target's name, which
                            // both the confirmation popup and the success popup show.
                            MessageExDesc ex_desc = new MessageExDesc();
                            ex_desc.param_7 = callback.name;

                            //メンバー追放
                            MessageHandle.Handle(eMessageCode.GuildMemberExpulsionConfirm,
                                // ポップアップコールバック
                                (confirm_cb) =>
                                {
                                    //yesの時だけ処理に繋げる
                                    if (confirm_cb == true)
                                    {
                                        // Sent only after a yes, with the cached guild id and the
                                        // tapped row's uid.
                                        HttpExpelReq param = new HttpExpelReq();
                                        param.guild_data_id = DataManager.user.guild_info.guild_data_id;
                                        param.uid = callback.uid;
                                        WebAPIRequest.Request<HttpExpelRes>("guild/expel", param, response =>
                                        {
                                            HttpExpelRes result = response as HttpExpelRes;
                                            if (result.IsOk() == true)
                                            {
                                                // The list is replaced before Reload so that the
                                                // rebuild shows only the members the server
                                                // returned.
                                                DataManager.user.guild_info.guild_member_list = result.guild_member_list;
                                                // The success popup has no callback, so the reload
                                                // starts immediately instead of waiting for the
                                                // popup to be dismissed.
                                                MessageHandle.Handle(eMessageCode.GuildMemberExpulsionOK, null, ex_desc, m_guild_top_disp_info.PanelPopUp);
                                                StartCoroutine(Reload());
                                            }
                                            else
                                            {
                                                //失敗したときは原因について帰ってくる
                                                WebAPIResultHandle.Handle(result);
                                            }
                                        });
                                    }
                                },
                                ex_desc,
                                m_guild_top_disp_info.PanelPopUp
                            );
                        }
                    ));
                }
            }
            m_grid.repositionNow = true;
        }
    }

    //スクロールの初期化を行わないとdrugできなくなる場合があるため
    private IEnumerator Reload()
    {
        m_empty_lbl.gameObject.SetActive(DataManager.user.IsGuildOtherMember() == false);

        // Destroying children may not take effect immediately. Waiting for childCount to reach
        // zero keeps old and new rows from being mixed in the grid.
        WidgetUtil.Destroy.Children(m_grid.gameObject);
        while (m_grid.transform.childCount != 0)
        {
            yield return 0;
        }

        // The scroll offset is reset and the clip is set to a fixed rectangle, given as NGUI's
        // (center x, center y, width, height).
        m_scroll.transform.localPosition = Vector3.zero;
        m_scroll.GetComponent<UIPanel>().clipRange = new Vector4(0, -280, 580, 720);

        StartCoroutine(Setting());

        yield break;
    }

    
    public void OnClickClose()
    {
        Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_CLOSE);
        DispMakeLobbyPopup(false);
        ButtonInterface.SetBackBtnCallback(m_btn_callback);
        // Unlike the master-change panel, this notifies the guild top without checking its
        // reference first.
        m_guild_top_disp_info.m_guild_top.OnClickCloseMemberManage();
    }
    
    
    private void DispMakeLobbyPopup(bool b_disp)
    {
        if (m_tw != null)
        {
            m_tw.Play(b_disp);
            // Only the closing direction resets the footer and destroys the panel. With no
            // tweener, the panel stays in place.
            m_tw.onFinished = delegate(UITweener result)
            {
                if (b_disp == false)
                {
                    FooterController.GetInstance().SetTextToMaquee(SceneDefine.GetSceneDesc("GuildTop", GuildUtil.guild_edit_maquee_id));
                    ButtonInterface.SetBackBtnCallback(m_btn_callback);
                    GameObject.Destroy(this.gameObject);
                }
            };
        }
    }
}
