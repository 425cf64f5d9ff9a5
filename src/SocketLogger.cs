/*
 * Logs socket traffic to SocketLog.txt, both as individual send, receive, info and error entries
 * and as per-command totals. AddSendData and AddReceiveData accumulate size and count per command
 * in two dictionaries. AddEnd writes those totals as one entry, and Clear empties both the entries
 * and the totals.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugPacketData
{
    public int total_size = 0;
    /// <summary>
    /// Starts at 1 because a record is created on a command's first packet, which it already
    /// counts.
    /// </summary>
    public int total_num = 1;
}

public class SocketLogger : Logger 
{
    /// <summary>
    /// Keyed by command name. It is reset only by Clear, so totals keep growing across AddEnd
    /// calls.
    /// </summary>
    Dictionary<string, DebugPacketData> m_send_data = new Dictionary<string, DebugPacketData>();
    Dictionary<string, DebugPacketData> m_receive_data = new Dictionary<string, DebugPacketData>();
    
	public SocketLogger() : base()
	{
		m_file = "SocketLog.txt";
	}

	/// <summary>
	/// Also empties the packet totals, which the base Clear does not know about.
	/// </summary>
	public override void Clear()
	{
		base.Clear();

		m_send_data.Clear();
		m_receive_data.Clear();
	}

	public void AddSendData(string cmd, int size)
    {
        // Example: sending cmd x with 10 and then 30 bytes gives total_size 40 and total_num 2.
        if (m_send_data.ContainsKey(cmd))
        {
            m_send_data[cmd].total_size += size;
            m_send_data[cmd].total_num ++;
        }
        else
        {
            var data = new DebugPacketData();
            data.total_size += size;
            m_send_data.Add(cmd, data);
        }
    }

    public void AddReceiveData(string cmd, int size)
    {
        if (m_receive_data.ContainsKey(cmd))
        {
            m_receive_data[cmd].total_size += size;
            m_receive_data[cmd].total_num ++;
        }
        else
        {
            var data = new DebugPacketData();
            data.total_size += size;
            m_receive_data.Add(cmd, data);
        }
    }

    public void AddEnd()
    {
        var log = string.Empty;
        log += "[send]\n";
        // Dictionary enumeration order is not defined, so command lines may not follow the order
        // in which commands were first used.
        foreach (var key in m_send_data.Keys)
        {
            log += "cmd:" + key + " total_size:" + m_send_data[key].total_size + " total_num:" + m_send_data[key].total_num;
            log += "\n";
        }
        log += "\n";
        
        log += "[receive]\n";
        foreach (var key in m_receive_data.Keys)
        {
            log += "cmd:" + key + " total_size:" + m_receive_data[key].total_size + " total_num:" + m_receive_data[key].total_num;
            log += "\n";
        }

        Add(log);
    }

    public void AddSendLog(string data, string cmd, int byte_size)
    {
        // Each send or receive entry also records whether the native plugin reports a network
        // connection at logging time.
        string log = "[send]\n" + "cmd:" + cmd + " size:" + byte_size + "\n";
        log += "data:" + data + "\n";

        // ネットワーク状態
        log += "Connecting:" + (NativePlugin.IsConnectNetwork() ? "OK" : "NO") + "\n";
    	
        Add(log);
    }

    public void AddSendDisableLog(string cmd, string reason)
    {
        string log = "[disable send!!]\n" + "cmd:" + cmd + "\n";
        log += "[reason] " + reason;

        Add(log);
    }

    public void AddReceiveLog(string data, string cmd, int byte_size)
    {
        string log = "[receive]\n" + "cmd:" + cmd + " size:" + byte_size + "\n";
        log += "data:" + data + "\n";

        // ネットワーク状態
        log += "Connecting:" + (NativePlugin.IsConnectNetwork() ? "OK" : "NO") + "\n";
    	
        Add(log);
    }

    public void AddInfoLog(string msg)
    {
        string log = "[Info]\n";
        log += "msg:" + msg + "\n";
    	
        // ネットワーク状態
        log += "Connecting:" + (NativePlugin.IsConnectNetwork() ? "OK" : "NO") + "\n";

        Add(log);
    }

    public void AddErrorLog(int code, string msg)
    {
        string log = "[Error]\n";
        log += "code:" + code + "\n";
        log += "msg:" + msg + "\n";
        
        Add(log);
    }
}
