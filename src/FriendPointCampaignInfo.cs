// キャンペーン情報.
public class FriendPointCampaignInfo
{
	// 友情Pキャンペーンマスタ.
	public int friend_point_campaign_mst_id = int.MinValue;
	/// 報酬情報リスト
	public FriendPointRewardInfo[] reward;
	//キャンペーンの開始時間
	public long start_date = long.MinValue;
	//キャンペーンの終了時間
	public long end_date = long.MinValue;
}
