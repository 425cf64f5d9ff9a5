/*
 * Create instantiates the row prefab under a parent, matches the parent's layer and fills the row
 * through Setting. Setting shows only the button group indexed by the list type and adds a
 * share-unit icon, an emblem and, for friend-type rows, a point view. Each button handler records
 * accept or reject in m_is_accept and then calls Call. Call passes the friend to the callback, or,
 * when there is no callback and a guild screen is set, fetches and opens that member's profile.
 * StartFriendRequest runs its own chain of confirm, send and notice.
 */
using UnityEngine;

/// <summary>
/// フレンド(ギルドメンバー)一覧の1行。名前・ランク・ひとこと・シェアユニット・称号を表示し、
/// 種別(eFriendListType)ごとのボタンを出す。ボタンが押されたらコールバックにフレンドを返す。
/// </summary>
public class FriendListInfo : MonoBehaviour
{
	public UILabel m_name;
	public UILabel m_level;
	public UILabel m_comment;
	public Transform m_UnitRoot;
	public GameObject m_emblem_root;
	public GameObject m_point_root;

	/// <summary>
	/// eFriendListType ごとのボタン群(シェア画面では3番がシェアボタン)
	/// </summary>
	public GameObject[] m_node_list = new GameObject[13];

	/// <summary>フレンド画面から開いた時の画面</summary>
	public Friend m_friend;

	/// <summary>ギルド画面から開いた時の画面</summary>
	public GuildTopDispInfo m_guild;

	private FriendInfo m_friend_info;
	private FriendCallback m_callback;
	private FriendPointInfo m_point_info;
	// 承認:true 拒否:false
	private bool m_is_accept = false;

	public FriendInfo friend_info { get { return m_friend_info; } }

	/// <summary>
	/// When callback is left null, button presses go to the guild profile path in Call.
	/// </summary>
	public static FriendListInfo Create(int index, FriendInfo friend_info, eFriendListType type, GameObject parent, FriendCallback callback = null)
	{
		GameObject prefab = Resources.Load("2D/Prefab/Friend/FriendListInfo") as GameObject;
		prefab = NGUITools.AddChild(parent, prefab);
		WidgetUtil.Set.Layer(prefab.transform, parent.layer);

		FriendListInfo script = prefab.GetComponent<FriendListInfo>();
		script.Setting(index, friend_info, type, callback);
		return script;
	}

	private void Setting(int index, FriendInfo friend_info, eFriendListType type, FriendCallback callback)
	{
		m_friend_info = friend_info;
		m_callback = callback;

		m_name.text = friend_info.name;
		m_level.text = friend_info.level.ToString();
		m_comment.text = friend_info.comment;

		// 表示するタイプのボタンだけ出す
		for (int i = 0; i < m_node_list.Length; i++)
		{
			if (m_node_list[i] != null)
			{
				// Only the group whose index equals the type is active; every other group is
				// hidden.
				m_node_list[i].SetActive(i == (int)type);
			}
		}

		// If the share unit is missing or its master id is 0 or less, the unit slot stays empty.
		if (friend_info.share_unit != null && friend_info.share_unit.unit_player_mst_id > 0)
		{
			UnitIconController icon = UnitIconController.Create();
			icon.transform.parent = m_UnitRoot;
			icon.transform.localPosition = Vector3.zero;
			icon.transform.localScale = Vector3.one;
			icon.RefreshRanking(friend_info.share_unit.unit_player_mst_id, friend_info.share_unit.level);
		}

		UserEmblemInfo.Create(m_emblem_root, friend_info.current_emblem_mst_id);

		// フレンドの行とフレンドポイントの行はポイントを出す (Friend.SettingFriendList が読む)
		if (type == eFriendListType.Friend || type == eFriendListType.FriendPoint)
		{
			// For other types m_point_info stays null, so GetFriendPointInfo returns null and
			// SetPopupParent does nothing.
			m_point_info = FriendPointInfo.Create(friend_info, m_point_root);
		}
	}

	public FriendPointInfo GetFriendPointInfo()
	{
		return m_point_info;
	}

	/// <summary>
	/// フレンドポイントの詳細を出す親
	/// </summary>
	public void SetPopupParent(GameObject parent)
	{
		if (m_point_info != null)
		{
			m_point_info.SetPopupParent(parent);
		}
	}

	public bool isAccept()
	{
		return m_is_accept;
	}

	/// <summary>
	/// このフレンドに申請を送り、送れたら end を呼ぶ
	/// </summary>
	public void StartFriendRequest(System.Action end)
	{
		MessageHandle.Handle(eMessageCode.FriendRequestConfirm, delegate(bool confirm_result) {
			// Cancelling the confirm sends nothing.
			if (!confirm_result) return;
			FriendComm.FriendRequest(m_friend_info.uid, delegate(daFriend res) {
				if (res.IsOk()) {
					MessageHandle.Handle(eMessageCode.FriendRequest, delegate(bool result) {
						// end runs only after the success notice is answered; on failure the
						// shared result handler runs and end is never called.
						if (end != null) end();
					}, null, null);
				} else {
					WebAPIResultHandle.Handle(res);
				}
			});
		}, null, null);
	}

	// 決定系のボタン(申請・解除・シェアなど)
	void OnClick()
	{
		// m_is_accept is set before Call, so the callback can read it through isAccept.
		m_is_accept = true;
		Call();
	}

	// 承認ボタン
	void OnClickAccept()
	{
		m_is_accept = true;
		Call();
	}

	// 拒否ボタン
	void OnClickReject()
	{
		m_is_accept = false;
		Call();
	}

	private void Call()
	{
		if (m_callback != null)
		{
			// A callback takes precedence; the guild profile path runs only when no callback was
			// given.
			m_callback(m_friend_info);
		}
		else if (m_guild != null)
		{
			// ギルドのメンバー一覧から: そのメンバーのプロフィールを出す
			GuildComm.OtherUserProfile(m_friend_info.uid, res =>
			{
				GameObject go = NGUITools.AddChild(m_guild.PanelProfile, Resources.Load("2D/Prefab/UserMenu/ProfileInfo") as GameObject);
				ProfileInfo profile = go.GetComponent<ProfileInfo>();
				profile.InitOtherData(res.other_user_info, m_guild);
				m_guild.m_guild_top.m_friend_profile = profile;
			});
		}
	}
}
