/*
 * A panel for inviting a user to the guild by typing their ID. Every frame, Update checks the
 * typed text and enables the OK button only for valid input. A search runs as a coroutine that
 * rejects the player's own ID and then waits for the friend search callback. The first match is
 * shown in a common popup whose confirm action sends the invitation. A second button opens the
 * official community after a message.
 */
using UnityEngine;
using System.Collections;

public class GuildScoutInfo : MonoBehaviour
{
    /// <summary>
    /// The guild top screen that owns this panel; Create sets it.
    /// </summary>
    GuildTopDispInfo m_guild_top_disp_info;

    public UIInput m_input_uid;

    public UITweener m_tw;

    public UIButton m_btn_ok;

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// Runs every frame, so the OK button follows the input without waiting for any change
		// event.
		CheckText();
	}

    //-----------------------------
    // 生成
    public static GuildScoutInfo Create(GuildTopDispInfo guild_disp_info)
    {
        GameObject parent = guild_disp_info.PanelMain;
        GameObject pref = Resources.Load("2D/Prefab/guild/GuildScoutInfo") as GameObject;
        GameObject object_search = NGUITools.AddChild(parent, pref);
        GuildScoutInfo scout = object_search.GetComponent<GuildScoutInfo>();

        scout.m_guild_top_disp_info = guild_disp_info;
        // Registers this panel on the guild top screen.
        scout.m_guild_top_disp_info.m_guild_top.m_scout = scout;

        FooterController.GetInstance().SetTextToMaquee(SceneDefine.GetSceneDesc("GuildTop", GuildUtil.member_search_maquee_id));

        // SEの再生
		SoundManager sound_instance = Singleton<SoundManager>.GetInstance();
		sound_instance.PlaySE(eSound.WINDOW_OPEN01);

        return scout;
    }

    //-----------------------------
    // OnClick
    void OnClickSearch()
    {
        StartCoroutine(SearchProcess());
    }

    IEnumerator SearchProcess()
    {
        // 入力したIDが自分のIDならエラーメッセージ
        if (m_input_uid.text.Equals(DataManager.user.my_id.ToString()))
        {
            MessageHandle.Handle(eMessageCode.InputMyIDError);
            yield break;
        }

        HttpFriendDataRes res_user = null;
        // The callback only stores the response; the loop below waits for it. If the callback
        // never fires, the coroutine keeps waiting.
        FriendComm.SearchById(m_input_uid.text, (HttpFriendDataRes user) =>
        {
            res_user = user;
        });

        // Checks once per frame until the search callback has filled res_user.
        while (res_user == null)
        {
            yield return 0;
        }

        // 検索結果が０件だったらエラーメッセージ
        if (res_user.search_result.Length <= 0)
        {
            MessageHandle.Handle(eMessageCode.FriendFailToSearch);
            yield break;
        }

        GuildCommonPopUpInfo.Create(m_guild_top_disp_info, res_user.search_result[0], null, eGuildPopUpType.UserSearchResult,
                                        (GuildCommonPopUpInfo callback) =>
                                        {
                                            // Sends the invitation to the uid shown in the popup.
                                            // After the success message, the popup closes itself.
                                            GuildComm.InvitationToUser(callback.m_friend_info.uid, (HttpGuildInvitationRes invitation_result) =>
                                            {
                                               MessageHandle.Handle(eMessageCode.GuildScoutOK, (bool result) =>
                                                {
                                                    callback.OnClickClose();
                                                });
                                            });
                                        });
    }

    void OnClickLobiCommunity()
    {
		SoundManager sound_instance = Singleton<SoundManager>.GetInstance();
		sound_instance.PlaySE(eSound.BUTTON_2);

        // The community handler runs only after the message has been handled.
        MessageHandle.Handle(eMessageCode.GuildOfficialLobi, (bool result) =>
        {
            CommunityBridge.officialCommunityHandler();
        });
    }

    void CheckText()
    {
        bool b_ok = false;

        // The OK button is enabled only when the check passes. It is checked every frame.
        if (InputUtil.CheckTextCode(m_input_uid.text, 9, m_input_uid.maxChars) == eInputStatus.Ok)
        {
            //入力内容が適切であればボタン有効
            b_ok = true;
        }

		// Assigned on every check, so the button turns off again as soon as the input stops
		// passing.
		m_btn_ok.isEnabled = b_ok;
    }
}
