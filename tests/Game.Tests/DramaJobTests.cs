using Xunit;

/// <summary>The drama job: a story scene from the server's script, its messages read on by the player's clicks.</summary>
public class DramaJobTests
{
	[Fact]
	public void HomeTutorialDramaShowsItsMessagesOneClickAtATime()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. TutorialJobTests.ToHomeTutorial,
			"screen",
			.. TutorialJobTests.NextMessage,
			"screen",
			.. TutorialJobTests.NextMessage,
			"screen",
			.. TutorialJobTests.NextMessage,
			"screen"]);
		string text = output.Replace("\r", "").Replace("\0", "");
		const string Window = "label DramaManager(Clone)/SubUIRoot/DramaMessageWindow(Clone)/";
		Assert.Contains(Window + "m_labelName: エルメス\n", text);
		// the script's messages in the order of their cmd_index, each after the clicks on the one before
		int first = text.IndexOf(Window + "m_labelMessage: ようこそ、ここがあなたの拠点です。");
		int second = text.IndexOf(Window + "m_labelMessage: まずは一緒に戦う仲間を呼びますね。");
		int third = text.IndexOf(Window + "m_labelMessage: さっそくクエストに出かけましょう！\n下のバトルボタンを押してください。");
		Assert.True(first >= 0 && second > first && third > second, text);
		// the window closes and the drama waits at its trigger for the footer button
		string last = text.Substring(text.LastIndexOf("scene Menu\n"));
		Assert.DoesNotContain("DramaMessageWindow(Clone)", last);
		Assert.Contains("click Menu/m_nullTutorial/BtnFooter(Clone) OnClickBtn", text);
	}
}
