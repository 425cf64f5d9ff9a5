/*
 * Simulates a socket server locally. Handlers in the protected map, keyed by command name, turn
 * one packet into reply packets. Receive wraps each reply as a SocketResponse carrying the reply's
 * command key, the packet itself and its JSON. A null packet or an unknown command gives an empty
 * list.
 */
using System.Collections.Generic;

namespace SocketSvrTestApp
{
	/// <summary>
	/// 受け取ったパケットに返すパケットを作る.
	/// </summary>
	public delegate PacketBase[] GeneratePacketFunc( PacketBase data );

	/// <summary>
	/// サーバーの代わりに、リクエストのコマンド名ごとの関数で応答を作るクライアント側の相手.
	/// </summary>
	public class PacketClientData
	{
		protected Dictionary< string, GeneratePacketFunc > m_func_list = new Dictionary< string, GeneratePacketFunc >();

		/// <summary>
		/// packet への応答を受信データの形で返す. 知らないコマンドには何も返さない.
		/// </summary>
		public List< SocketResponse > Receive( PacketBase packet )
		{
			List< SocketResponse > list = new List< SocketResponse >();
			GeneratePacketFunc func;
			if( packet == null || m_func_list.TryGetValue( packet.cmdKey, out func ) == false )
				return list;

			foreach( PacketBase ret in func( packet ) )
			{
				SocketResponse response = new SocketResponse();
				response.m_cmd = ret.cmdKey;
				response.m_data = ret;
				response.m_original_data = ret.GetJson();
				list.Add( response );
			}
			return list;
		}
	}
}
