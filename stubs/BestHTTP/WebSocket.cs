// Stand-in for BestHTTP (BestHTTP.WebSocket.WebSocket): a real WebSocket client on System.Net.WebSockets.
// ClientWebSocket. The connection runs on the thread pool; OnOpen / OnMessage / OnClosed / OnError are queued
// and called on the main thread from HTTPUpdateDelegator.Update, as BestHTTP does.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP.WebSocket
{
	public delegate void OnWebSocketOpenDelegate( WebSocket webSocket );
	public delegate void OnWebSocketMessageDelegate( WebSocket webSocket, string message );
	public delegate void OnWebSocketClosedDelegate( WebSocket webSocket, UInt16 code, string message );
	public delegate void OnWebSocketErrorDelegate( WebSocket webSocket, Exception ex );

	public sealed class WebSocket
	{
		public OnWebSocketOpenDelegate OnOpen;
		public OnWebSocketMessageDelegate OnMessage;
		public OnWebSocketClosedDelegate OnClosed;
		public OnWebSocketErrorDelegate OnError;

		/// <summary>Send pings to the server (every second) while open.</summary>
		public bool StartPingThread { get; set; }

		/// <summary>The upgrade request; its Response holds the server's answer once there is one.</summary>
		public HTTPRequest InternalRequest { get; private set; }

		private ClientWebSocket m_socket;
		private Task m_send_task = Task.CompletedTask;
		private readonly object m_lock = new object();

		public WebSocket( Uri uri )
		{
			InternalRequest = new HTTPRequest( uri );
		}

		public void Open()
		{
			HTTPUpdateDelegator.CheckInstance();

			m_socket = new ClientWebSocket();
			m_socket.Options.CollectHttpResponseDetails = true;
			// ClientWebSocket keeps the connection alive by sending unsolicited Pong frames at
			// this interval, whereas BestHTTP's ping thread sends Ping frames every second.
			m_socket.Options.KeepAliveInterval = StartPingThread ? TimeSpan.FromSeconds( 1 ) : TimeSpan.Zero;
			Task.Run( Run );
		}

		public void Send( string message )
		{
			byte[] data = Encoding.UTF8.GetBytes( message );
			lock( m_lock )
			{
				// ClientWebSocket takes one send at a time: each waits for the one before.
				m_send_task = SendAfter( m_send_task, data );
			}
		}

		/// <summary>
		/// Starts the closing handshake; OnClosed follows when the server answers it.
		/// </summary>
		public void Close()
		{
			if( m_socket == null )
				return;

			if( m_socket.State != WebSocketState.Open )
			{
				m_socket.Abort();
				return;
			}

			lock( m_lock )
			{
				m_send_task = CloseAfter( m_send_task );
			}
		}

		private async Task Run()
		{
			try
			{
				await m_socket.ConnectAsync( InternalRequest.Uri, CancellationToken.None );
			}
			catch( Exception ex )
			{
				SetResponse();
				HTTPUpdateDelegator.Enqueue( () => { if( OnError != null ) OnError( this, ex ); } );
				return;
			}
			SetResponse();
			HTTPUpdateDelegator.Enqueue( () => { if( OnOpen != null ) OnOpen( this ); } );

			byte[] buf = new byte[ 8192 ];
			MemoryStream message = new MemoryStream();
			try
			{
				while( true )
				{
					WebSocketReceiveResult result = await m_socket.ReceiveAsync( new ArraySegment< byte >( buf ), CancellationToken.None );
					if( result.MessageType == WebSocketMessageType.Close )
					{
						// The server started the close: answer it.
						if( m_socket.State == WebSocketState.CloseReceived )
							await m_socket.CloseOutputAsync( WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None );

						UInt16 code = (UInt16)( m_socket.CloseStatus.HasValue ? (int)m_socket.CloseStatus.Value : 1005 );
						string reason = m_socket.CloseStatusDescription ?? string.Empty;
						HTTPUpdateDelegator.Enqueue( () => { if( OnClosed != null ) OnClosed( this, code, reason ); } );
						return;
					}

					message.Write( buf, 0, result.Count );
					if( !result.EndOfMessage )
						continue;

					// Binary messages are gathered and then dropped here, whereas BestHTTP hands
					// them to an OnBinary callback, which this stub does not have.
					if( result.MessageType == WebSocketMessageType.Text )
					{
						string text = Encoding.UTF8.GetString( message.GetBuffer(), 0, (int)message.Length );
						HTTPUpdateDelegator.Enqueue( () => { if( OnMessage != null ) OnMessage( this, text ); } );
					}
					message.SetLength( 0 );
				}
			}
			catch( Exception ex )
			{
				HTTPUpdateDelegator.Enqueue( () => { if( OnError != null ) OnError( this, ex ); } );
			}
		}

		private void SetResponse()
		{
			int status = (int)m_socket.HttpStatusCode;
			if( status != 0 )
				InternalRequest.Response = new HTTPResponse( status );
		}

		private async Task SendAfter( Task before, byte[] data )
		{
			await before;
			try
			{
				await m_socket.SendAsync( new ArraySegment< byte >( data ), WebSocketMessageType.Text, true, CancellationToken.None );
			}
			catch( Exception ex )
			{
				HTTPUpdateDelegator.Enqueue( () => { if( OnError != null ) OnError( this, ex ); } );
			}
		}

		private async Task CloseAfter( Task before )
		{
			await before;
			try
			{
				await m_socket.CloseOutputAsync( WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None );
			}
			catch( Exception ex )
			{
				HTTPUpdateDelegator.Enqueue( () => { if( OnError != null ) OnError( this, ex ); } );
			}
		}
	}
}
