using System.Diagnostics;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the start (stubs/Player) as its own process against a stand-in server, with typed commands.</summary>
public static class PlayerRun
{
	/// <summary>The typed commands that take a data-set account over from the title and open Home, with the
	/// day's login bonus, mission announcement and information closed, then the beginner campaign (or, for an account that
	/// bought its pack, the appeal).</summary>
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
		"click MissionAnnounceDialog(Clone) OnClickClose",
		"frames 60",
		"click WebViewDialog(Clone) OnClickClose",
		"frames 60",
		"click CampaignDialog(Clone) OnClickClose",
		"click AppealDialog(Clone) OnClickClose",
		"frames 60",
	];

	static Process Start(StandInServer server)
	{
		string dll = Path.Combine(AppContext.BaseDirectory, "Player.dll");
		var info = new ProcessStartInfo("dotnet", $"\"{dll}\"" + (server != null ? " --server " + server.Url : ""))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		return Process.Start(info);
	}

	/// <summary>Runs the player against the server; without one, against the player's own, whose log is in the output.</summary>
	public static string Run(StandInServer server, params string[] commands)
	{
		using var process = Start(server);
		var output = process.StandardOutput.ReadToEndAsync();
		var error = process.StandardError.ReadToEndAsync();
		foreach (string command in commands) process.StandardInput.WriteLine(command);
		process.StandardInput.Close();
		if (!process.WaitForExit(120000)) process.Kill();
		return output.Result + error.Result;
	}

	/// <summary>A player that waits for its next commands between steps, so that several players on one server
	/// take turns (one approves what another asked for).</summary>
	public sealed class Session : IDisposable
	{
		readonly Process m_process;
		readonly System.Text.StringBuilder m_output = new System.Text.StringBuilder();
		int m_screens, m_asked;

		public Session(StandInServer server)
		{
			m_process = Start(server);
			m_process.OutputDataReceived += (_, e) => Add(e.Data);
			m_process.ErrorDataReceived += (_, e) => Add(e.Data);
			m_process.BeginOutputReadLine();
			m_process.BeginErrorReadLine();
		}

		void Add(string line)
		{
			if (line == null) return;
			lock (m_output)
			{
				m_output.AppendLine(line);
				// the screen command's first line (a scene change prints "scene: NAME")
				if (line.StartsWith("scene ")) m_screens++;
				Monitor.PulseAll(m_output);
			}
		}

		/// <summary>Runs the commands and a last screen; the output they gave.</summary>
		public string Step(params string[] commands)
		{
			int start;
			lock (m_output) start = m_output.Length;
			foreach (string command in commands.Append("screen")) m_process.StandardInput.WriteLine(command);
			m_asked += commands.Count(c => c == "screen") + 1;
			lock (m_output)
			{
				while (m_screens < m_asked && !m_process.HasExited) Monitor.Wait(m_output, 1000);
				// the rest of the screen: until the output is quiet
				while (Monitor.Wait(m_output, 300)) { }
				return m_output.ToString(start, m_output.Length - start);
			}
		}

		public void Dispose()
		{
			m_process.StandardInput.Close();
			if (!m_process.WaitForExit(60000)) m_process.Kill();
			m_process.Dispose();
		}
	}
}
