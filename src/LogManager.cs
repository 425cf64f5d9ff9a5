/*
 * Keeps one lazily created logger per log type in a fixed seven-slot array and acts on all of them
 * together. GetLogger creates a slot's logger on first request, while Out, the upload methods and
 * Clear touch only slots that already exist. The device logger is refreshed before any write or
 * upload, so each output ends with current device details. Uploads send each non-empty log as a
 * named file and clear the sent logs only when the server reports success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LogManager
{
	/// <summary> ログのリスト </summary>
	private static Logger[] m_log_list = new Logger[7];

	private static int logCounter = 0;
	private static string lastMsg = string.Empty;

	public static Logger GetLogger(eLogType type)
	{
		// The enum value is used directly as the array index, so each type's value must fall
		// within the seven slots. A type with no case leaves its slot null, and null is returned.
		if( m_log_list[(int)type] == null )
		{
			switch( type )
			{
			case eLogType.Http:
				m_log_list[(int)type] = new HttpLogger();
				break;
			case eLogType.Socket:
				m_log_list[(int)type] = new SocketLogger();
				break;
			case eLogType.Scene:
				m_log_list[(int)type] = new SceneLogger();
				break;
			case eLogType.ResourceDL:
				m_log_list[(int)type] = new ResourceDownloadLogger();
				break;
			case eLogType.ResourceLoad:
				m_log_list[(int)type] = new ResourceLoadLogger();
				break;
			case eLogType.Error:
				m_log_list[(int)type] = new ErrorLogger();
				break;
			case eLogType.Device:
				m_log_list[(int)type] = new DeviceInfoLogger();
				break;
			default:
				break;
			}
		}

		return m_log_list[(int)type];
	}

	/// <summary> デバッグログ出力 </summary>
	public static void Out()
	{
		// Files are written only in the editor; on devices this call does nothing.
		if( !Application.isEditor )
			return;
		
		DeviceInfoLogger device = GetLogger(eLogType.Device) as DeviceInfoLogger;
		// Set appends a fresh device entry on every call, so repeated output accumulates one
		// device entry per call.
		device.Set();

		for( int i=0; i<7; i++ )
		{
			if( m_log_list[i] != null )
				m_log_list[i].Out();
		}
	}

	/// <summary> ログサーバーに送る </summary>
	public static void UploadLogToServer( System.Action<bool> callback = null )
	{
		NetworkManager mgr = Singleton<NetworkManager>.GetInstance();

		DeviceInfoLogger device = GetLogger(eLogType.Device) as DeviceInfoLogger;
		device.Set();

		// ログ
		List<HttpUploadLogReq.Log> log_list = new List<HttpUploadLogReq.Log>();

		for( int i=0; i<7; i++ )
		{
			if( m_log_list[i] == null )
				continue;

			string text = m_log_list[i].GetLogString();

			if( text == string.Empty )
				continue;

			// リストに追加していく
			HttpUploadLogReq.Log log = new HttpUploadLogReq.Log();

			// The timestamp prefix keeps file names from successive uploads apart. For example,
			// the socket log becomes yyyyMMdd_HHmmss_SocketLog.txt with the current time filled
			// in.
			log.file_name = DateTime.Now.ToString("yyyyMMdd_HHmmss_") + m_log_list[i].m_file;
			log.log = text;

			log_list.Add(log);
		}

		HttpUploadLogReq req = new HttpUploadLogReq();
		req.log_list = log_list.ToArray();

		WebAPIRequest.Request<WebAPIResponseBase>( "debuglog/client", req, ( result ) => 
		{
			// The callback receives the result before the logs are cleared. On failure everything
			// is kept, so a later upload resends it.
			if( callback != null )
				callback(result.IsOk());

			if( result.IsOk() )
			{
				// 消しておく
				Clear();
			}
		});
	}

	/// <summary> ソケットでエラーが起きた時に送る </summary>
	public static void UploadSocketLogToServer()
	{
		NetworkManager mgr = Singleton<NetworkManager>.GetInstance();

		DeviceInfoLogger device = GetLogger(eLogType.Device) as DeviceInfoLogger;
		device.Set();

		// ログ
		List<HttpUploadLogReq.Log> log_list = new List<HttpUploadLogReq.Log>();

		// エラーログをリストに追加していく
		HttpUploadLogReq.Log log = new HttpUploadLogReq.Log();
		log = new HttpUploadLogReq.Log();
		// This reads the socket slot directly rather than through GetLogger, so the socket logger
		// must already have been created.
		log.file_name = DateTime.Now.ToString("yyyyMMdd_HHmmss_") + m_log_list[(int)eLogType.Socket].m_file;
		log.log = m_log_list[(int)eLogType.Socket].GetLogString();
		log_list.Add(log);

		HttpUploadLogReq req = new HttpUploadLogReq();
		req.log_list = log_list.ToArray();
        
		// Only the socket log is cleared on success; the other logs stay for a full upload.
		WebAPIRequest.Request<WebAPIResponseBase>( "debuglog/socket_error", req, ( result ) => 
		{
			if( result.IsOk() )
			{
				// 消しておく
				Clear(eLogType.Socket);
			}
		});
	}

	public static void UploadImageLogToServer()
	{
		int width = Screen.width;
		int height = Screen.height;
		
		// 画面キャプチャ.
		Texture2D ss_texture = new Texture2D(width, height, TextureFormat.RGB24, false);
		// ReadPixels copies from the active render target, and Apply uploads those pixels before
		// they are encoded to PNG.
		ss_texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		ss_texture.Apply();
		byte[] ss_binary = ss_texture.EncodeToPNG();

		WWWForm form = new WWWForm();
		form.AddBinaryData("image", ss_binary, "Screenshot.png");
	}

	/// <summary> 消す </summary>
	public static void Clear()
	{
		for( int i=0; i<7; i++ )
		{
			if( m_log_list[i] != null )
				m_log_list[i].Clear();
		}
	}

	/// <summary> 消す </summary>
	public static void Clear( eLogType type )
	{
		if( m_log_list[(int)type] != null )
			m_log_list[(int)type].Clear();
	}

    //--------------------------------
    // debug
    //--------------------------------
    public static void debugServerLogLine(string log, bool isAddUniqueInfo = false)
    {
    }
	
    public static void debugServerLog(string log, bool isAddUniqueInfo = false, System.Action<bool> callback = null)
    {
    }

    public static void debugServerLogEx(string filename, string log, string mode, System.Action<bool> callback = null)
    {
    }

	/// <summary> 端末の状態を取得する </summary>
	public static string GetLogInfoString()
	{
        return string.Empty;
	}
}
