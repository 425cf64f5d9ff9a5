using System.Diagnostics;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the start (stubs/Player) as its own process against a stand-in server, with typed commands.</summary>
public static class PlayerRun
{
	/// <summary>The typed commands that take a data-set account over from the title and open Home, with the
	/// day's login bonus and information closed.</summary>
	public static string[] ToHome(string id = "100000001", string password = "transfer123") =>
	[
		"frames 100",
		"click Title OnClickDataTransition",
		"frames 60",
		"type DataTransition/m_id " + id,
		"type DataTransition/m_password " + password,
		"click DataTransition OnClickStart",
		"frames 300",
		"click SystemDialog(Clone) OnClickOk",
		"frames 100",
		"click Title OnClickLogin",
		"frames 1500",
		"click LoginBonusDialog2(Clone) OnClickClose",
		"frames 100",
		"click WebViewDialog(Clone) OnClickClose",
		"frames 60",
	];

	/// <summary>Runs the player against the server; without one, against the player's own, whose log is in the output.</summary>
	public static string Run(StandInServer server, params string[] commands)
	{
		string dll = Path.Combine(AppContext.BaseDirectory, "Player.dll");
		var info = new ProcessStartInfo("dotnet", $"\"{dll}\"" + (server != null ? " --server " + server.Url : ""))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		using var process = Process.Start(info);
		var output = process.StandardOutput.ReadToEndAsync();
		var error = process.StandardError.ReadToEndAsync();
		foreach (string command in commands) process.StandardInput.WriteLine(command);
		process.StandardInput.Close();
		if (!process.WaitForExit(120000)) process.Kill();
		return output.Result + error.Result;
	}
}
