using System;
using MiniJSON;

/// <summary>
/// バトルサーバーとやり取りするパケットの基底.
/// cmdKey がコマンド名で、派生クラスの公開フィールドがそのまま電文になる.
/// </summary>
public class PacketBase
{
	public string cmdKey = string.Empty;

	public PacketBase()
	{
	}

	/// <summary>
	/// JSON形式の電文.
	/// </summary>
	public string GetJson()
	{
		return Json.Serialize( this );
	}

	/// <summary>
	/// 送信する(ソケットが無いソロ時は NetworkManager がその場で応答を作る).
	/// </summary>
	public void Send()
	{
		Singleton< NetworkManager >.GetInstance().SendPacket( this );
	}

	/// <summary>
	/// 受信データを type のパケットにして callback に渡す.
	/// ソロ応答はパケットそのものが入っているので、そのまま渡す.
	/// </summary>
	public static void GetObject( SocketResponse data, Type type, Action< PacketBase > callback )
	{
		PacketBase packet = data.m_data as PacketBase;
		if( packet != null )
		{
			callback( packet );
			return;
		}

		PacketDataParser.ParseByThread( data.m_data, type, ( ret )=>
		{
			callback( ret as PacketBase );
		} );
	}
}
