using MiniJSON;

/// <summary>ミッション1件(サーバーからの情報)</summary>
public class MissionResponseSingle
{
	/// <summary>ユーザーミッションデータID</summary>
	public int user_mission_data_id = int.MinValue;

	/// <summary>MISSION_MST.id</summary>
	public int mission_mst_id = int.MinValue;

	/// <summary>ミッション名</summary>
	public string mission_name;

	/// <summary>アドバイス</summary>
	public string advice_message;

	/// <summary>ミッションタイプ(daMission.eType)</summary>
	public int mission_type_mst_id = int.MinValue;

	/// <summary>ミッションパターン(daMission.ePattern)</summary>
	public int mission_pattern_mst_id = int.MinValue;

	/// <summary>報酬</summary>
	public ItemInfo item_info;

	/// <summary>QUEST_MST.id</summary>
	public int quest_mst_id = int.MinValue;

	/// <summary>開始日時</summary>
	public long start_date = long.MinValue;

	/// <summary>終了日時</summary>
	public long end_date = long.MinValue;

	/// <summary>受け取り期限</summary>
	public long limit_date = long.MinValue;

	/// <summary>進捗</summary>
	public int progress = int.MinValue;

	/// <summary>クリア値</summary>
	public int clear_value = int.MinValue;

	/// <summary>クリア回数</summary>
	public int clear_count = int.MinValue;

	/// <summary>達成済み</summary>
	public bool is_complete;

	/// <summary>報酬受け取り済み</summary>
	public bool is_reward_received;

	/// <summary>既読</summary>
	public bool is_read;

	/// <summary>表示優先度</summary>
	public int render_priority = int.MinValue;
}


/// <summary>ミッション一覧API</summary>
public class HttpMissionProcessReq : WebAPIRequestBase 
{
	/// <summary>ユーザーID</summary>
	public int user_id = int.MinValue;

	/// <summary>既読にするか</summary>
	public bool is_read;

}


/// <summary>ミッション報酬受け取りAPI</summary>
public class HttpMissionRewardProcessReq : WebAPIRequestBase 
{
	/// <summary>ユーザーID</summary>
	public int user_id = int.MinValue;

	/// <summary>ユーザーミッションデータID</summary>
	public int user_mission_data_id = int.MinValue;

}


/// <summary>ミッション一覧API / ミッション報酬受け取りAPI</summary>
public class HttpMissionProcessRes : WebAPIResponseBase 
{
	/// <summary>ミッション一覧</summary>
	public MissionResponseSingle[] mission_array;

	/// <summary>達成済みの通常ミッション数</summary>
	public int complete_normal_mission = int.MinValue;

	/// <summary>通常ミッション数</summary>
	public int all_normal_mission = int.MinValue;

}
