using Xunit;

/// <summary>The missions job: Home's mission icon shows the user's missions; a done one's reward goes to the present box.</summary>
public class MissionsJobTests
{
	[Fact]
	public void DoneMissionsRewardGoesToThePresentBox()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. ShopJobTests.Home,
			"click HomeIcons(Clone) OnClickMission",
			"frames 200",
			"screen",
			"click MissionCatalogInfo(Clone) OnClickReward",
			"frames 100",
			"screen",
			"click MissionSuccessPopup(Clone) OnClickScreen",
			"frames 200",
			"click MissionCatalogDialog(Clone) OnClickClose",
			"frames 100",
			"screen",
			"click HomeIcons(Clone) OnClickPresent",
			"frames 200"]);
		output = output.Replace("\r", "");
		Assert.Contains("HomeIcons(Clone)/m_objMissionNum: 1", output);
		Assert.Contains("MissionCatalogDialog(Clone)/m_lblTotalNum: 1/2", output);
		Assert.Contains("MissionCatalogInfo(Clone)/m_lblProgress: 達成度：5/5", output);
		Assert.Contains("MissionSuccessPopup(Clone)/m_item/m_get_comment: クリスタル × 5 GET", output);
		// closed: the badge is gone, the present box holds one more (the data set's four and the day's login bonus and its campaign's before), the reward among them
		int closed = output.LastIndexOf("scene Menu");
		Assert.DoesNotContain("MissionCatalogDialog(Clone)", output.Substring(closed));
		Assert.DoesNotContain("m_objMissionNum", output.Substring(closed));
		Assert.Contains("HomeIcons(Clone)/m_objPresentNum: 7", output.Substring(closed));
		Assert.Contains("PresentRoot(Clone)/m_recieve_num: 7/200", output);
		Assert.Contains("PresentPanel(Clone)/m_comment: ステージを5回クリアしよう", output);
	}
}
