using UnityEngine;

/// <summary>
/// プロフィール表示(自分: ユーザーメニューから / 他人: ギルドの活動履歴から)
/// </summary>
public class ProfileInfo : MonoBehaviour
{
	public UILabel m_name;
	public UILabel m_level;
	public UILabel m_my_id;
	public UILabel m_comment;
	public UISprite m_play_time_1;
	public UISprite m_play_time_2;
	public UISprite m_play_time_3;
	public GameObject m_emblem_root;

	// 他人のプロフィールを開いたギルド画面(自分の時は null)
	private GuildTopDispInfo m_guild_top_disp_info;

	/// <summary>
	/// 自分のプロフィール
	/// </summary>
	public void InitMyData(Profile owner)
	{
		daUser user = DataManager.user;
		SetData(user.name, user.level, user.my_id, user.comment, user.play_time_1, user.play_time_2, user.play_time_3, user.current_emblem_mst_id);
	}

	/// <summary>
	/// 他のユーザーのプロフィール
	/// </summary>
	public void InitOtherData(FriendInfo friend_info, GuildTopDispInfo guild_top_disp_info)
	{
		m_guild_top_disp_info = guild_top_disp_info;
		SetData(friend_info.name, friend_info.level, friend_info.my_id, friend_info.comment, friend_info.play_time_1, friend_info.play_time_2, friend_info.play_time_3, friend_info.current_emblem_mst_id);
	}

	private void SetData(string name, int level, int my_id, string comment, bool play_time_1, bool play_time_2, bool play_time_3, int emblem_mst_id)
	{
		m_name.text = name;
		m_level.text = level.ToString();
		m_my_id.text = my_id.ToString();
		m_comment.text = comment;
		m_play_time_1.color = play_time_1 ? Color.white : CommonColor.gray;
		m_play_time_2.color = play_time_2 ? Color.white : CommonColor.gray;
		m_play_time_3.color = play_time_3 ? Color.white : CommonColor.gray;
		UserEmblemInfo.Create(m_emblem_root, emblem_mst_id);
	}

	// 閉じるボタン(他人のプロフィールのみ)
	void OnClickClose()
	{
		if (m_guild_top_disp_info != null)
		{
			m_guild_top_disp_info.m_guild_top.m_friend_profile = null;
			Destroy(gameObject);
		}
	}
}
