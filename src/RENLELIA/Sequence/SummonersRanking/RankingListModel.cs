/*
 * Holds the ranking entries handed to Setup as a shared singleton and answers lookups and reward
 * questions for the list screens. Setup sorts each entry's border list and stores the sequence;
 * the queries then join it with master data from DataManager by master id. IsShowResult and
 * IsShowSummary read the stored list without a null check, so they need Setup to have run first;
 * the other lookups treat an unset list as empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using RENLELIA.System.Data.Structure.SummonersRanking;
using RENLELIA.WebAPI.API.SummonersRanking;
using RENLELIA.System.Extension;

namespace RENLELIA.Sequence.SummonersRanking
{
    public class RankingListModel : SingletonClass<RankingListModel>
    {
        /// <summary>
        /// Stored as the caller's sequence and re-enumerated on every query.
        /// </summary>
        IEnumerable<Ranking> rankingList;
        /// <summary>
        /// A value above zero allows the summary to be shown.
        /// </summary>
        int showRankingSummary;

        public bool IsShowResult()
        {
            return rankingList.Any((ranking) => ranking.show_ranking_result > 0);
        }

        public bool IsExist(int masterId)
        {
            return !(GetRankingById(masterId) == null);
        }

        public bool IsShowSummary()
        {
            // The summary needs both the server flag and at least one entry where the user is
            // ranked.
            return rankingList.Any((ranking) => ranking.IsUserRanked()) && (showRankingSummary > 0);
        }

        public void Setup(IEnumerable<Ranking> rankingList, int showRankingSummary)
        {
            this.showRankingSummary = showRankingSummary;

            // A null list becomes empty, so lookups return null or empty afterwards; the flag
            // above is still stored.
            if (rankingList == null) {
                this.rankingList = Enumerable.Empty<Ranking>();
                return;
            }

            // boarder_ranking_infoの値で降順
            rankingList.ForEach((ranking) => {
                // Each entry's border users are reordered by point, highest first, and the array
                // is replaced.
                ranking.border_ranking_info = ranking.border_ranking_info.OrderByDescending((user) => user.point).ToArray();
            });

            this.rankingList = rankingList;
        }

        public Ranking GetRankingById(int masterId)
        {
            // Returns the first entry with a matching master id, or null when none matches or
            // Setup has not run.
            return (rankingList == null ? null : rankingList.FirstOrDefault((ranking) => ranking.summoners_ranking_mst_id == masterId));
        }

        public IEnumerable<Ranking> FindResultRanking()
        {
            return (rankingList == null ? Enumerable.Empty<Ranking>() : rankingList.Where((ranking) => ranking.IsShowResult()));
        }

        /// <summary>
        /// 該当のランキング報酬を返す
        /// </summary>
        public IEnumerable<RankingRewardMaster> FindUserRankingReward(int masterId)
        {
            // Picks the reward tier for the user's rank: the largest border rank not above the
            // user's rank.
            Ranking ranking = GetRankingById(masterId);

            IEnumerable<RankingRewardMaster> rankingRewardMaster = DataManager.summonersRanking.FindRankingRewardByRankingMasterId(masterId);
            IEnumerable<int> borderRankingList = rankingRewardMaster.Select((reward) => reward.border_rank).Distinct();

            // Example: borders 1, 10, 100 and rank 50 leave 1 and 10, so the tier is 10. If no
            // border is at or below the rank, the largest border overall is used instead.
            IEnumerable<int> reachedRewards = borderRankingList.Where((rank) => rank <= ranking.my_ranking_info.rank);
            int borderRank = 0;
            if (reachedRewards.Count() <= 0){
                borderRank = borderRankingList.Max();
            } else {
                borderRank = reachedRewards.Max();
            }
            return rankingRewardMaster.Where((reward) => reward.border_rank == borderRank);
        }

        public int GetReceivableRewardCount()
        {
            // Count() enumerates the stored sequence to test for emptiness.
            if (rankingList == null || rankingList.Count() <= 0) {
                return 0;
            }
            // Totals the per-entry counts computed by each Ranking.
            return rankingList.Select((ranking) => ranking.GetReceivableRewardCount()).Sum();
        }

        /// <summary>
        /// 受取可能なランキング報酬が存在ているか返す
        /// </summary>
        public bool IsExistReceivableReward(int masterId)
        {
            RankingMaster master = DataManager.summonersRanking.GetRankingMasterById(masterId);
            // Once the reward period has ended, nothing is receivable, and the model entry is not
            // consulted.
            if (master.IsRewardEnd()) {
                return false;
            }

            Ranking ranking = GetRankingById(masterId);
            if (ranking == null) {
                return false;
            }

            // Same test as the row badge. Except already yields distinct values, so duplicate
            // thresholds count once, e.g. 200, 200 minus [] gives 1.
            int count = DataManager.summonersRanking.FindPointRewardByRankingMasterId(masterId)
                .Where((reward) => reward.arrival_point <= ranking.my_ranking_info.point)
                .Select((reward) => reward.arrival_point)
                .Except(ranking.point_reward_received_info)
                .Count();

            return count > 0;
        }
    }
}
