/*
 * Handles lobby socket traffic on top of NetworkManager. A single instance, created on first use,
 * opens and closes the room WebSocket and sends lobby packets. ReceiveSocket drains the received
 * data in order and routes each command to LobbyRandomManager or LobbyManager. Each parse callback
 * reads m_random_lobby when it runs, so SetRandomLobbyMode must be set before lobby traffic
 * starts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ロビー(通常・ランダム)のソケット通信.
/// 受信したパケットは、いま動いているロビーのマネージャに渡す.
/// </summary>
public class LobbyPacketManager
{
	static LobbyPacketManager _inst = null;
	public static LobbyPacketManager Get()
	{
		if( _inst == null )
			_inst = new LobbyPacketManager();
		return _inst;
	}

	// ランダムロビー(LobbyRandomManager)か通常ロビー(LobbyManager)か
	private bool m_random_lobby = false;

	public void SetRandomLobbyMode( bool is_random )
	{
		m_random_lobby = is_random;
	}

	/// <summary>
	/// ルームのWebSocketへ接続する. 認証トークンはURLに、パケットの暗号キーはHTTPと同じトークン.
	/// </summary>
	public void OpenSocket()
	{
		daRoomInfo room = DataManager.room;
		// Builds the address from ws_uri and ws_port, with the room user id and ws_token as query
		// parameters; the login http_token goes separately as the packet key.
		string url = string.Format( "{0}:{1}/?room_user_data_id={2}&token={3}", room.ws_uri, room.ws_port, room.room_user_data_id, room.ws_token );

		NetworkManager network = Singleton< NetworkManager >.GetInstance();
		network.OpenSocket( url, DataManager.login.http_token );
	}

	public void CloseSocket()
	{
		NetworkManager network = Singleton< NetworkManager >.GetInstance();
		network.CloseSocket();
		// Clearing SocketConnection makes later SendPacket calls go to the solo responder instead
		// of the closed socket.
		network.SocketConnection = false;
	}

	public void SendLobbyPing()
	{
		new LobbyPingPacket().Send();
	}

	public void SendLobbyExit()
	{
		new LobbyExitPacket().Send();
	}

	public void SendBattleStandby()
	{
		new BattleStandbyPacket().Send();
	}

	public void SendLbDeck( long room_user_data_id, int room_user_no )
	{
		LbDeckPacket packet = new LbDeckPacket();
		packet.room_user_data_id = room_user_data_id;
		packet.room_user_no = room_user_no;
		packet.Send();
	}

	public void SendLBVoice( string text, long time )
	{
		LbVoicePacket packet = new LbVoicePacket();
		packet.lb_voice_data.voice = text;
		packet.lb_voice_data.time = time;
		packet.Send();
	}

	/// <summary>
	/// 受信データの処理(受信順).
	/// </summary>
	public void ReceiveSocket()
	{
		// When no socket is open, GetReceiveData returns the queued solo replies instead.
		List< SocketResponse > data = Singleton< NetworkManager >.GetInstance().GetReceiveData();
		for( int i = 0; i < data.Count; i++ )
		{
			// The normal lobby's enter and deck handlers run as coroutines on LobbyManager; every
			// other handler is called directly.
			switch( data[i].m_cmd )
			{
			case "lobbyPingRes":
				PacketBase.GetObject( data[i], typeof( LobbyPingRetPacket ), ( ret )=>
				{
					LobbyPingRetPacket res = ret as LobbyPingRetPacket;
					if( m_random_lobby )
						LobbyRandomManager.Get().ReceivePingPacket( res );
					else
						LobbyManager.Get().ReceivePingPacket( res );
				} );
				break;
			case "lobbyEnterRes":
				PacketBase.GetObject( data[i], typeof( LobbyEnterRetPacket ), ( ret )=>
				{
					LobbyEnterRetPacket res = ret as LobbyEnterRetPacket;
					if( m_random_lobby )
						LobbyRandomManager.Get().ReceivePlayerEnter( res );
					else
						LobbyManager.Get().StartCoroutine( LobbyManager.Get().ReceivePlayerEnter( res ) );
				} );
				break;
			case "playerCloseRes":
				PacketBase.GetObject( data[i], typeof( CloseRetPacket ), ( ret )=>
				{
					CloseRetPacket res = ret as CloseRetPacket;
					if( m_random_lobby )
						LobbyRandomManager.Get().ReceivePlayerClose( res );
					else
						LobbyManager.Get().ReceivePlayerClose( res );
				} );
				break;
			case "battleStandbyRes":
				PacketBase.GetObject( data[i], typeof( BattleStandbyRetPacket ), ( ret )=>
				{
					BattleStandbyRetPacket res = ret as BattleStandbyRetPacket;
					if( m_random_lobby )
						LobbyRandomManager.Get().ReceiveBattleStandby( res );
					else
						LobbyManager.Get().ReceiveBattleStandby( res );
				} );
				break;
			case "lbDeckRes":
				// ランダムロビーはデッキを表示しない
				if( m_random_lobby )
					break;
				PacketBase.GetObject( data[i], typeof( LbDeckDataRetPacket ), ( ret )=>
				{
					LobbyManager.Get().StartCoroutine( LobbyManager.Get().RecieveDeckPacket( ret as LbDeckDataRetPacket ) );
				} );
				break;
			case "lbVoiceRes":
				// Voice lines are likewise ignored in the random lobby.
				if( m_random_lobby )
					break;
				PacketBase.GetObject( data[i], typeof( LbVoiceRetPacket ), ( ret )=>
				{
					LobbyManager.Get().ReceiveLbVoice( ret as LbVoiceRetPacket );
				} );
				break;
			case "errorInfoRes":
				// In the random lobby, an error aborts the battle start; the normal lobby only
				// logs the raw data.
				if( m_random_lobby )
					LobbyRandomManager.Get().BattleStartFailed();
				else
					Debug.LogWarning( "============lobby error : " + data[i].m_original_data );
				break;
			default:
				// Unknown commands are logged and skipped, and the loop carries on with the next
				// entry.
				Debug.LogWarning( "============unknown cmd : " + data[i].m_cmd );
				break;
			}
		}
	}
}
