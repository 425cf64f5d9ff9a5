/*
 * Defines the data shapes exchanged with the summoners-ranking web API: the ranking info response
 * with per-ranking user status, and the point-reward claim request and response. Ranking adds
 * helpers that read its own fields. The participation, rank and result checks treat non-positive
 * values, including the int.MinValue defaults, as absent. Two reward helpers combine the user's
 * points with the point-reward master rows that DataManager.summonersRanking returns for this
 * ranking's id.
 */
using System.Linq;
using MiniJSON;

namespace RENLELIA.WebAPI
{
	namespace API
	{
		namespace SummonersRanking
		{
			/// <summary>ランキングに載るユーザー1人分</summary>
			public class RankingUser
			{
				/// <summary>ユーザーID</summary>
				public int uid = int.MinValue;

				/// <summary>順位(0以下:集計中)</summary>
				public int rank = int.MinValue;

				/// <summary>獲得ポイント(0以下:未参加)</summary>
				public int point = int.MinValue;

				/// <summary>ユーザー情報</summary>
				public RankingUserInfo ranking_user_info;
			}


			/// <summary>ランキング1つ分のユーザー状況</summary>
			public class Ranking
			{
				/// <summary>SUMMONERS_RANKING_MST.id</summary>
				public int summoners_ranking_mst_id = int.MinValue;

				/// <summary>自分の順位とポイント</summary>
				public RankingUser my_ranking_info;

				/// <summary>上位ランキング</summary>
				public RankingUser[] ranking_info;

				/// <summary>ボーダーランキング</summary>
				public RankingUser[] border_ranking_info;

				/// <summary>受け取り済みのポイント報酬(到達ポイント)</summary>
				public int[] point_reward_received_info;

				/// <summary>結果を表示するなら1以上</summary>
				public int show_ranking_result = int.MinValue;

				/// <summary>
				/// 参加したか(ポイントを得ているか)
				/// </summary>
				public bool IsUserPlay()
				{
					return my_ranking_info != null && my_ranking_info.point > 0;
				}

				/// <summary>
				/// 順位が付いているか
				/// </summary>
				public bool IsUserRanked()
				{
					return my_ranking_info != null && my_ranking_info.rank > 0;
				}

				/// <summary>
				/// 結果を表示するか
				/// </summary>
				public bool IsShowResult()
				{
					return show_ranking_result > 0;
				}

				/// <summary>
				/// 次のポイント報酬まであと何ポイントか(次の報酬がなければ0)
				/// </summary>
				public int GetPointForNextReward()
				{
					// A missing my_ranking_info counts as 0 points, so every reward with a
					// positive arrival point is still ahead.
					int point = (my_ranking_info == null ? 0 : my_ranking_info.point);
					var next = DataManager.summonersRanking.FindPointRewardByRankingMasterId(summoners_ranking_mst_id)
						.Select(reward => reward.arrival_point)
						.Where(arrival_point => arrival_point > point);
					// The guard keeps Min from running on an empty sequence, which would throw.
					// Example: 120 points with arrival points 100, 150 and 200 leaves 150 and 200,
					// so the result is 150 - 120 = 30.
					if (next.Count() <= 0)
					{
						return 0;
					}
					return next.Min() - point;
				}

				/// <summary>
				/// 到達済みでまだ受け取っていないポイント報酬の数(到達ポイント単位)
				/// </summary>
				public int GetReceivableRewardCount()
				{
					int point = (my_ranking_info == null ? 0 : my_ranking_info.point);
					// A null received list is treated as nothing received yet.
					int[] received = (point_reward_received_info ?? new int[0]);
					// Distinct counts each arrival point once even when several reward rows share
					// it, and Except drops points already claimed. Example: 250 points, rewards at
					// 100, 100, 200 and 300, received {100}: reached {100, 200} minus {100} gives
					// 1.
					return DataManager.summonersRanking.FindPointRewardByRankingMasterId(summoners_ranking_mst_id)
						.Where(reward => reward.arrival_point <= point)
						.Select(reward => reward.arrival_point)
						.Distinct()
						.Except(received)
						.Count();
				}
			}


			/// <summary>ランキング情報取得API : リクエスト</summary>
			public class RankingInfoRequest : WebAPIRequestBase
			{
			}


			/// <summary>ランキング情報取得API : レスポンス</summary>
			public class RankingInfoResponse : WebAPIResponseBase
			{
				/// <summary>開催中・結果表示中のランキング</summary>
				public Ranking[] ranking_list;

				/// <summary>まとめ表示をするなら1以上</summary>
				public int show_ranking_summary = int.MinValue;
			}


			/// <summary>ポイント報酬取得API : リクエスト</summary>
			public class GetPointRewardRequest : WebAPIRequestBase
			{
				/// <summary>SUMMONERS_RANKING_MST.id</summary>
				public int summoners_ranking_mst_id = int.MinValue;

				/// <summary>受け取る報酬の到達ポイント</summary>
				public int point = int.MinValue;
			}


			/// <summary>ポイント報酬取得API : レスポンス</summary>
			public class GetPointRewardResponse : WebAPIResponseBase
			{
				/// <summary>追加プレゼント数</summary>
				public int present_num = int.MinValue;

				/// <summary>取得可能数</summary>
				public int summoners_ranking_reward_count = int.MinValue;
			}
		}
	}
}
