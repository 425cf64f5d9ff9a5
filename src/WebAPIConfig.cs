/*
 * Holds the web and redirect server base URLs in static fields that start at fixed values and can
 * be swapped at runtime. The full request URL and the cookie domain are both derived from the
 * current web URL, and a read-only flag switches response parsing onto a worker thread.
 */
using System;


/// <summary>
/// HTTP処理環境設定用クラス.
/// </summary>
public static class WebAPIConfig
{
	public static readonly bool UseWebAPIDataParseThread = true;

	private static string m_ape_web_server_url = "https://app.game-service.example"; // 本番

	private static string m_ape_redirect_server_url 	= "http://chain.game-service.example";		// 本番

	//-----------------------------------------------------------------------------------------------

	public static bool IsConnectToServiceServer()
	{
		// True only while the web URL still equals its initial value; any ChangeWebAccess to a
		// different string makes this false.
		return string.Equals("https://app.game-service.example", m_ape_web_server_url);
	}

	// HTTP用URLの生成
	public static string GetWebRequestUrl(string url)
	{
		string full_url = m_ape_web_server_url;
		full_url += '/' + url;
		return full_url;
	}

	// WEBサーバURL
	public static string WebServerUrl
	{
		get { return m_ape_web_server_url; }
	}

	// リダイレクト用サーバURL
	public static string RedirectServerUrl
	{
		get { return m_ape_redirect_server_url; }
	}

	// COOKIE設定用 WEBサーバドメイン
	public static string WebServerDomain
	{
		get
		{
			// Drops the scheme prefix by length: 8 characters when the https prefix is present,
			// otherwise 7 for http, leaving the bare host.
			if (m_ape_web_server_url.Contains("https://"))
			{
				return m_ape_web_server_url.Substring(8);
			}
			else
			{
				return m_ape_web_server_url.Substring(7);
			}
		}
	}

	// WebAPIサーバアクセス先変更
	public static void ChangeWebAccess(string url, bool save=true)
	{
		m_ape_web_server_url = url;
	}

	// リダイレクトサーバアクセス先変更
	public static void ChangeRedirectAccess(string url, bool save=true)
	{
		m_ape_redirect_server_url = url;
	}
}
