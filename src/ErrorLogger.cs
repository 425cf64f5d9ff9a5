/*
 * Writes error entries to ErrorLog.txt. Each entry starts with a header of OS type, OS version and
 * device name taken from the current login data, followed by socket error or exception details.
 */
using UnityEngine;

public class ErrorLogger : Logger
{
	public ErrorLogger() : base()
	{
		m_file = "ErrorLog.txt";
	}
	
	string GetHeader()
	{
		string header = "os_type:";
		// Login data must already be set before this runs. Any os_type other than Editor or iOS is
		// printed as Android.
		if (DataManager.login.os_type == (int)eOSType.Editor)
			header += "Editor\n";
		else if (DataManager.login.os_type == (int)eOSType.iOS)
			header += "iOS\n";
		else
			header += "Android\n";

		header += "os_version:" + DataManager.login.os_version + "\n";
        header += "device_name:" + DataManager.login.device_name + "\n";
		
		return header;
	}

    public void AddSocketErrorCode(int code, string message)
	{
        string data = GetHeader();
		data += "Socket error code:" + code + "\n";
		data += "message:" + message;
		
		Add(data);
	}
	
    public void AddExceptionLog(string data, string stack_trace, LogType type)
	{
        string header = GetHeader();
		
		header += "LogType:" + type + "\n";
		header += "Log:" + data + "\n";
		header += "StackTrace:" + stack_trace;
		
		Add(header);
	}
}
