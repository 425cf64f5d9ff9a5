/*
 * Top bar of the guild screen. GuildTop.InitSetting creates it under DispRoot and links it both
 * ways with the controller. Setting refreshes the badge, shows the menu button only for a player
 * in a guild, shows the chat button only for a guild member outside review mode, and replays the
 * slide-in tween of each visible button. The click handlers open the guild menu popup, join the
 * guild's chat room, or toggle between the profile and the guild edit page.
 */
using UnityEngine;

public class GuildTopDispInfo : MonoBehaviour 
{
	public GameObject PanelMain;		// メインパネル.
	public GameObject PanelTutorial;	// チュートリアルパネル.	
	public GameObject PanelPopUp;		// ポップアップパネル.
	public GameObject PanelOverFontPopUp;	// ポップアップ最前面パネル.
	public GameObject PanelProfile;		// プロフィールパネル.
	public GameObject PanelRanking;		// ランキングパネル.

	public UITexture		m_bg;			// 背景.
	public UITexture		m_bg_title;		// タイトル背景.
	public GuildTop			m_guild_top;	// トップ画面情報.
	public GameObject		m_btn_menu;		// メニューボタン.
	public GameObject		m_btn_lobi_chat;// チャットボタン.
	public GameObject		m_badge_icon;	// バッジアイコン.

	public static GuildTopDispInfo Create(GuildTop guild_controller)
	{
		GameObject obj = guild_controller.DispRoot;

		GameObject prefab = Resources.Load("2D/Prefab/guild/GuildTopDispInfo") as GameObject;
		GameObject child = NGUITools.AddChild(obj, prefab);
		GuildTopDispInfo script = child.GetComponent<GuildTopDispInfo>();

		script.m_guild_top = guild_controller;
		// GuildTop.Start and InitSetting depend on this back-reference being set before Create
		// returns.
		script.m_guild_top.m_guild_top_disp = script;
		script.Setting();
		return script;
	}

	/// <summary>
	/// 設定.
	/// </summary>
	public void Setting()
	{
		// バッジアイコン更新.
		UpdateBadgeIcon();

		// ギルド情報が無い時はボタンを無くし、レビュー中はチャットボタンも無くす.
		bool b_guild = (DataManager.user.guild_info != null);
		bool b_review = DataManager.isReview();
		m_btn_menu.SetActive(b_guild);
		m_btn_lobi_chat.SetActive(b_guild && !b_review);
		// Only buttons made active above replay their TweenPosition.
		if (m_btn_menu.activeSelf == true)
		{
			TweenPosition tw_menu = m_btn_menu.GetComponent<TweenPosition>();
			tw_menu.Play(true);
		}
		if (m_btn_lobi_chat.activeSelf == true)
		{
			TweenPosition tw_chat = m_btn_lobi_chat.GetComponent<TweenPosition>();
			tw_chat.Play(true);
		}
	}

	/// <summary>
	/// ギルドメニューを開く処理.
	/// </summary>
    private void OnClickGuildMenu()
    {
		// Flags the profile that the menu popup is open; picking "BtnProfile" while the profile is
		// visible clears the flag again in GuildTop.MoveMenu.
		m_guild_top.m_profile.b_open_guild_menu = true;
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);
		GuildMenuPopUpInfo.Create(this);
	}

	/// <summary>
	/// ギルドチャットを開く処理.
	/// </summary>
	private void OnClickLobiChat()
	{
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);
		int room_id = DataManager.user.guild_info.guild_data_id;
		string room_name = DataManager.user.guild_info.guild_name;
		// The guild's numeric data id, converted to a string, serves as the chat group's
		// identifier.
		Singleton<LobiChatManager>.GetInstance().LobiChat.CreateGroup(room_id.ToString(), room_name);
	}

    /// <summary>
    /// プロフィール編集のボタンを押した時の処理.
    /// </summary>
	private void OnClickProfileMenu()
    {
        if (DataManager.user.guild_info != null)
        {
            Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);
		
			// 編集ページを開いていたら閉じるを開いていなかったら編集ページを開く.
			if(m_guild_top.m_edit != null && m_guild_top.m_edit.gameObject.activeSelf)
			{
				m_guild_top.m_edit.OnClickClose();
			}
			else
			{
				m_guild_top.OnClickGuildMenu("BtnProfile");
			}
		}
	}

	/// <summary>
	/// ギルドバッジを更新する.
	/// </summary>
	public void UpdateBadgeIcon()
	{
		// The badge appears when either an invitation or a join request is pending.
		if(DataManager.user.IsCommingGuildInvitationRequest() || DataManager.user.IsCommingGuildJoinRequest())
		{
			m_badge_icon.SetActive(true);
		}
		else
		{
			m_badge_icon.SetActive(false);
		}
	}
}
