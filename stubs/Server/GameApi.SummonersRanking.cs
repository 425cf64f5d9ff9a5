// Stand-in game server: the summoners ranking (summoners_ranking/*). The accounts' points on each ranking start
// as the data set's (Data/summoners_ranking_info.json) and live in memory: a clear of a quest of a running
// ranking adds the points that the data set gives it (battle_result/execute). Ranks, the asking user's own
// standing and the border users are worked out here, under the accounts' own names. A point reward that the
// user's points reach goes to the present box once; an ended ranking the user took part in shows its result
// (and then the summary of the user's standings) once, and its rank reward goes to the present box then.
using RENLELIA.System.Data.Structure.SummonersRanking;
using RENLELIA.WebAPI.API.SummonersRanking;

public partial class GameApi
{
	// 受け取ったポイント報酬 (uid, ランキング, 到達ポイント) と結果を見せた終了ランキング (uid, ランキング)
	readonly HashSet<(int, int, int)> m_point_rewards = new HashSet<(int, int, int)>();
	readonly HashSet<(int, int)> m_ranking_results = new HashSet<(int, int)>();
	// (ランキング, uid) → ポイント
	Dictionary<(int, int), int> m_ranking_points;

	// Data/summoners_ranking_info.json の quest_point_list: ランキングのクエストと、そのクリアで得るポイント
	class RankingQuestPoint
	{
		public int summoners_ranking_mst_id;
		public int quest_mst_id;
		public int point;
	}

	class RankingQuestPoints
	{
		public RankingQuestPoint[] quest_point_list;
	}

	Dictionary<(int, int), int> RankingPoints()
	{
		if (m_ranking_points == null)
		{
			m_ranking_points = m_data.LoadData<RankingInfoResponse>("summoners_ranking_info.json").ranking_list
				.SelectMany(r => r.ranking_info.Select(user => (r.summoners_ranking_mst_id, user))).ToDictionary(r => (r.summoners_ranking_mst_id, r.user.uid), r => r.user.point);
		}
		return m_ranking_points;
	}

	// 開始済みで報酬受取期限前のランキング: 上位と自分の順位、報酬のボーダーの順位の人. show ならランキング画面が
	// 見る: 参加した終了ランキングの結果を (初めての時だけ) 出させる
	RankingInfoResponse RankingInfo(Account account, bool show)
	{
		RankingInfoResponse res = m_data.LoadData<RankingInfoResponse>("summoners_ranking_info.json");
		daSummonersRanking mst = (daSummonersRanking)m_data.GetMaster("summoners_ranking");
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		res.ranking_list = res.ranking_list.Where(ranking =>
		{
			RankingMaster master = mst.summoners_ranking_mst.FirstOrDefault(m => m.summoners_ranking_mst_id == ranking.summoners_ranking_mst_id);
			return master != null && master.start_date < now && now <= master.ranking_reward_end_date;
		}).ToArray();

		foreach (Ranking ranking in res.ranking_list)
		{
			// ポイントの多い順に順位を付ける
			ranking.ranking_info = RankingPoints().Where(p => p.Key.Item1 == ranking.summoners_ranking_mst_id)
				.Select(p => new RankingUser { uid = p.Key.Item2, point = p.Value, ranking_user_info = RankedUser(p.Key.Item2) }).OrderByDescending(user => user.point).ToArray();
			for (int i = 0; i < ranking.ranking_info.Length; i++)
			{
				ranking.ranking_info[i].rank = i + 1;
			}
			ranking.my_ranking_info = ranking.ranking_info.FirstOrDefault(user => user.uid == account.user.uid)
				?? new RankingUser { uid = account.user.uid, rank = 0, point = 0 };

			IEnumerable<int> borders = mst.summoners_ranking_reward_mst.Where(r => r.summoners_ranking_mst_id == ranking.summoners_ranking_mst_id).Select(r => r.border_rank);
			ranking.border_ranking_info = ranking.ranking_info.Where(user => borders.Contains(user.rank)).ToArray();
			ranking.point_reward_received_info = m_point_rewards.Where(r => r.Item1 == account.user.uid && r.Item2 == ranking.summoners_ranking_mst_id).Select(r => r.Item3).ToArray();
			bool ended = mst.summoners_ranking_mst.First(m => m.summoners_ranking_mst_id == ranking.summoners_ranking_mst_id).end_date < now;
			ranking.show_ranking_result = show && ended && ranking.my_ranking_info.point > 0 && m_ranking_results.Add((account.user.uid, ranking.summoners_ranking_mst_id)) ? 1 : 0;
			// 結果を見せる時に順位報酬: 自分の順位から始まる報酬 (border_rank が順位以下で一番大きいもの)
			RankingRewardMaster rank_reward = mst.summoners_ranking_reward_mst.Where(r => r.summoners_ranking_mst_id == ranking.summoners_ranking_mst_id && r.border_rank <= ranking.my_ranking_info.rank)
				.OrderBy(r => r.border_rank).LastOrDefault();
			if (ranking.show_ranking_result > 0 && rank_reward != null)
			{
				RankingPresent(account.user, rank_reward);
			}
		}
		res.show_ranking_summary = res.ranking_list.Any(r => r.show_ranking_result > 0) ? 1 : 0;
		return res;
	}

