using MiniJSON;

namespace RENLELIA.WebAPI
{
	namespace API
	{
		namespace SummonersRanking
		{
			/// <summary>とりまとめ報酬取得API : リクエスト</summary>
			public class GetPointRewardAllRequest : WebAPIRequestBase
			{
				/// <summary>SUMMONERS_RANKING_MST.id</summary>
				public int summoners_ranking_mst_id = int.MinValue;

			}


			/// <summary>とりまとめ報酬取得API : レスポンス</summary>
			public class GetPointRewardAllResponse : WebAPIResponseBase
			{
				/// <summary>追加プレゼント数</summary>
				public int present_num = int.MinValue;

				/// <summary>取得可能数</summary>
				public int summoners_ranking_reward_count = int.MinValue;

			}

		}

	}

}
