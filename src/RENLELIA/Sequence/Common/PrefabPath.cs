namespace RENLELIA.Sequence.Common
{
	/// <summary>
	/// プレハブパスを統一して利用するクラス
	/// </summary>
	public static class PrefabPath
	{
		/// <summary>
		/// 戦闘結果シーンのプレハブパス
		/// </summary>
		public static class BattleResult
		{
			/// <summary>
			/// 戦闘結果報酬ボックスプレハブパス
			/// </summary>
			public const string RewardBox = "2D/BattleResult/Prefab/BattleResultRewardBox";

			/// <summary>
			/// 召喚師ランキングプレハブパス
			/// </summary>
			public const string SummonersRanking = "2D/BattleResult/Prefab/BattleResultSummonersRanking";
		}

		/// <summary>
		/// コモンのプレハブパス
		/// </summary>
		public static class Common
		{
			/// <summary>
			/// UIのルートプレハブパス
			/// </summary>
			public const string UIRoot = "2D/Prefab/Common/UIRoot";
		}

		/// <summary>
		/// エンブレムプレハブパス
		/// </summary>
		public static class Emblem
		{
			/// <summary>
			/// These emblem prefabs sit under the UserMenu folder, not a folder of their own. Like
			/// every path here, they carry no file extension.
			/// </summary>
			public const string UserEmblem = "2D/Prefab/UserMenu/UserEmblem";
			/// <summary>
			/// The dialog and its list record are separate prefabs, so each row of the list is
			/// built from its own prefab.
			/// </summary>
			public const string UserEmblemListDialog = "2D/Prefab/UserMenu/UserEmblemListDialog";
			public const string UserEmblemListRecord = "2D/Prefab/UserMenu/UserEmblemListRecord";
		}

		/// <summary>
		/// 召喚師ランキングのプレハブパス
		/// </summary>
		public static class SummonersRanking
		{
			/// <summary>
			/// ランキング一覧セクション項目プレファブパス
			/// </summary>
			public const string RankingListSectionItem = "2D/Prefab/SummonersRanking/RankingListSectionItem";

			/// <summary>
			/// ランキング一覧項目プレハブパス
			/// </summary>
			public const string RankingListItem = "2D/Prefab/SummonersRanking/RankingListItem";

			/// <summary>
			/// ランキングサマリーポップアッププレハブパス
			/// </summary>
			public const string RankingSummaryPopup = "2D/Prefab/SummonersRanking/RankingSummaryPopup";

			/// <summary>
			/// ランキングリストポップアッププレハブパス
			/// </summary>
			public const string RankingListPopup = "2D/Prefab/SummonersRanking/RankingListPopup";

			/// <summary>
			/// ランキング結果リストポップアッププレファブパス
			/// </summary>
			public const string RankingResultListPopup = "2D/Prefab/SummonersRanking/RankingResultListPopup";

			/// <summary>
			/// ランキング結果リスト項目プレハブパス
			/// </summary>
			public const string RankingResultListItem = "2D/Prefab/SummonersRanking/RankingResultListItem";

			/// <summary>
			/// ランキング詳細ポップアッププレファブパス
			/// </summary>
			public const string RankingDetailPopup = "2D/Prefab/SummonersRanking/RankingDetailPopup";

			/// <summary>
			/// ランキング詳細画面のプレハブパス
			/// </summary>
			public const string RankingDetailPopupPrefabPath = "2D/Prefab/SummonersRanking/RankingDetailPopup";

			/// <summary>
			/// ランキングユーザー一覧行のプレハブパス
			/// </summary>
			public const string RankingUserListItemPrefabPath = "2D/Prefab/SummonersRanking/RankingUserListItem";

			/// <summary>
			/// ランキング報酬一覧行のプレハブパス
			/// </summary>
			public const string RankingRewardListItemPrefabPath = "2D/Prefab/SummonersRanking/RankingRewardListItem";

			/// <summary>
			/// ポイント報酬一覧行のプレハブパス
			/// </summary>
			public const string RankingPointRewardListItemPrefabPath = "2D/Prefab/SummonersRanking/RankingPointRewardListItem";
		}
	}
}
