/// <summary>
/// パケット変換の完了通知(パケット、SocketResponse、送信文字列のいずれか。失敗時は null).
/// </summary>
public delegate void PacketParseEndCallback( object data );
