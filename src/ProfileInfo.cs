/*
 * Fills a profile panel either from the local user's data or from a FriendInfo, both through
 * SetData. For the local user, the play-time toggles, the emblem and the two input fields can be
 * changed and saved. Edits stay in m_play_time and m_emblem_mst_id until OnClickSave sends them
 * together with the input texts. The server's reply is written back into DataManager.user, and
 * InitMyData redraws from it. Emblem choice fetches the owned emblems, spawns one button per
 * emblem named with its id, and OnClickSelectEmblem parses that name back.
 */
using UnityEngine;

/// <summary>
/// プロフィール表示(自分: ユーザーメニューから / 他人: ギルドの活動履歴から).
/// 自分のプロフィールは名前・ひとこと・プレイ時間帯・称号(持っている物から選ぶ)を変えて保存できる.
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
	// 自分のプロフィールの編集
	public UIInput m_input_name;
	public UIInput m_input_comment;
	// 持っている称号の選択肢の親 (選んだ称号はオブジェクト名で分かる)
	public GameObject m_emblem_list;

	/// <summary>
	/// Entries 0 to 2 belong to m_play_time_1 to m_play_time_3; SetData replaces the whole array.
	/// </summary>
	private bool[] m_play_time = new bool[3];
	/// <summary>
	/// The emblem currently shown; OnClickSave sends this value.
	/// </summary>
	private int m_emblem_mst_id;

	// 他人のプロフィールを開いたギルド画面(自分の時は null)
	private GuildTopDispInfo m_guild_top_disp_info;

	/// <summary>
	/// 自分のプロフィール
	/// </summary>
	public void InitMyData(Profile owner)
	{
		// The inputs are also seeded with the current values, so saving without edits sends them
		// back unchanged.
		daUser user = DataManager.user;
		SetData(user.name, user.level, user.my_id, user.comment, user.play_time_1, user.play_time_2, user.play_time_3, user.current_emblem_mst_id);
		m_input_name.text = user.name;
		m_input_comment.text = user.comment;
	}

	/// <summary>
	/// 他のユーザーのプロフィール
	/// </summary>
	public void InitOtherData(FriendInfo friend_info, GuildTopDispInfo guild_top_disp_info)
	{
		// Kept so OnClickClose can reset the guild screen. InitMyData never sets it.
		m_guild_top_disp_info = guild_top_disp_info;
		SetData(friend_info.name, friend_info.level, friend_info.my_id, friend_info.comment, friend_info.play_time_1, friend_info.play_time_2, friend_info.play_time_3, friend_info.current_emblem_mst_id);
	}

	private void SetData(string name, int level, int my_id, string comment, bool play_time_1, bool play_time_2, bool play_time_3, int emblem_mst_id)
	{
		m_name.text = name;
		m_level.text = level.ToString();
		m_my_id.text = my_id.ToString();
		m_comment.text = comment;
		m_play_time = new bool[] { play_time_1, play_time_2, play_time_3 };
		SetPlayTime();
		SetEmblem(emblem_mst_id);
	}

	private void SetPlayTime()
	{
		// White marks a selected time band and gray one that isn't selected.
		m_play_time_1.color = m_play_time[0] ? Color.white : CommonColor.gray;
		m_play_time_2.color = m_play_time[1] ? Color.white : CommonColor.gray;
		m_play_time_3.color = m_play_time[2] ? Color.white : CommonColor.gray;
	}

	private void SetEmblem(int emblem_mst_id)
	{
		m_emblem_mst_id = emblem_mst_id;
		// The previous emblem is removed first so that only one is shown.
		WidgetUtil.Destroy.Children(m_emblem_root);
		UserEmblemInfo.Create(m_emblem_root, emblem_mst_id);
	}

	// プレイ時間帯のボタン: 押した時間帯を切り替える
	void OnClickPlayTime(GameObject sender)
	{
		// Any sender other than the first two buttons maps to index 2.
		int index = sender == m_play_time_1.gameObject ? 0 : sender == m_play_time_2.gameObject ? 1 : 2;
		m_play_time[index] = !m_play_time[index];
		SetPlayTime();
	}

	// 称号ボタン: 持っている称号を選択肢に並べる
	void OnClickEmblem()
	{
		WebAPIRequest.Request<daEmblem>(GlobalDefine.EmblemGetURL, null, (response) => {
			daEmblem res = response as daEmblem;
			// On an error result the response goes to WebAPIResultHandle and the choice list is
			// left as it was.
			if (!res.IsOk()) {
				WebAPIResultHandle.Handle(res);
				return;
			}
			WidgetUtil.Destroy.Children(m_emblem_list);
			foreach (EmblemMstInfo emblem in res.emblem_mst_info) {
				UserEmblemInfo info = UserEmblemInfo.Create(m_emblem_list, emblem.emblem_mst_id);
				// The object name carries the emblem id so OnClickSelectEmblem can get it back
				// with int.Parse.
				info.gameObject.name = emblem.emblem_mst_id.ToString();
				UIButtonMessage button = info.gameObject.AddComponent<UIButtonMessage>();
				button.target = gameObject;
				button.functionName = "OnClickSelectEmblem";
			}
		});
	}

	// 選択肢の称号を選ぶ
	void OnClickSelectEmblem(GameObject sender)
	{
		SetEmblem(int.Parse(sender.name));
		// Clearing the choices closes the selection after a pick.
		WidgetUtil.Destroy.Children(m_emblem_list);
	}

	// 保存ボタン: 編集したプロフィールを送り、応答をユーザー情報に入れて出し直す
	void OnClickSave()
	{
		HttpUserProfileRequest req = new HttpUserProfileRequest();
		req.name = m_input_name.text;
		req.comment = m_input_comment.text;
		req.play_time_1 = m_play_time[0];
		req.play_time_2 = m_play_time[1];
		req.play_time_3 = m_play_time[2];
		req.emblem_mst_id = m_emblem_mst_id;
		WebAPIRequest.Request<HttpUserProfileRes>(GlobalDefine.UserProfileURL, req, (response) => {
			HttpUserProfileRes res = response as HttpUserProfileRes;
			if (!res.IsOk()) {
				WebAPIResultHandle.Handle(res);
				return;
			}
			daUser user = DataManager.user;
			user.name = res.name;
			user.comment = res.comment;
			user.play_time_1 = res.play_time_1;
			user.play_time_2 = res.play_time_2;
			user.play_time_3 = res.play_time_3;
			user.current_emblem_mst_id = res.emblem_mst_id;
			// Redraws the labels and inputs from the user data that was just updated.
			InitMyData(null);
		});
	}

	// 閉じるボタン(他人のプロフィールのみ)
	void OnClickClose()
	{
		// Acts only when the panel was opened from the guild screen; for the user's own profile
		// nothing happens.
		if (m_guild_top_disp_info != null)
		{
			m_guild_top_disp_info.m_guild_top.m_friend_profile = null;
			m_guild_top_disp_info.m_guild_top.m_profile.b_open_hero_detail = false;
			Destroy(gameObject);
		}
	}
}
