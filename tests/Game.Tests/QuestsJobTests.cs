using Xunit;

/// <summary>The quests job: from Home, the field top, the normal area, an area's stage list, a quest's detail
/// and its solo start, into the Battle scene.</summary>
public class QuestsJobTests
{
	// The data set's account, taken over and at Home.
	internal static readonly string[] ToHome = PlayerRun.ToHome();

	internal static readonly string[] ToStageList =
	[
		.. ToHome,
		"click FooterController/FieldTop OnClickFooter",
		"frames 300",
		"click InMenuObject OnClickNormalArea",
		"frames 300",
		"screen",
		"click AreaBtn(Clone)",
		"frames 300",
		"screen",
	];

	[Fact]
	public void AQuestOfTheStageListStartsASoloBattle()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. ToStageList,
			"click m_scroll_grid/QuestBattleInfo_new(Clone)#2",
			"frames 200",
			"screen",
			"click StageDetailPopup(Clone)/StartButtonSingle OnClickStart",
			"frames 200"]).Replace("\r", "");
		Assert.Contains("scene: FieldArea (additive)", output);
		// the data set's first normal area, whose quests are on in the schedule
		Assert.Contains("FieldAreaDispInfo(Clone)/AreaBtn(Clone): はじまりの草原", output);
		Assert.Contains("scene: FieldStage (additive)", output);
		// its second normal-mode quest, 草原の入口 (100011), with the complete reward of 2000 gold
		Assert.Contains("m_scroll_grid/QuestBattleInfo_new(Clone)/m_quest_name: 草原の入口", output);
		Assert.Contains("m_reward_controller/m_lbCompRewardValue: ×2000", output);
		// the quest's detail with the deck to go with
		Assert.Contains("StageDetailPopup(Clone)/QuestBattleInfo_new(Clone)/m_quest_name: 草原の入口", output);
		Assert.Contains("StageDetailPopup(Clone)/m_select_deck/m_deck_list/0/m_Level: Lv.10", output);
		// the solo start: the room, its units, then the battle
		Assert.Contains("scene: Battle\n", output);
	}
}
