/// <summary>
/// WebSocketの終了コード
/// </summary>
public enum eWebSocketCode
{
	/// <summary>
	/// Ok is -999, so it matches no close code or custom code here.
	/// </summary>
	Ok = -999,
	Code_0 = 0,
	Code_1000 = 1000,
	Code_1001 = 1001,
	Code_1002 = 1002,
	Code_1003 = 1003,
	Code_1004 = 1004,
	Code_1005 = 1005,
	Code_1006 = 1006,
	Code_1007 = 1007,
	Code_1008 = 1008,
	Code_1009 = 1009,
	Code_1010 = 1010,
	Code_1011 = 1011,
	Code_1015 = 1015,
	Code_999 = 999,
	Error = 4001,
	RecieveDataError = 4002,
	RecieveInvalidData = 4003,
	DebugClose = 4004,
	ThreadStop = 4005,
	BestHTTPStop = 4006,
	// WebSocket.cs の呼び名
	Code_Default = Ok,
	/// <summary>
	/// Aliases share values with earlier members, so case labels for both would clash.
	/// </summary>
	Code_Error = Error,
	Code_Receive_Null = RecieveDataError,
	Code_4005 = ThreadStop,
	Code_Response_Timeout = 4007,
}

/// <summary>
/// WebSocketの接続状態
/// </summary>
public enum eWebSocketState
{
	/// <summary>
	/// OPEN_WAIT is zero and therefore the default state.
	/// </summary>
	OPEN_WAIT = 0,
	OPEN = 1,
	CLOSE_WAIT = 2,
	CLOSE_RESPONSE = 3,
	CLOSE = 4,
}
