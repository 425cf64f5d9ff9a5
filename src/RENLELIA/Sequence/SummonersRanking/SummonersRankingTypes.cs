namespace RENLELIA.Sequence.SummonersRanking
{
	/// <summary>
	/// ポップアップのタブ種別
	/// </summary>
	public enum PopupTabType
	{
		/// <summary>
		/// User is 0, so an unset tab field selects the user tab.
		/// </summary>
		User = 0,
		RankingReward = 1,
		PointReward = 2,
	}

	/// <summary>
	/// ランキング一覧のタブ種別
	/// </summary>
	public enum RankingListTabType
	{
		/// <summary>
		/// None is 0, so an unset field means no list tab is chosen.
		/// </summary>
		None = 0,
		Open = 1,
		Close = 2,
	}

	/// <summary>
	/// ランキングユーザー種別
	/// </summary>
	public enum RankingUserType
	{
		/// <summary>
		/// Starts at 1, so the default value 0 names no member.
		/// </summary>
		Top = 1,
		Border = 2,
	}
}
