using System.Diagnostics;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the start (stubs/Player) as its own process against a stand-in server, with typed commands.</summary>
public static class PlayerRun
{
	public static string Run(StandInServer server, params string[] commands)
	{
		string dll = Path.Combine(AppContext.BaseDirectory, "Player.dll");
		var info = new ProcessStartInfo("dotnet", $"\"{dll}\" --server {server.Url}")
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
