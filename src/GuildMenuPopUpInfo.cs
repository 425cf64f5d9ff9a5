/*
 * Shows the guild menu popup under the popup panel, with the master variant or the member variant
 * chosen by whether the player is master. Masters also get a join-request badge. A button press
 * closes the popup and passes the button GameObject's name to OnClickGuildMenu, so object names
 * act as the menu commands. Closing clears the profile's b_open_guild_menu flag and restores the
 * saved back handler.
 */
using ApePlugin;
using UnityEngine;

public class GuildMenuPopUpInfo : MonoBehaviour
{
    private System.Action m_btn_callback;
    private GuildTopDispInfo m_top_disp_info = null;

    public UITweener m_tw = null;
    public GameObject m_member_menu = null;
    public GameObject m_master_menu = null;
    public GameObject m_join_request_badge = null;

    /// <summary>
    /// Create
    /// </summary>
    static public GuildMenuPopUpInfo Create( GuildTopDispInfo guild_controller )
    {
        // インスタンス生成
        GameObject prefab = Resources.Load("2D/Prefab/guild/GuildMenuPopUpInfo") as GameObject;
        GameObject obj = NGUITools.AddChild(guild_controller.PanelPopUp, prefab);
        GuildMenuPopUpInfo script = obj.GetComponent<GuildMenuPopUpInfo>();

        script.m_btn_callback = ButtonInterface.GetBackBtnCallback();
        ButtonInterface.SetBackBtnCallback(script.OnClickClose);

        script.m_top_disp_info = guild_controller;
        script.m_top_disp_info.m_guild_top.m_guild_menu = script;

        script.Setting();
        
        Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_OPEN01);

        return script;
    }

    /// Setting
    private void Setting()
    {
        bool flag = true;
        if (DataManager.user.guild_info != null)
        {
            // Exactly one variant is activated when guild info exists. With no guild info, neither
            // SetActive runs and both keep their prefab state.
            m_member_menu.SetActive(!DataManager.user.guild_info.IsMaster(DataManager.user.uid));
            m_master_menu.SetActive((DataManager.user.guild_info.IsMaster(DataManager.user.uid) == flag));
        }

        UpdateBadgeIcon();
    }
    
    /// OnClickBtn
    private void OnClickBtn(GameObject sender)
    {
        // The back handler is not restored here but only when the close tween finishes, through
        // DispPopup.
        DispPopup(false);

        Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_CLOSE);

        m_top_disp_info.m_guild_top.OnClickGuildMenu(sender.name);
    }

    /// OnClickClose
    private void OnClickClose()
    {
        // Clearing this flag only on an explicit close leaves it as it is when a menu button is
        // chosen.
        m_top_disp_info.m_guild_top.m_profile.b_open_guild_menu = false;
        Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_CLOSE);

        DispPopup(false);
        ButtonInterface.SetBackBtnCallback(m_btn_callback);
    }

    /// <summary>
    /// Public so the badge can be refreshed while the popup is open. For non-masters the badge is
    /// left untouched.
    /// </summary>
    public void UpdateBadgeIcon()
    {
        if (DataManager.user.guild_info != null && DataManager.user.guild_info.IsMaster(DataManager.user.uid))
        {
            m_join_request_badge.SetActive(DataManager.user.IsCommingGuildJoinRequest());
        }
    }

    /// DispPopup
    private void DispPopup(bool b_disp)
    {
        if (m_tw != null)
        {
            m_tw.Play(b_disp);
            // onFinished is replaced on each call. With no tweener, neither the restore nor the
            // destroy happens.
            m_tw.onFinished = delegate(UITweener result)
            {
                if (b_disp == false)
                {
                    ButtonInterface.SetBackBtnCallback(m_btn_callback);
                    GameObject.Destroy(this.gameObject);
                }
            };
        }
    }
}
