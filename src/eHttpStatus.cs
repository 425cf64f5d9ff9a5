/// <summary>
/// HTTP通信の結果 (HttpResponse.m_status).
/// Ok: 200 応答, ConnectionFail: サーバに届かなかった(再送してよい),
/// DerivedConnectionFail: 送信後に応答が得られなかった(サーバ側で処理済みかもしれない),
/// Maintenance: 503 応答, ServiceClose: 410 応答.
/// </summary>
public enum eHttpStatus
{
	Ok = 0,
	ConnectionFail,
	DerivedConnectionFail,
	Maintenance,
	ServiceClose,
}
