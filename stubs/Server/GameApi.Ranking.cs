// Stand-in game server: a quest's time rankings (game_data/ranking, game_data/friend_ranking). Each quest's clear
// times by user are the data set's (Data/ranking.json) and the accounts' records (battle_result/execute keeps
// them), each user's best under the account's own name; the fastest is first, the friends' list is the asking
// user's friends (as game_data/friend gives them) and the user.
public partial class GameApi
{
	// Data/ranking.json の1行: クエストとユーザーのタイム (秒)
	class QuestTime
	{
		public int quest_mst_id;
		public int uid;
		public float quest_time;
	}

	class QuestTimes
	{
		public QuestTime[] ranking;
	}

	// クエストのタイムを速い順に: 全員か、フレンドと自分. データのタイムとアカウントの記録のうち、各ユーザーの一番速いもの
	IEnumerable<QuestTime> Times(int quest_mst_id, Account account, bool friends)
	{
		List<int> uids = FriendData(account).friend_list.Select(f => f.uid).Append(account.user.uid).ToList();
		IEnumerable<QuestTime> records = m_data.Accounts().SelectMany(a => (a.user.record_time_info ?? new RecordTimeInfo[0])
			.Select(r => new QuestTime { quest_mst_id = r.quest_mst_id, uid = a.user.uid, quest_time = r.record_time }));
		return m_data.LoadData<QuestTimes>("ranking.json").ranking.Concat(records).Where(t => t.quest_mst_id == quest_mst_id && (!friends || uids.Contains(t.uid)))
			.GroupBy(t => t.uid).Select(g => g.MinBy(t => t.quest_time)).OrderBy(t => t.quest_time);
	}

	// 全体とフレンドのランキング (どちらも全体での順位付き)
	WebAPIResponseBase QuestRanking(Account account, HttpRankingReq req)
	{
		HttpRankingRes res = new HttpRankingRes();
		res.global_ranking_info = Ranked(Times(req.quest_mst_id, account, false));
		// フレンドの行も全体での順位 (クライアントは自分の行の順位を全体の一覧の横に出す)
		res.friend_ranking_info = Times(req.quest_mst_id, account, true).Select(t => res.global_ranking_info.First(g => g.uid == t.uid)).ToArray();
		return res;
	}

	RankingDataInfo[] Ranked(IEnumerable<QuestTime> times)
	{
		return times.Select((t, i) => new RankingDataInfo { uid = t.uid, rank = i + 1, quest_time = t.quest_time, ranking_user_info = RankedUser(t.uid) }).ToArray();
	}

	// ランキングに載るアカウント: 名前とランク、称号、メインユニット
	RankingUserInfo RankedUser(int uid)
	{
		daUser user = m_data.FindUid(uid).user;
		UnitDataInfo main = user.unit_info.First(u => u.unit_player_data_id == user.main_unit_player_data_id);
		RankingUserInfo info = new RankingUserInfo();
		info.name = user.name;
		info.level = user.level;
		info.current_emblem_mst_id = user.current_emblem_mst_id;
		info.main_unit_player_mst_id = main.unit_player_mst_id;
		info.share_unit = new ShareUnitInfo { unit_player_mst_id = main.unit_player_mst_id, level = main.level };
		return info;
	}

	// フレンドのランキング
	WebAPIResponseBase FriendRanking(Account account, HttpRankingReq req)
	{
		HttpFriendRankingRes res = new HttpFriendRankingRes();
		res.friend_ranking_info = Times(req.quest_mst_id, account, true)
			.Select(t => new FriendRankingDataInfo { uid = t.uid, quest_time = t.quest_time, ranking_user_info = RankedUser(t.uid) }).ToArray();
		return res;
	}
}
