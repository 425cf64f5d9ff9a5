/*
 * Base class for HTTP requests. A subclass's data is turned into the body string by GetSendData,
 * which defaults to MiniJSON serialisation of the object. NetworkManager reads the headers and
 * retry count through the getters here when it builds and re-sends a request.
 */
using System.Collections.Generic;

/// <summary>
/// HTTPリクエスト基底クラス.
/// 公開フィールドが送信データになるので、ヘッダ等の管理情報は非公開で持つ.
/// </summary>
public class HttpRequestBase
{
	// 送信時に付けるヘッダ
	private Dictionary<string, string>	m_header_info		= new Dictionary<string, string>();

	// 接続に失敗した時に黙って再送する回数 (負なら再送しない)
	private int							m_auto_retry_count	= 2;

	public void SetHeaderInfo( string key, string value )
	{
		// Setting an existing key replaces its value instead of adding a second header.
		m_header_info[key] = value;
	}

	public Dictionary<string, string> GetHeaderInfo()
	{
		return m_header_info;
	}

	public void SetAutoRetryCount( int count )
	{
		m_auto_retry_count = count;
	}

	/// <summary>
	/// NetworkManager copies this value into each task; only ConnectionFail results use it up.
	/// </summary>
	public int GetAutoRetryCount()
	{
		return m_auto_retry_count;
	}

	/// <summary>
	/// 送信データ文字列. 派生先で暗号化等を行う.
	/// </summary>
	public virtual string GetSendData( string token_key )
	{
		return GetJson();
	}

	public string GetJson()
	{
		return MiniJSON.Json.Serialize( this );
	}
}
