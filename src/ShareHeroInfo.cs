/*
 * Builds the friend-support selection list, adding one entry per frame, and tears it down behind a
 * reverse tween. Create stores the stage detail and starts Setting. Setting clears the stage
 * detail's friend list and registers each new FriendListInfo with it. It then repositions the
 * grid, enables the share button, and only then sets b_create. Close clears the list again and
 * destroys the object after the tween stops.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ステージ詳細から開く、支援してもらうフレンドの選択ウィンドウ。
/// フレンドを選ぶとステージ詳細にそのフレンドを返す。
/// </summary>
public class ShareHeroInfo : MonoBehaviour
{
	public UIGrid m_grid;
	public UITweener m_tw;

	/// <summary>一覧を作り終えたら true</summary>
	public bool b_create = false;

	private StageDetailInfo m_stage_detail;

	public static ShareHeroInfo Create(StageDetailInfo stage_detail, GameObject parent)
	{
		GameObject prefab = Resources.Load(FieldConst.StageSharePopPrefabPath) as GameObject;
		prefab = NGUITools.AddChild(parent, prefab);
		WidgetUtil.Set.Layer(prefab.transform, parent.layer);

		ShareHeroInfo script = prefab.GetComponent<ShareHeroInfo>();
		script.m_stage_detail = stage_detail;
		script.StartCoroutine(script.Setting());
		return script;
	}

	private IEnumerator Setting()
	{
		m_stage_detail.ResetFriendList();

		// With no friend data the loop is skipped, but the grid is still repositioned and the
		// share button enabled.
		FriendInfo[] friends = (DataManager.friend != null ? DataManager.friend.friend_list : null);
		if (friends != null)
		{
			for (int i = 0; i < friends.Length; i++)
			{
				FriendListInfo info = FriendListInfo.Create(i, friends[i], eFriendListType.Friend, m_grid.gameObject,
					delegate(FriendInfo friend_info) {
						m_stage_detail.EndSelectUnitMode(friend_info);
					});
				m_stage_detail.SetFriendList(info);
				yield return 0;
			}
		}
		m_grid.Reposition();
		m_stage_detail.SetFriendShareBtn(true);

		b_create = true;
	}

	/// <summary>
	/// 閉じる(縮小演出のあと消える)
	/// </summary>
	public IEnumerator Close()
	{
		m_stage_detail.ResetFriendList();
		m_tw.Play(false);
		while (m_tw.enabled)
		{
			yield return 0;
		}
		Destroy(gameObject);
	}
}
