// Stand-in game server: a quest's time rankings (game_data/ranking, game_data/friend_ranking). Each quest's clear
// times by user are the data set's (Data/ranking.json); the fastest is first, the friends' list is the asking
// user's friends (as game_data/friend gives them) and the user.
public partial class GameApi
{
	// Data/ranking.json の1行: クエストとユーザーのタイム (秒)
	class QuestTime
	{
		public int quest_mst_id;
		public int uid;
		public float quest_time;
		public RankingUserInfo ranking_user_info;
	}

	class QuestTimes
	{
		public QuestTime[] ranking;
	}

	// クエストのタイムを速い順に: 全員か、フレンドと自分
	IEnumerable<QuestTime> Times(int quest_mst_id, Account account, bool friends)
	{
		List<int> uids = FriendData(account).friend_list.Select(f => f.uid).Append(account.user.uid).ToList();
		return m_data.LoadData<QuestTimes>("ranking.json").ranking.Where(t => t.quest_mst_id == quest_mst_id && (!friends || uids.Contains(t.uid))).OrderBy(t => t.quest_time);
	}

	// 全体とフレンドのランキング (順位付き)
	WebAPIResponseBase QuestRanking(Account account, HttpRankingReq req)
	{
		HttpRankingRes res = new HttpRankingRes();
		res.global_ranking_info = Ranked(Times(req.quest_mst_id, account, false));
		res.friend_ranking_info = Ranked(Times(req.quest_mst_id, account, true));
		return res;
	}

	static RankingDataInfo[] Ranked(IEnumerable<QuestTime> times)
	{
		return times.Select((t, i) => new RankingDataInfo { uid = t.uid, rank = i + 1, quest_time = t.quest_time, ranking_user_info = t.ranking_user_info }).ToArray();
	}

	// フレンドのランキング
	WebAPIResponseBase FriendRanking(Account account, HttpRankingReq req)
	{
		HttpFriendRankingRes res = new HttpFriendRankingRes();
		res.friend_ranking_info = Times(req.quest_mst_id, account, true)
			.Select(t => new FriendRankingDataInfo { uid = t.uid, quest_time = t.quest_time, ranking_user_info = t.ranking_user_info }).ToArray();
		return res;
	}
}
