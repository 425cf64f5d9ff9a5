/*
 * Shows the guild's member count against its capacity and one row per member, built from a fresh
 * GuildComm.GetGuildData response rather than the cached member list. Create registers the panel
 * as m_member_list on the guild top, sets the footer text and plays the open sound. It then calls
 * Setting directly, with no wait for a tween. The back-button handler is left untouched. Rows
 * appear only when the server callback runs, and the leave flow runs entirely inside nested popup
 * and request callbacks.
 */
using ApePlugin;
using UnityEngine;

/// <summary>
/// Member list with count and capacity. The player's own row offers leaving the guild; another
/// member's row opens the member's profile (FriendListInfo.Call).
/// </summary>
public class GuildMemberListInfo : MonoBehaviour
{
    private GuildTopDispInfo m_guild_top_disp_info = null;
    
    public UITweener m_tw;
    public UIGrid m_grid;
    public UILabel m_member_num;

    static public GuildMemberListInfo Create( GuildTopDispInfo guild_disp_info )
    {
        // インスタンス生成
        GameObject prefab = Resources.Load("2D/Prefab/guild/GuildMemberListInfo") as GameObject;
        GameObject obj = NGUITools.AddChild(guild_disp_info.PanelMain, prefab);
        GuildMemberListInfo script = obj.GetComponent<GuildMemberListInfo>();

        script.m_guild_top_disp_info = guild_disp_info;
        script.m_guild_top_disp_info.m_guild_top.m_member_list = script;


        //フッター
        FooterController.GetInstance().SetTextToMaquee(SceneDefine.GetSceneDesc("GuildTop", GuildUtil.member_list_maquee_id));

        //オープンのSE
        Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_OPEN01);

        script.Setting();
        return script;
    }

    /// Setting
    private void Setting()
    {
        // Without cached guild info, no request is made and both the label and the grid stay as
        // the prefab left them.
        if (DataManager.user.guild_info != null)
        {
            GuildComm.GetGuildData(DataManager.user.guild_info.guild_data_id, (guild_data_res) =>
            {
                // The count comes from the response, so 12 members in a guild of capacity 30 gives
                // "12 / 30".
                m_member_num.text = guild_data_res.guild_info.guild_member_list.Length.ToString() + " / " + guild_data_res.guild_info.capacity.ToString() ;

                for (int i = 0; i < guild_data_res.guild_info.guild_member_list.Length; i++)
                {
                    FriendListInfo create_Info = null;
                    // Null entries fail this check and go to the else branch, which passes them to
                    // FriendListInfo.Create as they are.
                    if (guild_data_res.guild_info.guild_member_list[i] != null
                        && guild_data_res.guild_info.guild_member_list[i].uid == DataManager.user.uid)
                    {
                        //ギルドから抜ける処理
                        eFriendListType flag = eFriendListType.GuildMemberListSelf;
                        // A master in a guild of more than one member gets GuildPopUpConfirm. A
                        // sole master or an ordinary member gets GuildMemberListSelf. So a master
                        // with 3 members gets the confirm type and a master alone gets the self
                        // type.
                        if (DataManager.user.guild_info.IsMaster(DataManager.user.uid)
                            && guild_data_res.guild_info.guild_member_list.Length > 1)
                        {
                            flag = eFriendListType.GuildPopUpConfirm;
                        }

                        // Tapping the self row asks for leave confirmation. Only a yes sends
                        // GuildComm.Leave, with the uid taken from the tapped row and the guild id
                        // taken from the response.
                        create_Info = FriendListInfo.Create(
                            i,
                            DataManager.user.guild_info.guild_member_list[i],
                            flag,
                            m_grid.gameObject,
                            friend_cb =>
                            {
                                MessageHandle.Handle(eMessageCode.GuildLeaveConfirm,
                                    res =>
                                    {
                                        if (res == true)
                                        {
                                            GuildComm.Leave(friend_cb.uid, guild_data_res.guild_info.guild_data_id, leave_callback =>
                                            {
                                                // A failed leave result shows nothing here. An OK
                                                // result shows the success popup, and dismissing
                                                // that popup calls LeaveGuild on the guild top.
                                                if (leave_callback.IsOk() == true)
                                                {
                                                    MessageHandle.Handle(eMessageCode.GuildLeaveOK,
                                                        ok_callback =>
                                                        {
                                                            m_guild_top_disp_info.m_guild_top.LeaveGuild();
                                                        }
                                                    );
                                                }
                                            });
                                        }
                                    }
                                );
                            }
                        );
                    }
                    else
                    {
                        // Other members' rows get no tap callback from this panel.
                        create_Info = FriendListInfo.Create(
                            i,
                            guild_data_res.guild_info.guild_member_list[i],
                            eFriendListType.GuildMemberList,
                            m_grid.gameObject,
                            null
                        );
                    }
                    // Every row, the player's own included, gets the popup panel and the guild
                    // display info so it can open its own popups.
                    create_Info.SetPopupParent(m_guild_top_disp_info.PanelPopUp);
                    create_Info.m_guild = m_guild_top_disp_info;
                }
                // Repositioning is requested inside the callback because the rows only exist once
                // the response has arrived.
                m_grid.repositionNow = true;
            });
        }
    }
}
