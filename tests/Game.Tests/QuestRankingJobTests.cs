using Xunit;

/// <summary>A quest's time ranking: the stage detail's ranking button lists the quest's users by clear time, on the
/// stage list's dialog panel, the account's clear in its place; its friends' tab lists the account's friends and the account.</summary>
public class QuestRankingJobTests
{
	[Fact]
	public void TheStageDetailsRankingListsTheQuestsUsersByTime()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. QuestsJobTests.ToStageList,
			"click m_scroll_grid/QuestBattleInfo_new(Clone)#2",
			"frames 200",
			"click StageDetailPopup(Clone)/StartButtonSingle OnClickStart",
			"frames 1800",
			"click BattleResult/btnTouchScreen OnClickReturn",
			"frames 300",
			"click BattleResult/btnTouchScreen OnClickReturn",
			"frames 300",
			"click m_scroll_grid/QuestBattleInfo_new(Clone)#2",
			"frames 200",
			"click StageDetailPopup(Clone)/m_select_deck OnClickRanking",
			"frames 200",
			"screen",
			"click FieldRankingPopUp(Clone)/m_tab_list[1]",
			"frames 100"]).Replace("\r", "");
		const string popup = "label InMenuObject/m_panel_dialog/FieldRankingPopUp(Clone)/";
		// the clear, faster than the account's 120.75 s of the data set: first, before the data set's 88.25 s, under the accounts' names
		string time = server.User(100000001).record_time_info.Single().record_time.ToString("00.00");
		Assert.Contains(popup + "m_grid_global/FieldRankingListInfo(Clone)/m_player_name: テストユーザー", output);
		Assert.Contains(popup + "m_grid_global/FieldRankingListInfo(Clone)/m_time_ranking: 1位\n" + popup + "m_grid_global/FieldRankingListInfo(Clone)/m_time_score: 00:" + time, output);
		Assert.Contains(popup + "m_grid_global/FieldRankingListInfo(Clone)/m_time_ranking: 2位\n" + popup + "m_grid_global/FieldRankingListInfo(Clone)/m_time_score: 01:28.25", output);
		Assert.Contains(popup + "m_lb_my_time_rank: 1位", output);
		// the friends' tab: the friend and the account
		Assert.Contains(popup + "m_grid_friend/FieldRankingListInfo(Clone)/m_player_name: チュートリアル中", output);
		Assert.DoesNotContain("m_grid_friend/FieldRankingListInfo(Clone)/m_player_name: 進化ユーザー", output);
	}
}
