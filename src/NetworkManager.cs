/*
 * Runs HTTP and socket traffic. HttpRequest only queues an HttpTask. Update, on the main thread,
 * starts queued tasks through StartHttpTask, which builds the form body, headers and stored
 * cookies and runs Send on a worker thread. On later frames Update collects finished tasks,
 * re-queues connection failures while retries remain, and calls the callbacks on the main thread.
 * Socket packets go to the WebSocket while SocketConnection is set, and otherwise to an in-process
 * BattlePacketSoloMode whose replies GetReceiveData hands back.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// 通信管理.
/// HTTP: WebAPIRequest から受けたリクエストを HttpClient で別スレッド送信し、結果を Update(メインスレッド)で返す.
/// ソケット: バトルサーバとの WebSocket を1本持つ.
/// </summary>
public class NetworkManager : Singleton<NetworkManager>
{
	/// <summary>
	/// COOKIE保存. ドメイン(ホスト:ポート)ごとに「名前=値」を持つ.
	/// </summary>
	public class CookieStrage
	{
		private Dictionary<string, Dictionary<string, string>>	m_cookie_list = new Dictionary<string, Dictionary<string, string>>();

		/// <summary>
		/// url のドメインに「名前=値」を保存する
		/// </summary>
		public void AddCookie( string url, string cookie )
		{
			// Splits at the first '=', so "sid=a=b" stores name sid with value a=b; text with no
			// '=' or a leading '=' is ignored.
			int pos = cookie.IndexOf( '=' );
			if( pos <= 0 )
			{
				return;
			}
			string domain = GetDomain( url );
			Dictionary<string, string> list = null;
			if( !m_cookie_list.TryGetValue( domain, out list ) )
			{
				list = new Dictionary<string, string>();
				m_cookie_list.Add( domain, list );
			}
			// The same name on the same domain replaces the old value.
			list[cookie.Substring( 0, pos ).Trim()] = cookie.Substring( pos + 1 ).Trim();
		}

		/// <summary>
		/// ドメインの COOKIE を「名前=値; 名前=値」で返す. 無ければ空文字.
		/// </summary>
		public string GetCookie( string domain )
		{
			Dictionary<string, string> list = null;
			if( !m_cookie_list.TryGetValue( domain, out list ) )
			{
				return string.Empty;
			}
			List<string> cookies = new List<string>();
			foreach( var pair in list )
			{
				cookies.Add( pair.Key + "=" + pair.Value );
			}
			// Joins the pairs with "; " in dictionary order, e.g. a=1 and b=2 give "a=1; b=2".
			return string.Join( "; ", cookies.ToArray() );
		}

		// "https://host:port/..." から "host:port"
		public static string GetDomain( string url )
		{
			Uri uri;
			if( Uri.TryCreate( url, UriKind.Absolute, out uri ) )
			{
				// Authority drops a scheme-default port, so https with port 443 and with no port
				// give the same key; an unparsable url is used as given.
				return uri.Authority;
			}
			return url;
		}
	}

	// 1件のHTTP通信
	private class HttpTask
	{
		public string					m_url;
		public string					m_query;
		public HttpRequestBase			m_send_data;
		public Action<HttpResponse>		m_callback;
		public string					m_key;
		public int						m_retry_count;
		public Task<HttpResponse>		m_task;
	}

	/// <summary>
	/// One client is shared by all requests, and its timeout is read from NetworkConfig only once,
	/// when this field is initialised.
	/// </summary>
	private static readonly HttpClient	ms_http_client	= CreateHttpClient();

	private List<HttpTask>				m_http_list			= new List<HttpTask>();
	private bool						m_http_update		= true;		// false の間は送信・再送を止める
	private int							m_connection_count	= 0;		// 通信中表示の保持数
	private int							m_request_token		= 0;
	private CookieStrage				m_cookie_strage		= new CookieStrage();
	/// <summary>
	/// Replaced after every cancel so requests started later are not tied to the cancelled source.
	/// </summary>
	private CancellationTokenSource		m_cancel			= new CancellationTokenSource();

	private WebSocket					m_socket			= null;
	private BattlePacketSoloMode		m_solo				= null;		// ソロバトル時のサーバ代わり
	private List<SocketResponse>		m_solo_response		= new List<SocketResponse>();

	/// <summary>
	/// ソケット通信を行うか (マルチプレイ中)
	/// </summary>
	public bool SocketConnection { get; set; }

	/// <summary>
	/// サーバにHTTP接続するか
	/// </summary>
	public bool HttpConnection
	{
		get { return NetworkConfig.HttpConnection; }
	}

	private void Awake()
	{
		gameObject.name = GetType().ToString();
	}

	private static HttpClient CreateHttpClient()
	{
		// COOKIEは CookieStrage で管理する
		HttpClientHandler handler = new HttpClientHandler();
		handler.UseCookies = false;
		HttpClient client = new HttpClient( handler );
		client.Timeout = TimeSpan.FromSeconds( NetworkConfig.HttpResponseTimeout );
		return client;
	}

	//------------------------------------------------------------------------
	// HTTP
	//------------------------------------------------------------------------

	/// <summary>
	/// リクエストトークンを取得. リクエストを行う毎に変わる番号.
	/// </summary>
	public int GetToken( string url )
	{
		m_request_token++;
		return m_request_token;
	}

	/// <summary>
	/// HTTPリクエスト. url + "/" + query に送信し、結果を callback で返す(メインスレッド).
	/// </summary>
	public void HttpRequest( string url, string query, HttpRequestBase send_data, Type response_type, Action<HttpResponse> callback, string key, int request_token )
	{
		HttpTask task = new HttpTask();
		task.m_url			= url;
		task.m_query		= query;
		task.m_send_data	= send_data;
		task.m_callback		= callback;
		task.m_key			= key;
		// Each task keeps its own retry budget; a negative count behaves like zero in Update's ">
		// 0" test.
		task.m_retry_count	= send_data.GetAutoRetryCount();
		m_http_list.Add( task );
	}

	/// <summary>
	/// HTTP通信中か (通信中表示の保持も含む)
	/// </summary>
	public bool IsHttpRequest()
	{
		return m_http_list.Count > 0 || m_connection_count > 0;
	}

	/// <summary>
	/// 送信・自動再送の停止/再開
	/// </summary>
	public void SetHttpUpdateFlag( bool flag )
	{
		m_http_update = flag;
	}

	/// <summary>
	/// 通信中表示を保持する (ReleaseConnection と対で使う)
	/// </summary>
	public void RetainConnection()
	{
		m_connection_count++;
	}

	public void ReleaseConnection()
	{
		// Clamped at zero so an extra Release cannot cancel out the next Retain and leave
		// IsHttpRequest false.
		m_connection_count--;
		if( m_connection_count < 0 )
		{
			m_connection_count = 0;
		}
	}

	/// <summary>
	/// 送信中・送信待ちのHTTPリクエストを全て取り消す. 待っている WebAPIRequest も破棄する.
	/// </summary>
	public void CancelHttpRequest()
	{
		m_cancel.Cancel();
		m_cancel = new CancellationTokenSource();
		// Dropped tasks never reach their callbacks, because callbacks are only called from this
		// list.
		m_http_list.Clear();

		// 応答を待っている WebAPIRequest はシーンのブロックを解いて破棄する
		SceneManager scene_mgr = Singleton<SceneManager>.GetInstance();
		foreach( WebAPIRequest request in GetComponentsInChildren<WebAPIRequest>() )
		{
			scene_mgr.SetBlock( false );
			Destroy( request.gameObject );
		}
	}

	public CookieStrage GetCookieStrage()
	{
		return m_cookie_strage;
	}

	private void Update()
	{
		if( !m_http_update )
		{
			return;
		}

		// The index is advanced by hand because RemoveAt shifts later tasks down; a task started
		// in this frame is checked for completion in the next one.
		for( int i = 0; i < m_http_list.Count; )
		{
			HttpTask task = m_http_list[i];
			if( task.m_task == null )
			{
				StartHttpTask( task );
				i++;
				continue;
			}
			if( !task.m_task.IsCompleted )
			{
				i++;
				continue;
			}

			HttpResponse response = task.m_task.Result;
			// 届かなかったものは回数まで黙って再送する
			if( response.m_status == eHttpStatus.ConnectionFail && task.m_retry_count > 0 )
			{
				task.m_retry_count--;
				// Clearing m_task makes the next Update call StartHttpTask again, which builds a
				// new HttpRequestMessage, since one cannot be sent twice.
				task.m_task = null;
				i++;
				continue;
			}

			// Removed before the callback runs; a request queued by the callback is appended, and
			// because Count is re-read it is started in this same pass.
			m_http_list.RemoveAt( i );
			if( DLEF.Verbose )
			{
				Debug.Log( "http response:" + task.m_query + " status:" + response.m_status );
			}
			if( task.m_callback != null )
			{
				task.m_callback( response );
			}
		}
	}

	// 送信データを作って別スレッドで送信する
	private void StartHttpTask( HttpTask task )
	{
		string request_url = task.m_url + "/" + task.m_query;
		string body = null;
		try
		{
			body = task.m_send_data.GetSendData( task.m_key );
		}
		catch( Exception e )
		{
			// 送信データを作れなかった(暗号キー不正など). 送らずに失敗で返す.
			Debug.LogError( "http send data error:" + task.m_query + " " + e.Message );
			HttpResponse failed = new HttpResponse();
			failed.m_url = task.m_url;
			failed.m_query = task.m_query;
			failed.m_secret_key = task.m_key;
			failed.m_error = e.Message;
			failed.m_status = eHttpStatus.DerivedConnectionFail;
			// The completed task is delivered by Update like a real reply, and
			// DerivedConnectionFail keeps it from being retried.
			task.m_task = Task.FromResult( failed );
			return;
		}

		HttpRequestMessage message = new HttpRequestMessage( HttpMethod.Post, request_url );
		Dictionary<string, string> form = new Dictionary<string, string>();
		// The whole payload goes out as one URL-encoded form field named "value".
		form.Add( "value", body );
		message.Content = new FormUrlEncodedContent( form );
		foreach( var pair in task.m_send_data.GetHeaderInfo() )
		{
			message.Headers.TryAddWithoutValidation( pair.Key, pair.Value );
		}
		string cookie = m_cookie_strage.GetCookie( CookieStrage.GetDomain( task.m_url ) );
		if( !string.IsNullOrEmpty( cookie ) )
		{
			message.Headers.TryAddWithoutValidation( "Cookie", cookie );
		}

		// Copied into locals and a token taken now, so the worker thread never reads the task, and
		// CancelHttpRequest can still cancel this send.
		string url = task.m_url;
		string query = task.m_query;
		string key = task.m_key;
		CancellationToken cancel = m_cancel.Token;
		task.m_task = Task.Run( () => Send( message, url, query, key, cancel ) );
	}

	// 別スレッド: 送信して応答を HttpResponse にする
	private static async Task<HttpResponse> Send( HttpRequestMessage message, string url, string query, string key, CancellationToken cancel )
	{
		HttpResponse response = new HttpResponse();
		response.m_url = url;
		response.m_query = query;
		response.m_secret_key = key;

		// Once a response has arrived, a later exception cannot count as ConnectionFail, so it is
		// not retried.
		bool sent = false;
		try
		{
			using( HttpResponseMessage res = await ms_http_client.SendAsync( message, cancel ) )
			{
				sent = true;
				response.m_text = await res.Content.ReadAsStringAsync();
				foreach( var header in res.Headers )
				{
					// Names are upper-cased and repeated values joined with ','; a content header
					// with the same name overwrites a response header.
					response.m_header[header.Key.ToUpperInvariant()] = string.Join( ",", header.Value );
				}
				foreach( var header in res.Content.Headers )
				{
					response.m_header[header.Key.ToUpperInvariant()] = string.Join( ",", header.Value );
				}
				// SET-COOKIE は複数来ても先頭だけ使う
				IEnumerable<string> set_cookie;
				if( res.Headers.TryGetValues( "Set-Cookie", out set_cookie ) )
				{
					foreach( string value in set_cookie )
					{
						response.m_header["SET-COOKIE"] = value;
						break;
					}
				}

				switch( res.StatusCode )
				{
				// 503 maps to Maintenance and 410 to ServiceClose; any other code counts as Ok,
				// with a non-200 code such as 500 stored as the string "500" in m_error.
				case HttpStatusCode.ServiceUnavailable:	response.m_status = eHttpStatus.Maintenance;	break;
				case HttpStatusCode.Gone:				response.m_status = eHttpStatus.ServiceClose;	break;
				default:
					// 200 以外の応答本文は解析に失敗してサーバエラー扱いになる
					response.m_status = eHttpStatus.Ok;
					if( res.StatusCode != HttpStatusCode.OK )
					{
						response.m_error = ((int)res.StatusCode).ToString();
					}
					break;
				}
			}
		}
		catch( Exception e )
		{
			// 送信前に失敗したなら再送してよい. 送信後(タイムアウト等)はサーバで処理済みかもしれない.
			response.m_error = e.Message;
			// An HttpClient timeout surfaces as TaskCanceledException, not HttpRequestException,
			// so it becomes DerivedConnectionFail.
			if( e is HttpRequestException && !sent )
			{
				response.m_status = eHttpStatus.ConnectionFail;
			}
			else
			{
				response.m_status = eHttpStatus.DerivedConnectionFail;
			}
		}
		return response;
	}

	//------------------------------------------------------------------------
	// ソケット
	//------------------------------------------------------------------------

	/// <summary>
	/// バトルサーバへ接続する. key はパケットの暗号キー.
	/// </summary>
	public void OpenSocket( string url, string key )
	{
		// The WebSocket child is created once and reused; the packet key is set again on every
		// open.
		if( m_socket == null )
		{
			GameObject obj = new GameObject();
			obj.transform.parent = transform;
			m_socket = obj.AddComponent<WebSocket>();
		}
		m_socket.SetTokenKey( key );
		m_socket.Connect( url );
	}

	public WebSocket GetSocket()
	{
		return m_socket;
	}

	/// <summary>
	/// パケット送信. ソケット通信しない(ソロ)時は BattlePacketSoloMode が応答を作る.
	/// </summary>
	public void SendPacket( PacketBase packet )
	{
		// Both flags are needed; otherwise the solo responder, created on first use, answers
		// locally, and its replies wait in m_solo_response.
		if( SocketConnection && m_socket != null )
		{
			m_socket.SendPacket( packet );
			return;
		}
		if( m_solo == null )
		{
			m_solo = new BattlePacketSoloMode();
		}
		m_solo_response.AddRange( m_solo.Receive( packet ) );
	}

	public void CloseSocket()
	{
		if( m_socket != null )
		{
			// SocketConnection is left unchanged here; LobbyPacketManager.CloseSocket clears it
			// itself.
			m_socket.Close();
		}
	}

	public bool IsOpenSocket()
	{
		return m_socket != null && m_socket.IsOpen();
	}

	public eWebSocketState GetSocketState()
	{
		if( m_socket == null )
		{
			return eWebSocketState.CLOSE;
		}
		return m_socket.GetState();
	}

	/// <summary>
	/// 受信したデータを取り出す (ソケットが開いていなければソロの応答)
	/// </summary>
	public List<SocketResponse> GetReceiveData()
	{
		if( !IsOpenSocket() )
		{
			// ソロの応答
			List<SocketResponse> response = new List<SocketResponse>( m_solo_response );
			m_solo_response.Clear();
			return response;
		}
		return m_socket.GetReceiveData();
	}
}
