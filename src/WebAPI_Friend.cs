/*
 * Data shapes for the friend search, friend point bonus and quest time ranking calls, filled from
 * and sent as server JSON. A ranking response holds friend and global lists of RankingDataInfo.
 * Each entry nests a RankingUserInfo, which in turn nests a ShareUnitInfo. The friend-only ranking
 * entries carry no rank. Numeric fields start at their type's MinValue, so one that is never
 * assigned reads as that value rather than zero.
 */
using MiniJSON;

/// <summary>フレンド検索API(ID指定)</summary>
public class HttpFriendDataRes : WebAPIResponseBase 
{
	/// <summary>検索結果</summary>
	public FriendInfo[] search_result;

}


/// <summary>フレンドポイントボーナス取得API</summary>
public class HttpGetFriendPointBonusReq : WebAPIRequestBase 
{
	/// <summary>フレンドのユーザーID</summary>
	public int friend_uid = int.MinValue;

}


/// <summary>ランキングに載るユーザー情報</summary>
public class RankingUserInfo
{
	/// <summary>ユーザー名</summary>
	public string name;

	/// <summary>ランク</summary>
	public int level = int.MinValue;

	/// <summary>装備中の称号</summary>
	public int current_emblem_mst_id = int.MinValue;

	/// <summary>メインユニットのマスタID</summary>
	public int main_unit_player_mst_id = int.MinValue;

	/// <summary>シェアユニット</summary>
	public ShareUnitInfo share_unit;
}


/// <summary>ランキングに載るユーザーのシェアユニット</summary>
public class ShareUnitInfo
{
	/// <summary>ユニットマスタID</summary>
	public int unit_player_mst_id = int.MinValue;

	/// <summary>レベル</summary>
	public int level = int.MinValue;

	/// <summary>
	/// サーバーから値が入っているか(シェアユニット未設定なら false)
	/// </summary>
	public bool IsInitialized()
	{
		// Both the unassigned default int.MinValue and 0 give false; for example 0 gives false and
		// 12 gives true. Only the id is checked, so a caller must still check that share_unit
		// itself is not null.
		return unit_player_mst_id > 0;
	}
}


/// <summary>クエストのタイムランキング1件</summary>
public class RankingDataInfo
{
	/// <summary>ユーザーID</summary>
	public int uid = int.MinValue;

	/// <summary>順位</summary>
	public int rank = int.MinValue;

	/// <summary>クリアタイム</summary>
	public float quest_time = float.MinValue;

	/// <summary>ユーザー情報</summary>
	public RankingUserInfo ranking_user_info;
}


/// <summary>フレンド内のタイムランキング1件</summary>
public class FriendRankingDataInfo
{
	/// <summary>ユーザーID</summary>
	public int uid = int.MinValue;

	/// <summary>クリアタイム</summary>
	public float quest_time = float.MinValue;

	/// <summary>ユーザー情報</summary>
	public RankingUserInfo ranking_user_info;
}


/// <summary>タイムランキングAPI</summary>
public class HttpRankingReq : WebAPIRequestBase 
{
	/// <summary>QUEST_MST.id</summary>
	public int quest_mst_id = int.MinValue;

}


/// <summary>タイムランキングAPI</summary>
public class HttpRankingRes : WebAPIResponseBase 
{
	/// <summary>フレンド内ランキング</summary>
	public RankingDataInfo[] friend_ranking_info;

	/// <summary>全体ランキング</summary>
	public RankingDataInfo[] global_ranking_info;

}


/// <summary>フレンドタイムランキングAPI</summary>
public class HttpFriendRankingRes : WebAPIResponseBase 
{
	/// <summary>フレンド内ランキング</summary>
	public FriendRankingDataInfo[] friend_ranking_info;

}
