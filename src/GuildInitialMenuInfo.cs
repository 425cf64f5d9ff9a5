/*
 * Shows the first guild menu for a player, with buttons for search, create, scout and community
 * that slide in and out on four tweens. Create builds it under the guild top panel, registers it
 * on the guild top object and sets the invitation badge. A menu button slides the menu out; a
 * coroutine then waits for the tweens and opens the chosen popup. ReturnMenu waits for that
 * popup's tween and slides the menu back in. b_move_menu blocks further presses from the moment a
 * button is pressed until the opened popup's tween has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildInitialMenuInfo : MonoBehaviour
{
    GuildTopDispInfo m_guild_top_disp;
    public UITweener m_search_tw;
    public UITweener m_create_tw;
    public UITweener m_scout_tw;
    public UITweener m_community_tw;
    public GameObject m_info_icon;

    bool b_guild_info_update = false;   // 情報が更新中
    bool b_joined_update = false;       // 参加依頼更新中
    bool b_move_menu = false;           // メニューの移動中

    static public GuildInitialMenuInfo Create(GuildTopDispInfo guild_controller)
    {
        GameObject parent = guild_controller.PanelMain;
        GameObject prefab = Resources.Load("2D/Prefab/guild/GuildInitialMenuInfo") as GameObject;
        GameObject obj = NGUITools.AddChild(parent, prefab);

        GuildInitialMenuInfo script = obj.GetComponent<GuildInitialMenuInfo>();

        script.m_guild_top_disp = guild_controller;
        script.m_guild_top_disp.m_guild_top.m_initial_menu = script;

        script.Setting();

        Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_OPEN01);

        // 画面下部運営テキスト更新
        FooterController.GetInstance().SetTextToMaquee(SceneDefine.GetSceneDesc("GuildTop", GuildUtil.init_guild_top_maquee_id));
        return script;
    }

    void Setting()
    {
        UpdateBadgeIcon();
    }

    // 作成画面表示
    void OnClickGuildCreate()
    {
        // Opens the guild creation popup directly without sliding the menu out, and stores it on
        // the guild top object.
        m_guild_top_disp.m_guild_top.m_create_pop = GuildCreatePopUpInfo.Create(m_guild_top_disp);
    }

    // 公式Lobiページ表示
    void OnClickLobiCommunity()
    {
        MessageHandle.Handle(eMessageCode.GuildOfficialLobi, (result) =>
        {
            // The community page opens only from the message callback, whatever result that
            // callback reports.
            CommunityBridge.officialCommunityHandler();
        }); 
    }

    /// <summary>
    /// Passing true slides the four menu parts in and refreshes the footer text; passing false
    /// slides them out.
    /// </summary>
    public void MoveMenu(bool b_in)
    {
        if (b_in)
        {
            Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_OPEN01);
            FooterController.GetInstance().SetTextToMaquee(SceneDefine.GetSceneDesc("GuildTop", GuildUtil.init_guild_top_maquee_id));
        }
        else
            Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_CLOSE);
        m_search_tw.Play(b_in);
        m_create_tw.Play(b_in);
        m_scout_tw.Play(b_in);
        m_community_tw.Play(b_in);
    }

    public void ExitInitialMenu()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Button handler for the menu entries; sender's object name decides which popup opens.
    /// </summary>
    void OnClickInitialMenu(GameObject sender)
    {
        // 連打防止
        if (!b_move_menu)
        {
            b_move_menu = true;
            MoveMenu(false);
            StartCoroutine(MoveMenu(sender));
        }
    }

    IEnumerator MoveMenu(GameObject sender)
    {
        // Keeps waiting only while all three tweens are still enabled; the community tween is not
        // checked.
        while (m_search_tw.enabled == true && m_create_tw.enabled == true && m_scout_tw.enabled == true)
            yield return 0;

        // Names other than these two open nothing and leave b_move_menu set, so later menu presses
        // are ignored.
        switch (sender.name)
        {
            case "BtnInvitationAccept":
                GuildMemberJoinedEditPopUpInfo.Create(m_guild_top_disp);
                // Waits for the new popup's open tween through the reference its Create stored on
                // the guild top object, then allows menu presses again.
                while (m_guild_top_disp.m_guild_top.m_member_join_invitaion_edit.m_tw.enabled)
                    yield return 0;
                b_move_menu = false;
                break;
            case "BtnSearch":
                GuildSearchInfo.Create(m_guild_top_disp);
                while (m_guild_top_disp.m_guild_top.m_search.m_tw.enabled)
                    yield return 0;
                b_move_menu = false;
                break;
        }
    }

    public void CloseContents(eGuildDispType type)
    {
        StartCoroutine(ReturnMenu(type));
    }

    /// <summary>
    /// Waits for the closing popup's tween, or for its reference to become null, before sliding the
    /// menu back in; other display types slide the menu in at once.
    /// </summary>
    public IEnumerator ReturnMenu(eGuildDispType type)
    {
        switch (type)
        {
            case eGuildDispType.MemberJoinEdit:
                while (m_guild_top_disp.m_guild_top.m_member_join_invitaion_edit != null && m_guild_top_disp.m_guild_top.m_member_join_invitaion_edit.m_tw.enabled)
                    yield return 0;
                break;
            case eGuildDispType.Search:
                while (m_guild_top_disp.m_guild_top.m_search != null && m_guild_top_disp.m_guild_top.m_search.m_tw.enabled)
                    yield return 0;
                break;
        }
        MoveMenu(true);
    }

    /// <summary>
    /// Shows the badge while the player has pending guild invitations.
    /// </summary>
    public void UpdateBadgeIcon() { m_info_icon.SetActive(DataManager.user.IsCommingGuildInvitationRequest()); }
}
