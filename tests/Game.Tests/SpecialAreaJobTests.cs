using Xunit;

/// <summary>The quests' special area: from the field top, the battle-mode popup's Solo button, FieldSpArea with the
/// data set's special world (FieldDefine.SPWorldId) and its event area, that area's stage list and a quest's detail.</summary>
public class SpecialAreaJobTests
{
	// from Home: the field top, its special areas and the battle-mode popup's Solo button
	internal static readonly string[] ToSoloAreas =
	[
		"click FooterController/FieldTop OnClickFooter",
		"frames 300",
		"click InMenuObject OnClickSpecialArea",
		"frames 100",
		"click InMenuObject/PanelPopup/BattleModePopupInfo(Clone)/Solo OnClickBattleMode",
		"frames 300",
	];

	[Fact]
	public void TheSoloSpecialAreaListsItsStages()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. QuestsJobTests.ToHome,
			"click FooterController/FieldTop OnClickFooter",
			"frames 300",
			"click InMenuObject OnClickSpecialArea",
			"frames 100",
			"screen",
			// the popup's buttons are told apart by their names (BattleModePopUpInfo.OnClickBattleMode)
			"click InMenuObject/PanelPopup/BattleModePopupInfo(Clone)/Solo OnClickBattleMode",
			"frames 300",
			"screen",
			"click AreaBannerInfo(Clone) AreaBannerCallback",
			"frames 300",
			"click m_scroll_grid/QuestBattleInfo_new(Clone)",
			"frames 200",
			"screen"]).Replace("\r", "");
		Assert.Contains("click InMenuObject/PanelPopup/BattleModePopupInfo(Clone) OnClickClose", output);
		Assert.Contains("scene: FieldSpArea (additive)", output);
		Assert.Contains("FieldSpAreaDispInfo(Clone)/m_scroll/AreaBannerInfo(Clone)/m_area_name: 試練の塔", output);
		Assert.Contains("scene: FieldStage (additive)", output);
		Assert.Contains("FieldStageDispInfo(Clone)/m_area_name: 試練の塔", output);
		Assert.Contains("InMenuObject/m_scroll_grid/QuestBattleInfo_new(Clone)/m_quest_name: 試練の塔 一階", output);
		Assert.Contains("StageDetailPopup(Clone)/QuestBattleInfo_new(Clone)/m_quest_name: 試練の塔 一階", output);
	}
}
