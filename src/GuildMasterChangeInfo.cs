/*
 * Opens a panel listing every guild member except the player, where picking a row starts handing
 * the master role to that member. Create puts the prefab under the main panel and saves the
 * current back-button handler before installing OnClickClose. It then registers the panel on the
 * guild top and starts Setting. Setting waits for the opening tween to stop and then builds rows
 * from DataManager.user.guild_info. A row tap chains a confirmation popup, GuildComm.MasterChange
 * and a success popup that ends in MasterChangeComplate. Closing plays the tween backwards and
 * destroys the panel when it finishes.
 */
using ApePlugin;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildMasterChangeInfo : MonoBehaviour
{
    private GuildTopDispInfo m_guild_top_disp_info = null;

    private System.Action m_btn_callback;

    public UITweener m_tw;
    public UIGrid m_grid;
    public UILabel m_empty_lbl;
	
    public static GuildMasterChangeInfo Create( GuildTopDispInfo guild_disp_info )
    {
        // インスタンス生成
        GameObject prefab = Resources.Load("2D/Prefab/guild/GuildMasterChangeInfo") as GameObject;
        GameObject obj = NGUITools.AddChild(guild_disp_info.PanelMain, prefab);
        GuildMasterChangeInfo script = obj.GetComponent<GuildMasterChangeInfo>();

        // The handler that was active before is kept so it can be put back on close. OnClickClose
        // relies on Create having filled m_btn_callback.
        script.m_btn_callback = ButtonInterface.GetBackBtnCallback();
        ButtonInterface.SetBackBtnCallback(script.OnClickClose);

        script.m_guild_top_disp_info = guild_disp_info;
        // OnClickClose checks this reference before telling the guild top that the panel closed.
        script.m_guild_top_disp_info.m_guild_top.m_master_change = script;
		
		// フッター
        FooterController.GetInstance().SetTextToMaquee(SceneDefine.GetSceneDesc("GuildTop" , GuildUtil.master_change_maquee_id));
		
		//オープンのSE
        Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_OPEN01);

        script.StartCoroutine(script.Setting());
        return script;
    }

    private IEnumerator Setting()
    {
        // The empty label is decided once, before any rows exist. It shows only when
        // IsGuildOtherMember returns false.
        m_empty_lbl.gameObject.SetActive(DataManager.user.IsGuildOtherMember() == false);

        // Polls once per frame while the tweener component stays enabled, so rows are added only
        // after the open animation has stopped.
        while (m_tw.enabled)
        {
            yield return 0;
        }

        CreateMemberList();
        yield break;
    }

    private void CreateMemberList()
    {
        // When guild info or its member list is null or empty, nothing is built and the grid is
        // not repositioned.
        if (DataManager.user.guild_info != null  && DataManager.user.guild_info.guild_member_list != null && DataManager.user.guild_info.guild_member_list.Length > 0)
        {
            for (int i = 0; i < DataManager.user.guild_info.guild_member_list.Length; i++)
            {
                // The player's own entry is skipped but the array index is kept as the row index:
                // members [A, self, B] give rows 0 and 2.
                if (DataManager.user.guild_info.guild_member_list[i].uid != DataManager.user.uid)
                {
                    FriendListInfo.Create(
                        i,
                        DataManager.user.guild_info.guild_member_list[i],
                        eFriendListType.GuildMasterChange,
                        m_grid.gameObject,
                        new FriendCallback((callback) =>
                        {
                            MessageExDesc ex_desc = new MessageExDesc();
                            // The chosen member's name goes into param_7, and the same description
                            // object feeds both the confirmation popup and the success popup.
                            ex_desc.param_7 = callback.name;
                            MessageHandle.Handle(eMessageCode.GuildMasterChangeConfirm,
                                // ポップアップコールバック
                                (confirm_cb) =>
                                {
                                    //yesの時だけ処理に繋げる
                                    if (confirm_cb == true)
                                    {
                                        // Runs only after a yes. Dismissing the success popup
                                        // raised from this request's callback hands control back
                                        // to the guild top.
                                        GuildComm.MasterChange(
                                            DataManager.user.guild_info.guild_data_id,
                                            callback.uid,
                                            master_change_cb =>
                                            {
                                                MessageHandle.Handle(eMessageCode.GuildMasterChangeOK,
                                                    end_callback =>
                                                    {
                                                        m_guild_top_disp_info.m_guild_top.MasterChangeComplate();
                                                    },
                                                    ex_desc,
                                                    m_guild_top_disp_info.PanelPopUp
                                                );
                                            }
                                        );
                                    }
                                },
                                ex_desc,
                                m_guild_top_disp_info.PanelPopUp
                            );
                        }
                    ));
                }
            }
            // Makes the grid lay out the newly added rows on its next update.
            m_grid.repositionNow = true;
        }
    }
    
    public void OnClickClose()
    {
        Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_CLOSE);
        DispPopup(false);
        // The saved handler is restored at once, and the tween's onFinished restores it again when
        // the close animation ends.
        ButtonInterface.SetBackBtnCallback(m_btn_callback);
        if (m_guild_top_disp_info.m_guild_top.m_master_change != null)
            m_guild_top_disp_info.m_guild_top.OnClickCloseMasterChange();
    }
    
    private void DispPopup(bool b_disp)
    {
        if (m_tw != null)
        {
            m_tw.Play(b_disp);
            // onFinished is replaced on every call. Only the closing direction resets the footer
            // to the guild-edit marquee and destroys the panel. With no tweener, the panel is
            // never destroyed.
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
