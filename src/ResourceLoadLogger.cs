/*
 * Logs each resource load to ResourceLoadLog.txt with its URL, time, tag, type, object name, and
 * whether it came from local cache or the server.
 */
using UnityEngine;
using System;

public class ResourceLoadLogger : Logger
{
	public ResourceLoadLogger() : base()
	{
		m_file = "ResourceLoadLog.txt";
	}

	/// <summary> ダウンロード開始 </summary>
	public void AddLog(string url, string name, Type type, eResourceTag tag, float time, bool from_cache)
	{
		string log = "resource:" + url + "\n";
		// The f4 format fixes four decimals, so 1.5 prints as 1.5000.
		log += "elapsed time:" + time.ToString("f4") + "\n";

		log += "tag:" + tag + "\n";

		log += "type:" + type + "\n";
		log += "obj_name:" + name + "\n";

		if (from_cache)
			log += "[load from local cache]";
		else
			log += "[download from server]";

		Add(log);
	}
}