	// ポイント報酬を受け取る: 1つ (point) か到達した全部 (all) の、受け取っていない報酬をプレゼントボックスへ
	WebAPIResponseBase PointReward(Account account, Dictionary<string, object> req, bool all)
	{
		GetPointRewardRequest one = Req<GetPointRewardRequest>(req);
		int mst_id = one.summoners_ranking_mst_id, point = all ? -1 : one.point;
		WebAPIResponseBase res = all ? new GetPointRewardAllResponse() : new GetPointRewardResponse();
		daUser user = account.user;
		RankingInfoResponse info = RankingInfo(account, false);
		Ranking ranking = info.ranking_list.FirstOrDefault(r => r.summoners_ranking_mst_id == mst_id);
		daSummonersRanking mst = (daSummonersRanking)m_data.GetMaster("summoners_ranking");
		List<PointRewardMaster> rewards = ranking == null ? new List<PointRewardMaster>() : mst.summoners_ranking_point_reward_mst.Where(r => r.summoners_ranking_mst_id == mst_id
			&& r.arrival_point <= ranking.my_ranking_info.point && (point < 0 || r.arrival_point == point)
			&& !ranking.point_reward_received_info.Contains(r.arrival_point)).ToList();
		if (rewards.Count == 0)
		{
			res.result = 1;
			res.err_msg = "この報酬は受け取れません。";
			return res;
		}

		foreach (PointRewardMaster reward in rewards)
		{
			m_point_rewards.Add((user.uid, mst_id, reward.arrival_point));
			RankingPresent(user, reward);
		}
		UpdateRankingRewards(account);
		// 二つの応答クラスは同じ名前の欄を持つ
		dynamic answer = res;
		answer.present_num = user.present_num;
		answer.summoners_ranking_reward_count = user.summoners_ranking_reward_count;
		return res;
	}

	// ランキングの報酬 (順位報酬かポイント報酬: 同じ名前の欄を持つ) をランキングの名前でプレゼントボックスへ
	void RankingPresent(daUser user, dynamic reward)
	{
		string name = ((daSummonersRanking)m_data.GetMaster("summoners_ranking")).GetRankingMasterById(reward.summoners_ranking_mst_id).ranking_name;
		AddPresent(user, new ItemInfo { type = reward.type, value = reward.value, num = reward.num, comp_plus = reward.comp_plus, plus_hp = reward.plus_hp, plus_attack = reward.plus_attack, happiness = reward.happiness }, name);
	}

	// 残りの受け取れるポイント報酬 (到達ポイント単位) と、開催中のランキングの次のポイント報酬までの一番少ないポイント (無ければ0)
	void UpdateRankingRewards(Account account)
	{
		daUser user = account.user;
		daSummonersRanking mst = (daSummonersRanking)m_data.GetMaster("summoners_ranking");
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		Ranking[] rankings = RankingInfo(account, false).ranking_list;
		user.summoners_ranking_reward_count = rankings.Sum(r => mst.summoners_ranking_point_reward_mst
			.Where(p => p.summoners_ranking_mst_id == r.summoners_ranking_mst_id && p.arrival_point <= r.my_ranking_info.point)
			.Select(p => p.arrival_point).Distinct().Except(r.point_reward_received_info).Count());
		user.summoners_ranking_next_reward_point = rankings.Where(r => now <= mst.GetRankingMasterById(r.summoners_ranking_mst_id).end_date)
			.Select(r => mst.FindPointRewardByRankingMasterId(r.summoners_ranking_mst_id).Select(p => p.arrival_point - r.my_ranking_info.point).FirstOrDefault(p => p > 0))
			.Where(p => p > 0).DefaultIfEmpty(0).Min();
	}

	// クエストのクリア: 開催中のランキング (開始後で終了前) のクエストなら、データのポイントをそのランキングに足す. 得たポイント
	int RankingClearPoint(Account account, int quest_mst_id)
	{
		daSummonersRanking mst = (daSummonersRanking)m_data.GetMaster("summoners_ranking");
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		int got = 0;
		foreach (RankingQuestPoint quest in m_data.LoadData<RankingQuestPoints>("summoners_ranking_info.json").quest_point_list.Where(q => q.quest_mst_id == quest_mst_id))
		{
			RankingMaster master = mst.GetRankingMasterById(quest.summoners_ranking_mst_id);
			if (master.start_date < now && now <= master.end_date)
			{
				RankingPoints().TryGetValue((quest.summoners_ranking_mst_id, account.user.uid), out int point);
				RankingPoints()[(quest.summoners_ranking_mst_id, account.user.uid)] = point + quest.point;
				got += quest.point;
			}
		}
		if (got > 0)
		{
			UpdateRankingRewards(account);
		}
		return got;
	}
}
