/*
 * Kinds of ranking period, with None (zero) as the enum's default value.
 */
namespace RENLELIA.System.Data.Structure.SummonersRanking
{
	/// <summary>
	/// ランキング種別
	/// </summary>
	public enum RankingType
	{
		None = 0,
		Weekly = 1,
		Monthly = 2,
		Event = 3,
	}
}
