using Xunit;

/// <summary>The presents job: Home's present box lists the user's presents; accepting one or all gives them.</summary>
public class PresentsJobTests
{
	[Fact]
	public void PresentBoxGivesOneThenTheRest()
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
			"click PresentRoot(Clone) OnClickProcessAll",
			"frames 100",
			"screen",
			"click SystemDialog(Clone) OnClickOk",
			"frames 60",
			"click PresentRoot(Clone)/m_Return OnClickReturn",
			"frames 100",
			"click Menu/m_Header/PlayerStatusInfo(Clone) OnClickStatus",
			"frames 60"]);
		output = output.Replace("\r", "");
		Assert.Contains("PresentRoot(Clone)/m_recieve_num: 3/200", output);
		Assert.Contains("PresentPanel(Clone)/m_comment: メンテナンスのお詫び", output);
		Assert.Contains("labelMessage: プレゼントを1件受け取りました!!", output);
		Assert.Contains("PresentRoot(Clone)/m_recieve_num: 2/200", output);
		Assert.Contains("labelMessage: プレゼントを2件受け取りました!!", output);
		Assert.Contains("PresentRoot(Clone)/m_recieve_num: 0/200", output);
		// 50 crystals + 10; 1000 gold + the login bonus's 1000 + 500
		Assert.Contains("m_Status/m_CrystalText: 60", output);
		Assert.Contains("m_Status/m_MoneyText: 2500", output);
	}
}
