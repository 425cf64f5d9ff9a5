using Xunit;

/// <summary>The tutorial job: a new user agrees to the terms, watches the opening and goes on to Home's tutorial.</summary>
public class TutorialJobTests
{
	[Fact]
	public void NewUserWatchesTheOpeningAndComesHomeToTheTutorial()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server,
			"frames 100",
			"click Title OnClickLogin",
			"frames 1500",
			"click AgreeDialog(Clone) OnClickOK",
			"frames 300",
			// the opening's first part plays to its end; a click skips each of the other two
			"wait 11",
			"click Opening OnClickScreen",
			"frames 30",
			"click Opening OnClickScreen",
			"frames 300");
		string text = output.Replace("\r", "");
		Assert.Contains("scene: Opening\n", text);
		Assert.Contains("scene: Menu\nscene: Home (additive)\n", text);
		// Home's tutorial step (S001_Intro) plays its drama
		Assert.Contains("ドラマデータ取得成功 dramaID=" + DramaDefine.DramaID_S001_Home, text);
	}
}
