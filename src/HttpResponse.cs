using System.Collections.Generic;

/// <summary>
/// HTTP通信の生の応答. NetworkManager が作り、WebAPIDataParser が解析する.
/// </summary>
public class HttpResponse
{
	public string				m_url			= string.Empty;		// 接続先サーバURL
	public string				m_query			= string.Empty;		// APIのパス (例 "login/register")
	public string				m_text			= string.Empty;		// 応答本文
	public string				m_error			= null;				// 通信エラー内容
	public string				m_secret_key	= string.Empty;		// 応答の復号キー(送信時の暗号キー)
	public eHttpStatus			m_status		= eHttpStatus.Ok;
	// 応答ヘッダ. キーは大文字 (例 "SET-COOKIE", "LAST-ACCESSTIME")
	public Dictionary<string, string>	m_header	= new Dictionary<string, string>();
}
