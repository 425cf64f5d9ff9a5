using MiniJSON;

/// <summary>クライアントログ送信API</summary>
public class HttpUploadLogReq : WebAPIRequestBase 
{
	/// <summary>ログ1ファイル分</summary>
	public class Log
	{
		/// <summary>ファイル名</summary>
		public string file_name;

		/// <summary>ログ本文</summary>
		public string log;
	}

	/// <summary>送信するログ</summary>
	public Log[] log_list;

}
