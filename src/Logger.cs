/*
 * Base for all loggers. It holds a capped in-memory list of timestamped entries, renders them as
 * text, and can write that text to the file named by m_file in a Log folder one level above the
 * application data path.
 */
using UnityEngine;
using System.Collections.Generic;

public class Logger
{
	// ログ一件の情報
	public class LogData
	{
		public System.DateTime m_regist_date;
		public string m_log = string.Empty;
	}
	
	// ログの上限
	private int m_log_max = 100000;

	// ルートパス
	private string m_root_path = "/../Log/";
	// ファイル名
	public string m_file = "log.txt";
	
	// ログのリスト
	private List<LogData> m_log_list = new List<LogData>();
	
	/// <summary> ログリストの取得 </summary>
	public List<string> GetLogList( int num )
	{
		List<string> log_list = new List<string>();
		// Walks backwards from the newest entry, so the result is newest first and holds at most
		// num items.
		for( int i=m_log_list.Count-1, count = 0; i>=0 && count<num; --i, ++count )
		{
			LogData data = m_log_list[i];
			log_list.Add(data.m_log);
		}
		
		return log_list;
	}

	/// <summary> ログの追加 </summary>
	public void Add( string log )
	{
		// Once the count reaches the cap, one extra entry recording the count is added and all
		// later calls are ignored. With a cap of 100000, the list ends at 100001 entries.
		if( m_log_list.Count < m_log_max )
		{
			LogData data = new LogData();
			data.m_regist_date = TimeUtil.Now;
			data.m_log = log;
			m_log_list.Add(data);

			// 最大数を超えた
			if( m_log_list.Count >= m_log_max )
			{
				LogData last_data = new LogData();
				last_data.m_regist_date = TimeUtil.Now;
				last_data.m_log = "LogCount:" + m_log_list.Count.ToString();
				m_log_list.Add(last_data);
			}
		}
	}

	public virtual void Clear()
	{
		m_log_list.Clear();
	}

	/// <summary> デバッグログ出力 </summary>
	public void Out()
	{
		string path = Application.dataPath + m_root_path;
		FileUtil.CreateDirectory(path);

		string data = GetLogString();
		FileUtil.WriteText(data, path + m_file);
	}

	public string GetLogString()
	{
		string log_data = string.Empty;
		
		for( int i=0; i< m_log_list.Count; i++ )
		{
			// TimeOfDay prints hh:mm:ss with an optional fraction, and splitting on the dot drops
			// the fraction. For example, 13:05:09.1234567 becomes 13:05:09.
			log_data += "[Time]:" + m_log_list[i].m_regist_date.TimeOfDay.ToString().Split('.')[0];
			log_data += "\n[Log]:" + m_log_list[i].m_log;
			log_data += "\n\n";
		}

		return log_data;
	}
}
