/*
 * Looks up friend point campaigns by id and maps a friend's repeat count onto the campaign's
 * reward list, treating that list as a cycle. GetRewardInfo and ClampRepeatCount share the same
 * wrap formula. Every method goes through GetCampaignInfo, which logs with Debug.Log and returns
 * null when data is missing; the reward methods then return null or 0.
 */
using UnityEngine;

public class daFriendPointCampaign : WebAPIResponseBase
{
	/// FriendPointCampaignInfo : キャンペーン情報リスト
	public FriendPointCampaignInfo[] campaign_list;

	/// // FriendPointCampaignInfoの取得
	public FriendPointCampaignInfo GetCampaignInfo( int friend_point_campaign_mst_id )
	{
		FriendPointCampaignInfo campaignData = null;
		
		if( null == campaign_list || 0 >= campaign_list.Length )
		{
			Debug.Log("CampaingData is not have.");
			return null;
		}
		
		// Linear scan; the first campaign with the id wins.
		foreach( var data in campaign_list )
		{
			if( friend_point_campaign_mst_id == data.friend_point_campaign_mst_id )
			{
				campaignData = data;
				break;
			}
		}
		if( null == campaignData )
		{
			Debug.Log("CampaingData(friend_point_campaign_mst_id = " + friend_point_campaign_mst_id + ") is not have data.");
		}
		
		return campaignData;
	}

	/// // FriendPointRewardInfoの取得
	public FriendPointRewardInfo GetRewardInfo( FriendInfo friend_info )
	{
		if( friend_info == null)
		{
			Debug.Log("friend_info is null");
			return null;
		}
		
		return this.GetRewardInfo( friend_info.friend_point_campaign_mst_id, friend_info.repeat_count );
	}

	/// // FriendPointRewardInfoの取得
	public FriendPointRewardInfo GetRewardInfo( int friend_point_campaign_mst_id, int repeat_count )
	{
		FriendPointCampaignInfo campaign = GetCampaignInfo(friend_point_campaign_mst_id);
		if (null == campaign || null == campaign.reward || 0 >= campaign.reward.Length)
		{
			Debug.Log("CampaingRewardData is not have.");
			return null;
		}

		// Wraps repeat_count into 1 to Length for positive counts; for example, 4 rewards and
		// count 6 give ((6 - 1) % 4) + 1 = 2. C# remainder keeps the dividend's sign, so a count
		// of 0 gives (-1 % N) + 1 = 0.
		int rewardListIndex = ((repeat_count - 1) % campaign.reward.Length) + 1;
		FriendPointRewardInfo rewardData = null;
		// There is no break, so when several rewards share the index, the last one is returned.
		foreach (var data in campaign.reward)
		{
			if (rewardListIndex == data.repeat_count)
			{
				rewardData = data;
			}
		}
		if (null == rewardData)
		{
			Debug.Log("CampaingRewardData(reward.repeat_count = " + repeat_count + ") is not have.");
		}

		return rewardData;
	}

	/// // 報酬の数を取得
	public int GetRewardCount( int friend_point_campaign_mst_id )
	{
		FriendPointCampaignInfo campaign = GetCampaignInfo(friend_point_campaign_mst_id);
		if ( null == campaign || null == campaign.reward || 0 >= campaign.reward.Length)
		{
			Debug.Log("CampaingRewardData is not have.");
			return 0;
		}

		// Returns 0 when the campaign or its rewards are missing, and the reward array length
		// otherwise.
		return campaign.reward.Length;
	}

	/// // リピートカウントを報酬の範囲の数字に収まるようにする
	public int ClampRepeatCount( int friend_point_campaign_mst_id, int repeat_count )
	{
		FriendPointCampaignInfo campaign = GetCampaignInfo(friend_point_campaign_mst_id);
		if (null == campaign || null == campaign.reward || 0 >= campaign.reward.Length)
		{
			Debug.Log("CampaingRewardData is not have.");
			// Returns 0 when the campaign or its rewards are missing, the same value a
			// repeat_count of 0 produces below.
			return 0;
		}

		int rewardListIndex = ((repeat_count - 1) % campaign.reward.Length) + 1;
		return rewardListIndex;
	}

}
