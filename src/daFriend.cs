/*
 * Holds the friend list and the list of received friend requests from the server, and returns
 * sorted copies of them by level or by last_play; eFriendSortType.None keeps server order.
 * IsExistFriendPointMaxFriend checks each friend against the friend point campaigns held in
 * DataManager, using ClampRepeatCount to pick the reward for the friend's current lap.
 * IsCheckField returns false for two field names.
 */
using System;

//ソート順
public enum eFriendSortType
{
	/// 並べない(サーバーの順)
	None = -1,
	/// レべル降順
	LevelDesc,
	/// レべル昇順
	LevelAsc,
	/// ログイン時間降順
	LoginDesc,
	/// ログイン時間昇順
	LoginAsc,
}

public class daFriend : WebAPIResponseBase
{
 	/// フレンド情報
	public FriendInfo[] friend_list;
	/// フレンド申請情報
	public FriendInfo[] friend_applied_list;

	//申請された一覧にデータがあるかどうか調べる。
	public bool IsCommingFriendRequest()
	{
		// True only when the request list is non-null and has at least one entry.
		if (friend_applied_list != null && friend_applied_list.Length > 0)
		{
			return true;
		}

		return false;
	}

	public FriendInfo[] GetFriendList(eFriendSortType type)
	{
		return Sort(friend_list, type);
	}

	public FriendInfo[] GetFriendAppliedList(eFriendSortType type)
	{
		return Sort(friend_applied_list, type);
	}

	private FriendInfo[] Sort(FriendInfo[] friend_list, eFriendSortType type)
	{
		// A null list gives an empty array, not null, so callers can iterate the result directly.
		if (friend_list == null)
		{
			return new FriendInfo[0];
		}

		// Works on a shallow copy, so the source array keeps its server order, and None returns
		// the copy unsorted. Array.Sort is not stable, so friends with equal keys may change
		// places.
		FriendInfo[] result_list = new FriendInfo[friend_list.Length];
		Array.Copy(friend_list, result_list, friend_list.Length);
		switch (type)
		{
			case eFriendSortType.LevelDesc:
				Array.Sort(result_list, delegate (FriendInfo a, FriendInfo b) { return b.level - a.level; });
				break;
			case eFriendSortType.LevelAsc:
				Array.Sort(result_list, delegate (FriendInfo a, FriendInfo b) { return a.level - b.level; });
				break;
			case eFriendSortType.LoginDesc:
				// last_play is stored at 1000 times precision. The values are compared as long so
				// distant times keep their order.
				Array.Sort(result_list, delegate (FriendInfo a, FriendInfo b) { return b.last_play.CompareTo(a.last_play); });
				break;
			case eFriendSortType.LoginAsc:
				Array.Sort(result_list, delegate (FriendInfo a, FriendInfo b) { return a.last_play.CompareTo(b.last_play); });
				break;
		}

		return result_list;
	}

	public override bool IsCheckField(string labelName, string fieldName)
	{
		// These field names return false under any label.
		if (fieldName == "protect")
		{
			return false;
		}

		if (fieldName == "memory_stone_by_exchange")
		{
			return false;
		}
		return true;
	}

	/// // フレンドポイント最大値フレンドが存在するかを返す
	public bool IsExistFriendPointMaxFriend()
	{
		// True when some friend has reached the reward of its current lap, wrapped into the campaign's rewards.
		if (this.friend_list == null || 0 >= this.friend_list.Length)
		{
			return false;
		}
		if (DataManager.friendPointCampaign == null || DataManager.friendPointCampaign.campaign_list == null || 0 >= DataManager.friendPointCampaign.campaign_list.Length)
		{
			return false;
		}

		FriendPointCampaignInfo campaign = null;
		foreach (var info in this.friend_list)
		{
			// The campaign is looked up again only when its id differs from the previous friend's,
			// so consecutive friends on the same campaign reuse it.
			if (campaign == null || campaign.friend_point_campaign_mst_id != info.friend_point_campaign_mst_id)
			{
				campaign = DataManager.friendPointCampaign.GetCampaignInfo(info.friend_point_campaign_mst_id);
			}
			if (campaign == null || campaign.reward == null || 0 >= campaign.reward.Length)
			{
				continue;
			}
			// Example: with 3 rewards and repeat_count 5, ((5 - 1) % 3) + 1 = 2, so only the
			// reward whose repeat_count is 2 is checked.
			int repeat_count = DataManager.friendPointCampaign.ClampRepeatCount(info.friend_point_campaign_mst_id, info.repeat_count);
			foreach (FriendPointRewardInfo rewardInfo in campaign.reward)
			{
				if (rewardInfo.repeat_count == repeat_count && info.friend_point >= rewardInfo.required_point)
				{
					return true;
				}
			}
		}

		return false;
	}
}
