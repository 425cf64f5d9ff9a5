// Stand-in game server: the summoners ranking (summoners_ranking/*). The rankings' users and points are the
// data set's (Data/summoners_ranking_info.json); ranks, the asking user's own standing and the border users
// are worked out here. A point reward that the user's points reach goes to the present box once; an ended
// ranking the user took part in shows its result (and then the summary of the user's standings) once.
using RENLELIA.System.Data.Structure.SummonersRanking;
using RENLELIA.WebAPI.API.SummonersRanking;

public partial class GameApi
{
	// 受け取ったポイント報酬 (uid, ランキング, 到達ポイント) と結果を見せた終了ランキング (uid, ランキング)
	readonly HashSet<(int, int, int)> m_point_rewards = new HashSet<(int, int, int)>();
	readonly HashSet<(int, int)> m_ranking_results = new HashSet<(int, int)>();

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
			ranking.ranking_info = ranking.ranking_info.OrderByDescending(user => user.point).ToArray();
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

		string name = mst.summoners_ranking_mst.First(m => m.summoners_ranking_mst_id == mst_id).ranking_name;
		foreach (PointRewardMaster reward in rewards)
		{
			m_point_rewards.Add((user.uid, mst_id, reward.arrival_point));
			AddPresent(user, new ItemInfo { type = reward.type, value = reward.value, num = reward.num, comp_plus = reward.comp_plus, plus_hp = reward.plus_hp, plus_attack = reward.plus_attack, happiness = reward.happiness }, name);
		}
		// 残りの受け取れる報酬 (到達ポイント単位)
		user.summoners_ranking_reward_count = (RankingInfo(account, false)).ranking_list.Sum(r => mst.summoners_ranking_point_reward_mst
			.Where(p => p.summoners_ranking_mst_id == r.summoners_ranking_mst_id && p.arrival_point <= r.my_ranking_info.point)
			.Select(p => p.arrival_point).Distinct().Except(r.point_reward_received_info).Count());
		// 二つの応答クラスは同じ名前の欄を持つ
		dynamic answer = res;
		answer.present_num = user.present_num;
		answer.summoners_ranking_reward_count = user.summoners_ranking_reward_count;
		return res;
	}
}
