using Xunit;

/// <summary>The first job: the program starts, shows the title, logs in and opens Home.</summary>
public class BootJobTests
{
	[Fact]
	public void StartShowsTheTitleWithItsVersion()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, "frames 300", "screen", "quit");
		Assert.Contains("scene: AppInit\nscene: Logo\nscene: Title\n", output.Replace("\r", ""));
		Assert.Contains("label Title/m_text_version: ver " + GlobalDefine.GetAppVersion(), output);
	}
}
