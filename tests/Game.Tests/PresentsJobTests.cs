using Xunit;

/// <summary>The presents job: Home's present box lists the user's presents and the day's login bonus; accepting one or
/// all gives them (a hero into the heroes), and the history tab lists them with the time they were received.</summary>
public class PresentsJobTests
{
	[Fact]
	public void PresentBoxGivesOneThenTheRestAndListsThemInItsHistory()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. ShopJobTests.Home,
			"click HomeIcons(Clone) OnClickPresent",
			"frames 200",
			"screen",
			"click PresentPanel(Clone) PresentSelectCallback",
			"frames 100",
			"screen",
			"click SystemDialog(Clone) OnClickOk",
			"frames 60",
			// a path that does not fit after PATH#N: reported, and the run goes on
			"click PresentPanel(Clone)#2/OKButton",
			"click PresentRoot(Clone) OnClickProcessAll",
			"frames 100",
			"screen",
			"click SystemDialog(Clone) OnClickOk",
			"frames 60",
			"click PresentRoot(Clone)/m_PresentTabList[1]",
			"frames 30",
			"screen",
			"click PresentRoot(Clone)/m_Return OnClickReturn",
			"frames 100",
			"click Menu/m_Header/PlayerStatusInfo(Clone) OnClickStatus",
			"frames 60",
			"screen",
			"click FooterController/UnitMenu OnClickFooter",
			"frames 200",
			"click InMenuObject/null_list/UnitList OnClickButton",
			"frames 200"]);
		output = output.Replace("\r", "");
		// the data set's four presents, the day's login bonus (the calendar's first day: 1000 gold) and its campaign's
		Assert.Contains("HomeIcons(Clone)/m_objPresentNum: 6", output);
		Assert.Contains("PresentRoot(Clone)/m_recieve_num: 6/200", output);
		Assert.Contains("PresentPanel(Clone)/m_comment: メンテナンスのお詫び", output);
		Assert.Contains("PresentPanel(Clone)/m_item_name: ノエル", output);
		Assert.Contains("PresentPanel(Clone)/m_item_name: 1000ギル\nlabel InMenuObject/m_PresentRoot/PresentRoot(Clone)/m_ScrollRoot/PresentPanel(Clone)/m_comment: ログインボーナス", output);
		Assert.Contains("labelMessage: プレゼントを1件受け取りました!!", output);
		Assert.Contains("PresentRoot(Clone)/m_recieve_num: 5/200", output);
		Assert.Contains("no active object PresentPanel(Clone)#2/OKButton", output);
		Assert.Contains("labelMessage: プレゼントを5件受け取りました!!", output);
		Assert.Contains("PresentRoot(Clone)/m_recieve_num: 0/200", output);
		// the history tab: the first present received, with its time
		Assert.Matches("PresentPanel\\(Clone\\)/m_date: 受け取り日時 \\d{4}/\\d\\d/\\d\\d \\d\\d:\\d\\d\nlabel [^\n]*/m_comment: メンテナンスのお詫び", output);
		// 50 crystals + 10; 1000 gold + 500 + the login bonus's 1000, once received from the box
		Assert.Contains("m_Status/m_CrystalText: 60", output);
		Assert.Contains("m_Status/m_MoneyText: 2500", output);
		// the hero received is in the heroes' list, the newest
		Assert.Contains("m_labelTotal: 6/50", output);
		Assert.Contains("HeroList(Clone)/MiniIconCtr_000/m_CharacterName: ノエル", output);
	}
}
