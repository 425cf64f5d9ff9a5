/*
 * Logs resource downloads, timing a whole batch from AddStartLog to AddEndLog and recording each
 * resource's URL, byte size and elapsed time.
 */
using UnityEngine;

public class ResourceDownloadLogger : Logger
{
	long m_start_time = 0;

	public ResourceDownloadLogger() : base()
	{
		m_file = "ResourceDonwloadLog.txt";
	}

	/// <summary> ダウンロード開始 </summary>
	public void AddStartLog()
	{
		m_start_time = TimeUtil.GetUnixtime(TimeUtil.Now);
		
		string log = "download start log";
		Add(log);
	}

	/// <summary> 読込終了 </summary>
	public void AddEndLog()
	{
		// Measured in whole seconds of Unix time: a start of 1000 and an end of 1012 give 12(s).
		// Without an earlier AddStartLog, the start is zero.
		long cost_time = TimeUtil.GetUnixtime(TimeUtil.Now) - m_start_time;

		string log = "download end log:" + cost_time + "(s)かかりました\n";
		Add(log);
	}
	
	/// <summary> ロード記録 </summary>
	public void AddLog(string url, int byte_size, float time)
	{
		string log = "resource:" + url + "\n";
		log += "download size:" + byte_size + "\n";
		log += "elapsed time:" + time;

		Add(log);
	}
}
