using Xunit;

/// <summary>Home's day: the day's first login shows the login bonus with its campaign part, the daily and weekly
/// missions' announcement and the beginner campaign; the game's own appeal opens at Home, in the field and in the
/// special areas as its frequencies say.</summary>
public class HomeDayJobTests
{
	[Fact]
	public void TheDaysFirstLoginShowsTheCampaignBonusTheMissionsAndTheBeginnerCampaign()
	{
		using var server = StandInServer.Start();
		// the route to Home up to the login, then each dialog in its turn
		string[] route = PlayerRun.ToHome();
		string output = PlayerRun.Run(server, [.. route[..Array.IndexOf(route, "click LoginBonusDialog2(Clone) OnClickClose")],
			"screen",
			"press LoginBonusDialog2(Clone)/m_CampainPanel 0",
			"click LoginBonusDialog2(Clone) OnClickClose",
			"frames 100",
			"screen",
			"click MissionAnnounceDialog(Clone) OnClickClose",
			"frames 60",
			"click WebViewDialog(Clone) OnClickClose",
			"frames 60",
			"screen",
			"click CampaignDialog(Clone) OnClickClose",
			"frames 60",
			"screen"]).Replace("\r", "");
		string[] screens = output.Split("scene Menu\n");
		// the calendar's first day and the running campaign's 100 gacha points, both in the present box (the data set's four before)
		Assert.Contains("LoginBonusDialog2(Clone)/m_lblText: [320f00]ログインボーナス\n[BA2222]1000ギル\n[320f00]キャンペーンボーナス\n[ed2222][BA2222]100絆pt", screens[1]);
		Assert.Contains("HomeIcons(Clone)/m_objPresentNum: 6", screens[1]);
		// the calendar's crystal days with no total bonus show their count, not the gold coin
		Assert.Contains("LoginBonusDialog2(Clone)/m_Grid/BonusItem(Clone)/countLabel: x5", screens[1]);
		// its campaign panel, up once the dialog has opened (a press on a hidden one finds no active object)
		Assert.DoesNotContain("no active object LoginBonusDialog2(Clone)/m_CampainPanel", output);
		// the day's two daily missions and the week's mission
		Assert.Contains("MissionAnnounceInfo(Clone)/m_lblTitle: バトルを5回プレイしよう", screens[2]);
		Assert.Contains("MissionAnnounceInfo(Clone)/m_lblTitle: ステージを3回クリアしよう", screens[2]);
		Assert.Contains("MissionAnnounceInfo(Clone)/m_lblTitle: ステージを20回クリアしよう", screens[2]);
		Assert.DoesNotContain("CampaignDialog(Clone)", screens[2]);
		// after the information, the beginner campaign's offer until its end; closed, Home is idle
		Assert.Contains("CampaignDialog(Clone)/m_remainTime: 1月1日9時0分まで", screens[3]);
		Assert.DoesNotContain("CampaignDialog(Clone)", screens[4]);
	}

	[Fact]
	public void TheAppealOpensAtHomeInTheFieldAndInTheSpecialAreas()
	{
		using var server = StandInServer.Start();
		// the fourth account has bought the beginner campaign's pack: Home shows the appeal in its place
		string[] route = PlayerRun.ToHome("100000004", "random400pass");
		string output = PlayerRun.Run(server, [.. route[..Array.IndexOf(route, "click CampaignDialog(Clone) OnClickClose")],
			"screen",
			"click AppealDialog(Clone) OnClickAppeal",
			"frames 200",
			"click FooterController/FieldTop OnClickFooter",
			"frames 300",
			"click InMenuObject OnClickNormalArea",
			"frames 300",
			"screen",
			"click AppealDialog(Clone) OnClickAppeal",
			"frames 300",
			"screen",
			.. SpecialAreaJobTests.ToSoloAreas,
			"screen"]).Replace("\r", "");
		string[] screens = output.Split("scene Menu\n");
		Assert.DoesNotContain("CampaignDialog(Clone)", screens[1]);
		Assert.Contains("AppealDialog(Clone)/m_lblBtnText: ガチャへ", screens[1]);
		// its button goes where it says
		Assert.Contains("scene: Gacha (additive)", output);
		Assert.Contains("AppealDialog(Clone)/m_lblBtnText: 試練の山脈へ", screens[2]);
		// the field's opens the challenge area's EX campaign, 宝の洞窟, with its stage
		Assert.Contains("InMenuObject/m_scroll_grid/QuestBattleInfo_new(Clone)/m_quest_name: 宝の洞窟 一層", screens[3]);
		Assert.Contains("AppealDialog(Clone)/m_lblBtnText: 楽園へ", screens[4]);
	}
}
