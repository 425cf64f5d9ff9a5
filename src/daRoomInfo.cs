/*
 * Carries the room, quest and deck ids for a room response, along with the WebSocket address and
 * entry token. It relaxes the base field check for the connection fields.
 */
using UnityEngine;

/// <summary>
/// ルーム情報
/// </summary>
public class daRoomInfo : WebAPIResponseBase
{
	public long	room_data_id = long.MinValue;

	public long	room_user_data_id = long.MinValue;

	public int	room_user_data_no = int.MinValue;
	
	public int	area_mst_id = int.MinValue;

	public int	quest_mst_id = int.MinValue;

	public int	schedule_no = int.MinValue;

	public int	last_deck_data_id = int.MinValue;

	public int	my_id = int.MinValue;

	public int	pass = int.MinValue;

	public int	limit_sec = int.MinValue;

	public int	master_uid = int.MinValue;

	/// <summary>
	/// WebSocket接続先。Websocket用。
	/// </summary>
	public string	ws_uri;

	public int ws_port = int.MinValue;

	/// <summary>
	/// ルームに入る際に必要な認証トークン。Websocket用。
	/// </summary>
	public string	ws_token;

	/// <summary>
	/// ボス戦バトル中のTipsリスト。ボス戦バトル終了時しか送られてこない?
	/// </summary>
	public string[] tips_list;
	public int tips_chara = int.MinValue;

	/// <summary>
	/// タイムアウトとする時間(ミリ秒)
	/// </summary>
	public int	timeout_msec;

	/// <summary>
	/// Returns false for my_id, pass, limit_sec, ws_uri, ws_port and ws_token, so the base class
	/// skips checking these six. Every other field stays checked, whatever labelName is.
	/// </summary>
	public override bool IsCheckField(string labelName, string fieldName)
	{
		if( fieldName == "my_id" ){ return false; }

		if( fieldName == "pass" ){ return false; }

		if( fieldName == "limit_sec" ){ return false; }

		if( fieldName == "ws_uri" ){ return false; }
		if( fieldName == "ws_port" ){ return false; }
		if( fieldName == "ws_token" ){ return false; }
		
		return true;
	}
};
