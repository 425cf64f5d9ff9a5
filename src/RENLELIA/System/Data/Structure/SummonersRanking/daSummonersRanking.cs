/*
 * Summoners ranking master data: rankings, rank rewards and point rewards, linked by
 * summoners_ranking_mst_id. Lookups filter the reward arrays by that id and sort them, and
 * IsExistOpenRanking checks whether any ranking is started and not past reward end.
 */
namespace RENLELIA.System.Data.Structure.SummonersRanking
{
	using global::System;
	using global::System.Linq;
	using global::System.Collections.Generic;

	public class daSummonersRanking : WebAPIResponseBase
	{
		public RankingMaster[] summoners_ranking_mst;
		public RankingRewardMaster[] summoners_ranking_reward_mst;
		public PointRewardMaster[] summoners_ranking_point_reward_mst;
		
		public daSummonersRanking()
		{
		}

		public RankingMaster GetRankingMasterById(int id)
		{
			// LINQ First throws InvalidOperationException when no master has this id.
			return summoners_ranking_mst.First(master => master.summoners_ranking_mst_id == id);
		}
	
		public IEnumerable<RankingRewardMaster> FindRankingRewardByRankingMasterId(int id)
		{
			// Sorted ascending by border_rank; the query runs lazily each time it is enumerated.
			return summoners_ranking_reward_mst.Where(master => master.summoners_ranking_mst_id == id).OrderBy(master => master.border_rank);
		}

		public IEnumerable<PointRewardMaster> FindPointRewardByRankingMasterId(int id)
		{
			return summoners_ranking_point_reward_mst.Where(master => master.summoners_ranking_mst_id == id).OrderBy(master => master.arrival_point);
		}

		public bool IsExistOpenRanking()
		{
			return summoners_ranking_mst.Any(master => master.IsStart() && !master.IsRewardEnd());
		}
	}
}
