/// <summary>
/// 通信設定. WebAPI(HTTP)とバトルソケットの送受信形式.
/// HTTP: 送信は Format(既定 Json) → 暗号化(HttpEncryption, CryptUtil) → Base64(HttpBase64Encoding) の順.
/// 受信は Base64 → 復号 → HttpUseMessagePack なら MessagePack, でなければ JSON.
/// サーバと同じ値であること.
/// </summary>
public static class NetworkConfig
{
	// サーバに接続するか (false ならサーバ応答の検査をしない)
	public static bool	HttpConnection			= true;
	// HTTPの送受信データを CryptUtil で暗号化するか
	public static bool	HttpEncryption			= true;
	// HTTPの送受信データを Base64 にするか
	public static bool	HttpBase64Encoding		= true;
	// HTTPの応答を MessagePack で受けるか (false なら JSON)
	public static bool	HttpUseMessagePack		= false;
	// HTTPの応答待ち時間(秒)
	public static float	HttpResponseTimeout		= 30.0f;

	// ソケットのデータを MessagePack にするか (false なら JSON)
	public static bool	SocketUseMessagePack	= false;
	// ソケットの受信待ち時間(秒)
	public static float	SocketResponseTimeout	= 30.0f;
	// ソケットのパケット解析を別スレッドで行うか
	public static bool	UsePacketParseThread	= true;
}
