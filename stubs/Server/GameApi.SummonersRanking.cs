// Stand-in game server: the summoners ranking (summoners_ranking/*). The rankings' users and points are the
// data set's (Data/summoners_ranking_info.json); ranks, the asking user's own standing and the border users
// are worked out here.
using RENLELIA.System.Data.Structure.SummonersRanking;
using RENLELIA.WebAPI.API.SummonersRanking;

public partial class GameApi
{
	// 開始済みで報酬受取期限前のランキング: 上位と自分の順位、報酬のボーダーの順位の人
	WebAPIResponseBase RankingInfo(Account account)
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
			ranking.point_reward_received_info = new int[0];
			ranking.show_ranking_result = 0;
		}
		res.show_ranking_summary = 0;
		return res;
	}
}
