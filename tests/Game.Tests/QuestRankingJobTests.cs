using Xunit;

/// <summary>A quest's time ranking: the stage detail's ranking button lists the quest's users by clear time, on the
/// stage list's dialog panel; its friends' tab lists the account's friends and the account.</summary>
public class QuestRankingJobTests
{
	[Fact]
	public void TheStageDetailsRankingListsTheQuestsUsersByTime()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. QuestsJobTests.ToStageList,
			"click m_scroll_grid/QuestBattleInfo_new(Clone)",
			"frames 200",
			"click StageDetailPopup(Clone)/m_select_deck OnClickRanking",
			"frames 200",
			"screen",
			"click FieldRankingPopUp(Clone)/m_tab_list[1]",
			"frames 100"]).Replace("\r", "");
		const string popup = "label InMenuObject/m_panel_dialog/FieldRankingPopUp(Clone)/";
		// everyone, the fastest first, with the account's own place among its friends (the friend and the account)
		Assert.Contains(popup + "m_grid_global/FieldRankingListInfo(Clone)/m_player_name: 召喚士ミナ", output);
		Assert.Contains(popup + "m_grid_global/FieldRankingListInfo(Clone)/m_time_ranking: 1位\n" + popup + "m_grid_global/FieldRankingListInfo(Clone)/m_time_score: 01:28.25", output);
		Assert.Contains(popup + "m_lb_my_time_rank: 2位", output);
		Assert.Contains(popup + "m_grid_friend/FieldRankingListInfo(Clone)/m_player_name: フレンドユーザー", output);
		Assert.DoesNotContain("m_grid_friend/FieldRankingListInfo(Clone)/m_player_name: 召喚士ミナ", output);
	}
}
