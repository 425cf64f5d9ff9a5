using Xunit;

/// <summary>The first job: the program starts, shows the title, logs in and opens Home.</summary>
public class BootJobTests
{
	static readonly string[] TakeOverAccount =
	{
		"frames 100",
		"click Title OnClickDataTransition",
		"frames 60",
		"type DataTransition/m_id 100000001",
	};

	[Fact]
	public void StartShowsTheTitleWithItsVersion()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, "frames 300", "screen", "click Title OnClickServiceTerms", "frames 30", "quit");
		Assert.Contains("scene: AppInit\nscene: Logo\nscene: Title\n", output.Replace("\r", ""));
		Assert.Contains("label Title/m_text_version: ver " + GlobalDefine.GetAppVersion(), output);
		// the terms page of the device the game runs on
		Assert.Contains("web view: " + server.Url + "/legal_document/apptermsjpand", output);
	}

	[Fact]
	public void TakenOverAccountOpensHomeWithItsNameAndLevel()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. TakeOverAccount,
			"type DataTransition/m_password transfer123",
			"click DataTransition OnClickStart",
			"frames 300",
			"screen",
			"click SystemDialog(Clone) OnClickOk",
			"frames 100",
			"click Title OnClickLogin",
			"frames 1500",
			"screen",
			"click LoginBonusDialog2(Clone) OnClickClose",
			"frames 100",
			"click Menu/m_Header/PlayerStatusInfo(Clone) OnClickStatus",
			"frames 60",
			// the app to the background and back: the local notifications are set, then taken away
			"pause",
			"resume"]);
		Assert.Contains("データの引継ぎに成功しました。", output);
		Assert.Contains("scene: Home (additive)", output);
		// The day's login bonus on opening Home (the first day of the calendar: 1000 gold); once it
		// closes, the header comes in and its status panel shows the account.
		Assert.Contains("LoginBonusDialog2(Clone)/m_lblText: [320f00]ログインボーナス\n[BA2222]1000ギル", output.Replace("\r", ""));
		Assert.Contains("m_Status/m_RankText: 12", output);
		Assert.Contains("m_Status/m_NameText: テストユーザー", output);
		// the account has 2 of its 3 EX tickets: the reminder of their recovery
		Assert.Matches("local notification: .*\"body\":\"" + Message.GetMessageDesc(eMessageCode.RecoveryExTicket).message, output);
	}

	[Fact]
	public void WrongTransferPasswordShowsItsMessageAndStays()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. TakeOverAccount,
			"type DataTransition/m_password wrongpass1",
			"click DataTransition OnClickStart",
			"frames 300",
			"screen",
			"click SystemDialog(Clone) OnClickOk",
			"frames 100",
			"click Title OnClickLogin",
			"frames 300"]);
		Assert.Contains(Message.GetMessageDesc(eMessageCode.FailToDataTransition).message, output);
		// Still on the transfer screen: there is no title to log in from.
		Assert.Contains("no active object Title", output);
	}

	[Fact]
	public void NewUserAgreesToTheTermsAndStartsTheTutorial()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server,
			"frames 100",
			"click Title OnClickLogin",
			"frames 1500",
			"screen",
			"click AgreeDialog(Clone) OnClickOK",
			"frames 300");
		Assert.Contains("click Title/m_dialog_panel/AgreeDialog(Clone) OnClickOK", output);
		Assert.Contains("scene: Opening", output);
	}

	[Fact]
	public void MaintenanceStopsAtTheMaintenanceMessage()
	{
		using var server = StandInServer.Start();
		server.Maintenance = true;
		string output = PlayerRun.Run(server,
			"frames 100",
			"click Title OnClickLogin",
			"frames 600",
			"screen");
		// The maintenance message is the server's page in a web view window over the title.
		Assert.Contains("click Title/m_window_panel/WebViewDialog(Clone) OnClickClose", output);
		Assert.DoesNotContain("scene: Menu", output);
	}
}
