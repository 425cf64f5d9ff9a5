using Xunit;

/// <summary>The summoners ranking: FieldTop's ranking button lists the data set's rankings; a ranking shows the accounts by
/// their points, which a clear of the running ranking's quest adds to.</summary>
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
		Assert.Contains("RankingUserListItem(Clone)/userNameLabel: 進化ユーザー", output);
	}

	[Fact]
	public void AChallengeRoomsClearOfTheRunningRankingsQuestShowsItsExRewardAndPointsAndMovesTheAccountUp()
	{
		using var server = StandInServer.Start();
		// 闘神の砦 (the normal world's second area), its EX quest 闘神の試練: the host's challenge room, started alone; its one
		// slime walks into the goal, which keeps life; then the result's taps: the battle points, the EX reward's two
		string output = PlayerRun.Run(server, [.. QuestsJobTests.ToStageList.SkipLast(3),
			"click AreaBtn(Clone)#2", "frames 300",
			"click m_scroll_grid/QuestBattleInfo_new(Clone)", "frames 200",
			.. LobbyJobTests.MakeLobby("StartButtonChallengeRoomMake"), "frames 600",
			"click BattleLobby OnClickReady", "frames 1200",
			"click BattleResult/btnTouchScreen OnClickReturn", "frames 100",
			"click BattleResult/btnTouchScreen OnClick", "frames 100",
			"click BattleResult/btnTouchScreen OnClick", "frames 100",
			"screen",
			"click BattleResultSummonersRanking(Clone) OnClickOk", "frames 200",
			// the first clear of the area's last Normal quest (its record from the battle's start): the mode's dialog
			"click SystemDialog(Clone) OnClickOk", "frames 60",
			"click FooterController/FieldTop OnClickFooter", "frames 200",
			"click InMenuObject OnClickSummonersRanking", "frames 200",
			"click RankingListItem(Clone)/button OnClickListItem", "frames 200",
			"screen"]).Replace("\r", "");
		// the campaign's EX reward (Data/battle.json), then the quest's 600 points (Data/summoners_ranking_info.json)
		Assert.Contains("ExBonusPanel/BattleResultExRewardInfo(Clone)/m_NormalGetItemLb: ガチャチケット × 1 GET", output);
		Assert.Contains("BattleResultSummonersRanking(Clone)/pointLabel: [FFFF00]600[-]pt", output);
		// on the account's 250: first, before the 820
		const string list = "label InMenuObject/PanelPopup/RankingDetailPopup(Clone)/listPanel/RankingUserListItem(Clone)/";
		Assert.Contains("RankingDetailPopup(Clone)/myRankLabel: 1位", output);
		Assert.Contains(list + "userNameLabel: テストユーザー\n", output);
		Assert.Contains(list + "rankingRankLabel: [FFD64A]1[-][FFFFFF]位[-]\n" + list + "rankingPointLabel: 850", output);
		// the EX ticket paid for it (the day's three, one spent), not the stamina; the reward's ticket is the account's third
		daUser user = server.User(100000001);
		Assert.Equal((2, 20, 3, 3), (user.ex_ticket, user.stamina, user.used_item_info.Single(i => i.value == 5).num, user.summoners_ranking_reward_count));
	}

	[Fact]
	public void TheDetailsTabsSwitchAndItsPointRewardsGoToThePresentBoxOnce()
	{
		using var server = StandInServer.Start();
		const string popup = "InMenuObject/PanelPopup/RankingDetailPopup(Clone)";
		string output = PlayerRun.Run(server, [.. ToHome,
			"click FooterController/FieldTop OnClickFooter",
			"frames 200",
			"click InMenuObject OnClickSummonersRanking",
			"frames 200",
			"click RankingListItem(Clone)/button OnClickListItem",
			"frames 200",
			"click " + popup + "/tabController/TabList[1]",
			"frames 60",
			"screen",
			"click " + popup + "/tabController/TabList[2]",
			"frames 60",
			"screen",
			// the 100pt reward, then the same row again (received, it is listed last), then the rest
			"click RankingPointRewardListItem(Clone)",
			"frames 60",
			"screen",
			"click SystemDialog(Clone) OnClickOk",
			"frames 60",
			"screen",
			"click RankingPointRewardListItem(Clone)#3",
			"frames 60",
			"screen",
			"click SystemDialog(Clone) OnClickOk",
			"frames 30",
			"click " + popup + " OnClickGetPointRewardAll",
			"frames 60",
			"click SystemDialog(Clone) OnClickOk",
			"frames 60"]).Replace("\r", "");
		// the ranking rewards' tab, then the point rewards' (250 points reach 100 and 200)
		Assert.Contains("RankingRewardListItem(Clone)/rewardLabel: [15B008]クリスタル×50", output);
		Assert.Contains("RankingPointRewardListItem(Clone)/pointLabel: 100pt\n"
			+ "label " + popup + "/listPanel/RankingPointRewardListItem(Clone)/rewardLabel: [15B008]クリスタル×5", output);
		Assert.Contains("報酬を受け取りました！", output);
		Assert.Contains("RankingPointRewardListItem(Clone)/pointLabel: 500pt\n"
			+ "label " + popup + "/listPanel/RankingPointRewardListItem(Clone)/rewardLabel: [15B008]クリスタル×10\n"
			+ "label " + popup + "/listPanel/RankingPointRewardListItem(Clone)/pointLabel: 100pt", output);
		Assert.Contains("SystemDialog(Clone)/labelMessage: この報酬は受け取れません。", output);
		// the four presents of the data set, the day's login bonus and its campaign's, the 100pt reward and the 200pt one; none left to take
		daUser user = server.User(100000001);
		Assert.Equal((8, 0), (user.present_num, user.summoners_ranking_reward_count));
	}

	[Fact]
	public void AnEndedRankingShowsItsResultOnceThenTheList()
	{
		using var server = StandInServer.Start();
		string[] ranking = ["click FooterController/FieldTop OnClickFooter", "frames 200", "click InMenuObject OnClickSummonersRanking", "frames 200", "screen"];
		string output = PlayerRun.Run(server, [.. PlayerRun.ToHome("100000003", "evol500pass"), .. ranking,
			"click RankingResultListPopup(Clone) OnClickOk",
			"frames 60",
			"screen",
			"click RankingSummaryPopup(Clone) OnClickOk",
			"frames 200",
			"click RankingListPopup(Clone) OnClickReturn",
			"frames 100",
			"click InMenuObject OnClickSummonersRanking",
			"frames 200",
			"screen",
			"click RankingListPopup(Clone) OnClickQuestList",
			"frames 60",
			"click FooterController/Home OnClickFooter",
			"frames 300",
			"click HomeIcons(Clone) OnClickPresent",
			"frames 200"]).Replace("\r", "");
		// last week's ranking, which the account took part in: its result, then the account's standings, then the list
		Assert.Contains("RankingResultListPopup(Clone)/resultLabel: 先週の闘神ランキング  1位  300pt", output);
		Assert.Contains("RankingSummaryPopup(Clone)/summaryLabel: 週間闘神ランキング  3位  90pt\n先週の闘神ランキング  1位  300pt", output);
		// the second visit goes straight to the list
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(output, "resultLabel:"));
		Assert.Contains("openRankingGrid/RankingListItem(Clone)/rankingNameLabel", output.Split("scene Menu\n")[^2]);
		// the list's quest list button opens the ranking's quests in the web view
		Assert.Contains("web view: " + server.Url + "/summoners_ranking/quest_list", output);
		// the 1st's rank reward of the ended ranking, once, in the present box beside the day's login bonus and its campaign's
		Assert.Contains("PresentPanel(Clone)/m_comment: 先週の闘神ランキング", output);
		Assert.Contains("PresentRoot(Clone)/m_recieve_num: 3/200", output);
	}
}
