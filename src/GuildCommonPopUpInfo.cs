/*
 * Shows a yes/no confirmation popup for a guild action, such as scouting, accepting, rejecting or
 * cancelling a request. Create builds it from a prefab under the guild top's popup panel and
 * registers it on the guild top. It shows the friend and/or guild row, sets Japanese prompt text
 * by popup type, and hands the confirm click to a GuildConfirmCallback. While open it takes over
 * the back button, and it gives the previous handler back when closed.
 */
using UnityEngine;
using System;

public class GuildCommonPopUpInfo : MonoBehaviour 
{
	GuildTopDispInfo m_guild_top_disp_info;
	/// <summary>
	/// The back-button handler that was active before this popup opened, restored on close.
	/// </summary>
	Action m_btn_callback;
	public FriendInfo m_friend_info;
	public GuildInfo m_guild_info;

	public UITweener m_tw;
	public GameObject m_panel_friend_list;
	public UILabel m_title_label;
	public UILabel m_scout_label;

	GuildConfirmCallback m_callback;

	/// <summary>
	/// Saves the current back-button handler before swapping in OnClickClose, so closing can
	/// restore it.
	/// </summary>
	static public GuildCommonPopUpInfo Create(GuildTopDispInfo guild_disp_info, FriendInfo friend_info, GuildInfo guild_info, eGuildPopUpType type, GuildConfirmCallback callback = null)
	{
		GameObject go_base = guild_disp_info.PanelPopUp;
		GameObject prefab = Resources.Load("2D/Prefab/guild/GuildCommonPopUpInfo") as GameObject;
		GameObject go = NGUITools.AddChild(go_base, prefab);
		GuildCommonPopUpInfo info = go.GetComponent<GuildCommonPopUpInfo> ();

		info.m_btn_callback = ApePlugin.ButtonInterface.GetBackBtnCallback();
		ApePlugin.ButtonInterface.SetBackBtnCallback(info.OnClickClose);
		info.m_guild_top_disp_info = guild_disp_info;
		info.m_guild_top_disp_info.m_guild_top.m_confirm_pop = info;
		info.m_friend_info = friend_info;
		info.m_guild_info = guild_info;

		info.Setting(type, callback);
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_OPEN01);
		return info;
	}

	void Setting(eGuildPopUpType type, GuildConfirmCallback callback)
	{
		m_callback = callback;
		// A friend row, a guild row, or both can be shown in the same panel.
		if (m_friend_info != null)
			FriendListInfo.Create (0, m_friend_info, eFriendListType.GuildPopUpConfirm, m_panel_friend_list);
		if (m_guild_info != null)
			GuildListInfo.Create (0, m_guild_info, eGuildListType.Confirm, m_panel_friend_list);

		// Friend-based types read m_friend_info.name and guild-based types read
		// m_guild_info.guild_name, so the matching info must be non-null. A type not listed keeps
		// the prefab's label text.
		switch (type) {
		case eGuildPopUpType.UserSearchResult:
			{
				m_scout_label.text = m_friend_info.name + " さんを\nギルドに勧誘しますか？";
				m_title_label.text = "検索結果";
			}
			break;

		case eGuildPopUpType.JoinAccept:
			{
				m_scout_label.text = m_friend_info.name + " さんを\nメンバーに迎えますか？";
				m_title_label.text = "確認画面";
			}
			break;

		case eGuildPopUpType.JoinCancel:
			{
				m_scout_label.text = m_friend_info.name + " さんからの\n入団申請を却下しますか？";
				m_title_label.text = "確認画面";
			}
			break;
			
		case eGuildPopUpType.ScoutCancel:
			{
				m_scout_label.text = m_friend_info.name + " さんへの\n勧誘を取り消しますか？";
				m_title_label.text = "確認画面";
			}
			break;

		case eGuildPopUpType.GuildToUserJoinAccept:
			{
				m_scout_label.text = m_guild_info.guild_name + " へ\n入団しますか？";
				m_title_label.text = "確認画面";
			}
			break;
			
		case eGuildPopUpType.GuildToUserJoinCancel:
			{
				m_scout_label.text = m_guild_info.guild_name + " さんからの\n入団申請を拒否しますか？";
				m_title_label.text = "確認画面";
			}
			break;

		case eGuildPopUpType.GuildToUserRequestCancel:
			{
				m_scout_label.text = m_guild_info.guild_name + " への\n入団申請を取り消しますか？";
				m_title_label.text = "確認画面";
			}
			break;

		case eGuildPopUpType.GuildSearchResult:
			{
				m_scout_label.text = m_guild_info.guild_name + " への\n入団申請を出しますか？";
				m_title_label.text = "ギルド申請確認";
			}
			break;
		}
		
		return;
	}

	/// <summary>
	/// Passes this popup to the confirm callback. The popup does not close itself here; the
	/// callback decides.
	/// </summary>
	void OnClickCallback()
	{
		if (m_callback != null) {
			m_callback(this);
		}
	}

	public void OnClickClose()
	{
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_CLOSE);
		DispPopup(false);
		ApePlugin.ButtonInterface.SetBackBtnCallback(m_btn_callback);
	}

	/// <summary>
	/// Plays the tween forward to show or in reverse to hide. Only a finished hide restores the
	/// back button and destroys the popup. Without a tween, nothing happens and the object stays.
	/// </summary>
	void DispPopup(bool b_disp)
	{
		if (m_tw != null)
		{
			m_tw.Play(b_disp);
			m_tw.onFinished = delegate(UITweener result) 
			{
				if(!b_disp)
				{
					ApePlugin.ButtonInterface.SetBackBtnCallback(m_btn_callback);
					Destroy(this.gameObject);
				}
			};
		}
	}
}
