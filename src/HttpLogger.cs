/*
 * Records one entry per HTTP exchange in HttpLog.txt: the URL, the response text, the request time
 * and the parse time.
 */
using UnityEngine;

public class HttpLogger : Logger 
{
	public HttpLogger() : base()
	{
		m_file = "HttpLog.txt";
	}

	public void AddLog(string url, string src, string dst, float time, float parse_time)
	{
		string log = "url:" + url + "\n";
		log += "response:" + dst + "\n";
		log += "time:" + time + "\n";
		log += "data parse time:" + parse_time;

		Add(log);
	}
}
