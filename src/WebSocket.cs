/*
 * Wraps a BestHTTP WebSocket connection as a Unity component that queues parsed responses and
 * turns failures into a stored error code. Connect opens the socket and subscribes to its events.
 * OnOpen, OnClosed and OnError move m_socket_state through OPEN_WAIT, OPEN and CLOSE_RESPONSE,
 * while Close sets CLOSE_WAIT. Incoming text goes through PacketDataParser.GetCmdByThread into
 * m_response_list, which callers drain with GetReceiveData. Each frame, Update checks for a
 * stopped parser thread or a response timeout and passes any non-default code to
 * WebSocketErrorHandle, after which m_update is false and sending, receiving and checking stop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebSocket : MonoBehaviour
{
    private eWebSocketState m_socket_state = eWebSocketState.CLOSE;
    BestHTTP.WebSocket.WebSocket m_web_socket = null;
    
    /// <summary>
    /// Seconds since the last successfully parsed message while open; reset in the receive callback
    /// and compared with NetworkConfig.SocketResponseTimeout in Update.
    /// </summary>
    float m_receive_data_timer = 0.0f;
    
    string m_websocket_message = null;
    string m_url = null;

    /// <summary>
    /// Filled by receive callbacks and emptied by GetReceiveData.
    /// </summary>
    List< SocketResponse > m_response_list = new List< SocketResponse >();
         
    /// <summary>
    /// Once false, sends are dropped, GetReceiveData returns an empty list and Update does nothing;
    /// Close and error handling clear it.
    /// </summary>
    bool m_update = true;
    int m_websocket_code = -999;
    
    /// <summary>
    /// Used as the encryption key for both sending and parsing; an empty key means plain Base64.
    /// </summary>
    string m_token_key = string.Empty;

    private void Awake()
    {
        name = GetType().ToString();
    }

    /// <summary>
    /// サーバーへの接続.
    /// </summary>
    /// <param name="url">URL.</param>
    public void Connect( string url )
    {
        m_socket_state = eWebSocketState.OPEN_WAIT;
        m_url = url;
        
        m_web_socket = new BestHTTP.WebSocket.WebSocket( new Uri( m_url ) );
        m_web_socket.StartPingThread = false;   // Pingは自前で実装する

        // Subscribe to the WS events
        m_web_socket.OnOpen += OnOpen;
        m_web_socket.OnMessage += OnMessageReceived;
        m_web_socket.OnClosed += OnClosed;
        m_web_socket.OnError += OnError;

        // Start connecting to the server
        m_web_socket.Open();
        
        if( DLEF.Socket )
            Debug.Log( "Socket open request url:" + m_url );
    }

    /// <summary>
    /// オープンしているか、
    /// </summary>
    /// <returns><c>true</c>, if if open was ised, <c>false</c> <c>true</c>.</returns>
    public bool IsOpen()
    {
        // CLOSE_WAIT and CLOSE_RESPONSE also count as open, so SendText relies on m_update and
        // m_web_socket to stop sends after closing.
        return ( m_socket_state == eWebSocketState.OPEN || m_socket_state == eWebSocketState.CLOSE_WAIT || m_socket_state == eWebSocketState.CLOSE_RESPONSE );
    }
    
    /// <summary>
    /// 接続状態を取得する.
    /// </summary>
    /// <returns>The state.</returns>
    public eWebSocketState GetState()
    {
        return m_socket_state;
    }

    /// <summary>
    /// URLの取得.
    /// </summary>
    /// <returns>The URL.</returns>
    public string GetUrl()
    {
        return m_url;
    }

    /// <summary>
    /// 切断する.
    /// </summary>
    public void Close()
    {
        m_update = false;
        
        // A close already reported by the server is not moved back to CLOSE_WAIT.
        if( m_socket_state != eWebSocketState.CLOSE_RESPONSE )
            m_socket_state = eWebSocketState.CLOSE_WAIT;
        
        if( m_web_socket != null )
            m_web_socket.Close();

        ThreadManager thread_manager = Singleton< ThreadManager >.GetInstance();
        // The shared parser thread is told to end together with the socket.
        WorkerThread thread = thread_manager.GetThread( eThreadType.PacketDataParser );
        if ( thread != null )
            thread.SetState( WorkerThread.eState.End );

        StartCoroutine( CloseProcess() );
    }
    
    /// <summary>
    /// クローズ処理.
    /// </summary>
    /// <returns>The process.</returns>
    private IEnumerator CloseProcess()
    {
        float timer = 0.0f;
        
        // Waits for OnClosed or OnError to null m_web_socket, for at most about two seconds of
        // frame time, before destroying the object.
        while( m_web_socket != null )
        {
            timer += Time.deltaTime;
            if( timer >= 2.0f )
                break;
            
            yield return 0;
        }
        
        if( DLEF.Socket )
            Debug.Log( "Destroy websocket object complete" );
        Destroy( gameObject );
    }

    /// <summary>
    /// パケットを送信する.
    /// </summary>
    /// <param name="packet">Packet.</param>
    public void SendPacket( PacketBase packet )
    {
        {
            // Formatting may finish on the parser thread after this method returns; a null result
            // sends nothing.
            PacketDataParser.GetSendData( packet, m_token_key, ( ret )=>
            {
                // Unity's overloaded comparison is true once the component has been destroyed,
                // e.g. by CloseProcess, so late callbacks do nothing.
                if( this == null )
                    return;
                
                string send_data = ret;
                
                if ( send_data != null )
                    SendText( send_data, packet );
            } );
        }
    }

    /// <summary>
    /// テキストを送信する.
    /// </summary>
    /// <param name="text">Text.</param>
    public void SendText( string text, PacketBase log_packet = null )
    {
        bool is_ready_to_send = IsOpen() && m_update && m_web_socket != null;
        
        // Text offered while not ready is dropped, not queued.
        if( is_ready_to_send == false )
            return;

        m_web_socket.Send( text );
    }

    #region gds info
    /// <summary>
    /// Set the Update Flag.
    /// True- Update enable
    /// </summary> 
    public void SetUpdateFlag( bool b_flag )
    {
        m_update = b_flag;
    }
    
    /// <summary>
    /// サーバーからのレスポンスを取得する.
    /// </summary>
    /// <returns>The receive data.</returns>
    public List< SocketResponse > GetReceiveData()
    {
        // While updates are stopped, stored responses stay in the list and an empty list is
        // returned.
        if ( m_update == false )
            return new List< SocketResponse >();

        // Copying and then clearing hands out each response exactly once.
        List< SocketResponse > response = new List< SocketResponse >( m_response_list );
        m_response_list.Clear();
        return response;
    }
    
    /// <summary>
    /// Token keyをセットします.
    /// </summary>
    /// <param name="key">Key.</param>
    public void SetTokenKey( string key )
    {
        m_token_key = key;
    }

    /// <summary>
    /// コード、メッセージのクリア.
    /// </summary>
    public void ClearCodeMessage()
    {
        m_websocket_message = string.Empty;
        m_websocket_code = (int)eWebSocketCode.Code_Default;
    }
    #endregion

    #region WebSocket Delegate
    // Called when the web socket opened
    void OnOpen( BestHTTP.WebSocket.WebSocket ws )
    {
        m_socket_state = eWebSocketState.OPEN;
        if( DLEF.Socket )
            Debug.Log( "WebSocket::SocketOpen" );
    }

    // Called when we received a text message from the server
    void OnMessageReceived( BestHTTP.WebSocket.WebSocket ws, string message )
    {
        PacketDataParser.GetCmdByThread( message, m_token_key, ( data )=>
        {
            if( this == null )
                return;
            
            SocketResponse response = data as SocketResponse;
            if( response == null )
            {
                // A message that fails to parse becomes an error code that Update passes to
                // WebSocketErrorHandle on its next run.
                m_websocket_code = (int)eWebSocketCode.Code_Receive_Null;
                m_websocket_message = "res data:" + message;
            }
            else
            {
                // Only a successfully parsed message resets the response timeout.
                m_receive_data_timer = 0.0f;
                response.m_delay = 0.0f;
                m_response_list.Add( response );
            }
        } );
    }

    // Called when the web socket closed
    void OnClosed( BestHTTP.WebSocket.WebSocket ws, UInt16 code, string message )
    {
        m_socket_state = eWebSocketState.CLOSE_RESPONSE;

        m_websocket_code = code;
        m_websocket_message = message;
        
        // Nulling the socket ends CloseProcess's wait and makes SendText refuse to send.
        m_web_socket = null;
        
        string _message = "WebSocket::SocketClose\n";
        _message += "code:" + code + " message:" + message;
        // Closes with Code_1000 are not logged as warnings.
        if( code != (int)eWebSocketCode.Code_1000 )
            Debug.LogWarning( _message );
    }

    // Called when an error occured on client side
    void OnError( BestHTTP.WebSocket.WebSocket ws, Exception ex )
    {
        // An error that arrives after the socket was already released is ignored.
        if( m_web_socket == null )
            return;
        
        string error_message = string.Empty;
        
        // The message stays empty when no HTTP response exists, e.g. when the connection itself
        // failed.
        if ( ws.InternalRequest.Response != null )
            error_message = string.Format( "Status Code from Server: {0} and Message: {1}", ws.InternalRequest.Response.StatusCode, ws.InternalRequest.Response.Message );
        
        m_socket_state = eWebSocketState.CLOSE_RESPONSE;

        m_websocket_message = error_message;
        m_websocket_code = (int)eWebSocketCode.Code_Error;
        
        m_web_socket = null;
        
        Debug.LogWarning( "WebSocket::SocketError:" + m_websocket_message );
    }
    #endregion

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        if ( m_update == false )
            return;
        
        // OPENなのにデータ受信に失敗している場合はタイムアウト
        if( m_socket_state == eWebSocketState.OPEN && m_websocket_code == (int)eWebSocketCode.Code_Default )
        {
            // データ解析中のスレッドがダウンしている。
            // スレッドはもう死んでいるに等しい為、コードは決め打ちにして処理を行う。
            ThreadManager thread_manager = Singleton< ThreadManager >.GetInstance();
            WorkerThread thread = thread_manager.GetThread( eThreadType.PacketDataParser );
            if ( thread != null )
                if ( thread.IsPlaying() == false )
                    m_websocket_code = (int)eWebSocketCode.Code_4005;

            // The timer runs only while OPEN with no pending code; with a timeout of 10, eleven
            // seconds without a parsed message set Code_Response_Timeout.
            m_receive_data_timer += Time.deltaTime;
            if( m_receive_data_timer > NetworkConfig.SocketResponseTimeout )
                m_websocket_code = (int)eWebSocketCode.Code_Response_Timeout;
        }

        if( m_websocket_code != (int)eWebSocketCode.Code_Default )
        {
            // The error is handled once, because m_update becomes false and Update returns early
            // from then on.
            WebSocketErrorHandle.Handle( (eWebSocketCode)m_websocket_code, m_websocket_message, this );
            SetUpdateFlag( false );
        }
        else
        if( m_socket_state == eWebSocketState.CLOSE_RESPONSE )
            SetUpdateFlag( false );
    }
}
