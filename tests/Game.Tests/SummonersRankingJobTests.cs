using Xunit;

/// <summary>The summoners ranking: FieldTop's ranking button lists the data set's rankings; a ranking shows its users by points.</summary>
public class SummonersRankingJobTests
{
	static readonly string[] ToHome = PlayerRun.ToHome();

	[Fact]
	public void RankingListShowsTheOpenRankingAndItsUsers()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. ToHome,
			"click FooterController/FieldTop OnClickFooter",
			"frames 200",
			"click InMenuObject OnClickSummonersRanking",
			"frames 200",
			"screen",
			"click RankingListItem(Clone)/button OnClickListItem",
			"frames 200",
			"screen"]);
		Assert.DoesNotContain("unknown endpoint summoners_ranking/", output);
		// the open ranking, with the points left to the next point reward (500 - 250)
		Assert.Contains("openRankingGrid/RankingListItem(Clone)/rankingNameLabel: 週間闘神ランキング", output);
		Assert.Contains("openRankingGrid/RankingListItem(Clone)/optionalLabel: 250pt", output);
		// its users ranked by points, the account second
		Assert.Contains("RankingDetailPopup(Clone)/myRankLabel: 2位", output);
		Assert.Contains("RankingUserListItem(Clone)/rankingRankLabel: [FFD64A]1[-][FFFFFF]位[-]\n"
			+ "label InMenuObject/PanelPopup/RankingDetailPopup(Clone)/listPanel/RankingUserListItem(Clone)/rankingPointLabel: 820", output.Replace("\r", ""));
		Assert.Contains("RankingUserListItem(Clone)/userNameLabel: 召喚士ミナ", output);
	}
}
