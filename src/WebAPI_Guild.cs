using MiniJSON;

/// <summary>ギルド検索API</summary>
public class HttpGuildSearchReq : WebAPIRequestBase 
{
	/// <summary>ギルド名</summary>
	public string guild_name;

	/// <summary>方針1</summary>
	public bool is_guild_policy_type_1;

	/// <summary>方針2</summary>
	public bool is_guild_policy_type_2;

	/// <summary>方針3</summary>
	public bool is_guild_policy_type_3;

	/// <summary>自動承認</summary>
	public bool is_auto_accept;

	/// <summary>プレイ時間_1</summary>
	public bool is_play_time_1;

	/// <summary>プレイ時間_2</summary>
	public bool is_play_time_2;

	/// <summary>プレイ時間_3</summary>
	public bool is_play_time_3;

}


/// <summary>ギルド検索API</summary>
public class HttpGuildSearchRes : WebAPIResponseBase 
{
	/// <summary>ギルド一覧</summary>
	public GuildInfo[] guild_list;

}


/// <summary>おすすめギルド検索API</summary>
public class HttpGuildRecomendSearchReq : WebAPIRequestBase 
{
	/// <summary>ユーザーID</summary>
	public int uid = int.MinValue;

}


/// <summary>おすすめギルド検索API</summary>
public class HttpGuildRecomendSearchRes : WebAPIResponseBase 
{
	/// <summary>ギルド一覧</summary>
	public GuildInfo[] guild_list;

}


/// <summary>ギルド参加申請取り消しAPI</summary>
public class HttpGuildJoinRequestCancelReq : WebAPIRequestBase 
{
	/// <summary>ギルドデータID</summary>
	public int guild_data_id = int.MinValue;

	/// <summary>ユーザーID</summary>
	public int uid = int.MinValue;

}


/// <summary>ギルド参加申請取り消しAPI</summary>
public class HttpGuildJoinRequestCancelRes : WebAPIResponseBase 
{
	/// <summary>参加申請中のギルド一覧</summary>
	public GuildInfo[] join_request_guild_list;

}


/// <summary>ギルド参加API / ギルド参加申請API</summary>
public class HttpGuildJoinReq : WebAPIRequestBase 
{
	/// <summary>ギルドデータID</summary>
	public int guild_data_id = int.MinValue;

	/// <summary>ユーザーID</summary>
	public int uid = int.MinValue;

}


/// <summary>ギルド参加申請API</summary>
public class HttpGuildJoinRequestRes : WebAPIResponseBase 
{
	/// <summary>参加申請中のギルド一覧</summary>
	public GuildInfo[] join_request_guild_list;

}


/// <summary>ギルド参加API</summary>
public class HttpGuildJoinRes : WebAPIResponseBase 
{
	/// <summary>参加したギルド</summary>
	public GuildInfo guild_info;

}


/// <summary>ギルド招待拒否API</summary>
public class HttpGuildInvitationRefuseReq : WebAPIRequestBase 
{
	/// <summary>ギルドデータID</summary>
	public int guild_data_id = int.MinValue;

	/// <summary>ユーザーID</summary>
	public int uid = int.MinValue;

}


/// <summary>ギルド招待拒否API</summary>
public class HttpGuildInvitationRefuseRes : WebAPIResponseBase 
{
	/// <summary>招待されているギルド一覧</summary>
	public GuildInfo[] invitation_guild_list;

}


/// <summary>ギルド招待承認API</summary>
public class HttpGuildInvitationApprovalReq : WebAPIRequestBase 
{
	/// <summary>ギルドデータID</summary>
	public int guild_data_id = int.MinValue;

	/// <summary>ユーザーID</summary>
	public int uid = int.MinValue;

}


/// <summary>ギルド招待承認API</summary>
public class HttpGuildInvitationApprovalRes : WebAPIResponseBase 
{
	/// <summary>参加したギルド</summary>
	public GuildInfo guild_info;

}


/// <summary>ギルド招待取り消しAPI</summary>
public class HttpGuildInvitationCancelReq : WebAPIRequestBase 
{
	/// <summary>ギルドデータID</summary>
	public int guild_data_id = int.MinValue;

	/// <summary>招待したユーザーID</summary>
	public int uid = int.MinValue;

}


/// <summary>ギルド招待取り消しAPI</summary>
public class HttpGuildInvitationCancelRes : WebAPIResponseBase 
{
	/// <summary>招待中のユーザー一覧</summary>
	public FriendInfo[] invitation_list;

}


/// <summary>ギルド参加申請承認API</summary>
public class HttpGuildJoinApprovalReq : WebAPIRequestBase 
{
	/// <summary>ギルドデータID</summary>
	public int guild_data_id = int.MinValue;

	/// <summary>申請してきたユーザーID</summary>
	public int uid = int.MinValue;

}


/// <summary>ギルド参加申請承認API</summary>
public class HttpGuildJoinApprovalRes : WebAPIResponseBase 
{
	/// <summary>ギルド情報</summary>
	public GuildInfo guild_info;

	/// <summary>参加申請中のユーザー一覧</summary>
	public FriendInfo[] join_request_list;

	/// <summary>招待中のユーザー一覧</summary>
	public FriendInfo[] invitation_list;

}


/// <summary>ギルド参加申請拒否API</summary>
public class HttpGuildJoinRefuseReq : WebAPIRequestBase 
{
	/// <summary>ギルドデータID</summary>
	public int guild_data_id = int.MinValue;

	/// <summary>申請してきたユーザーID</summary>
	public int uid = int.MinValue;

}


/// <summary>ギルド参加申請拒否API</summary>
public class HttpGuildJoinRefuseRes : WebAPIResponseBase 
{
	/// <summary>参加申請中のユーザー一覧</summary>
	public FriendInfo[] join_request_list;

	/// <summary>招待中のユーザー一覧</summary>
	public FriendInfo[] invitation_list;

}


/// <summary>ギルド招待API</summary>
public class HttpGuildInvitationReq : WebAPIRequestBase 
{
	/// <summary>ギルドデータID</summary>
	public int guild_data_id = int.MinValue;

	/// <summary>招待するユーザーID</summary>
	public int uid = int.MinValue;

}


/// <summary>ギルド招待API</summary>
public class HttpGuildInvitationRes : WebAPIResponseBase 
{
	/// <summary>招待中のユーザー一覧</summary>
	public FriendInfo[] invitation_list;

}


/// <summary>ギルド作成API</summary>
public class HttpCreateGuildReq : WebAPIRequestBase 
{
	/// <summary>ギルド名</summary>
	public string guild_name;

}


/// <summary>ギルド作成API</summary>
public class HttpCreateGuildRes : WebAPIResponseBase 
{
	/// <summary>作成したギルド</summary>
	public GuildInfo guild_info;

}


/// <summary>ギルド情報取得API</summary>
public class HttpGuildDataReq : WebAPIRequestBase 
{
	/// <summary>ギルドデータID</summary>
	public int guild_data_id = int.MinValue;

}


/// <summary>ギルド情報取得API</summary>
public class HttpGuildDataRes : WebAPIResponseBase 
{
	/// <summary>ギルド情報</summary>
	public GuildInfo guild_info;

	/// <summary>参加申請中のユーザー一覧</summary>
	public FriendInfo[] join_request_list;

	/// <summary>招待中のユーザー一覧</summary>
	public FriendInfo[] invitation_list;

}


/// <summary>ギルド活動履歴API</summary>
public class HttpGuildActivityHistoryReq : WebAPIRequestBase 
{
	/// <summary>ギルドデータID</summary>
	public int guild_data_id = int.MinValue;

}


/// <summary>ギルド活動履歴API</summary>
public class HttpGuildActivityHistoryRes : WebAPIResponseBase 
{
	/// <summary>活動履歴</summary>
	public ActivityHistoryInfo activity_history_info;

}


/// <summary>ギルド脱退API</summary>
public class HttpGuildLeaveReq : WebAPIRequestBase 
{
	/// <summary>ユーザーID</summary>
	public int uid = int.MinValue;

	/// <summary>ギルドデータID</summary>
	public int guild_data_id = int.MinValue;

}


/// <summary>ギルド脱退API</summary>
public class HttpGuildLeaveRes : WebAPIResponseBase 
{
}


/// <summary>参加申請・招待ギルド一覧API</summary>
public class HttpJoinRequestInvitationGuildListReq : WebAPIRequestBase 
{
	/// <summary>ユーザーID</summary>
	public int uid = int.MinValue;

}


/// <summary>参加申請・招待ギルド一覧API</summary>
public class HttpJoinRequestInvitationGuildListRes : WebAPIResponseBase 
{
	/// <summary>参加申請中のギルド一覧</summary>
	public GuildInfo[] join_request_guild_list;

	/// <summary>招待されているギルド一覧</summary>
	public GuildInfo[] invitation_guild_list;

}


/// <summary>ギルドマスター変更API</summary>
public class HttpMasterChangeReq : WebAPIRequestBase 
{
	/// <summary>ギルドデータID</summary>
	public int guild_data_id = int.MinValue;

	/// <summary>新しいマスターのユーザーID</summary>
	public int new_master_uid = int.MinValue;

}


/// <summary>ギルドマスター変更API</summary>
public class HttpMasterChangeRes : WebAPIResponseBase 
{
}


/// <summary>ギルド所属確認API</summary>
public class HttpIsJoinedGuildReq : WebAPIRequestBase 
{
	/// <summary>ギルドデータID</summary>
	public int guild_data_id = int.MinValue;

	/// <summary>ユーザーID</summary>
	public int uid = int.MinValue;

}


/// <summary>ギルド所属確認API</summary>
public class HttpIsJoinedGuildRes : WebAPIResponseBase 
{
	/// <summary>所属しているか</summary>
	public bool is_joined;

}


/// <summary>所属ギルドID取得API</summary>
public class HttpGetJoinedGuildReq : WebAPIRequestBase 
{
	/// <summary>ユーザーID</summary>
	public int uid = int.MinValue;

}


/// <summary>所属ギルドID取得API</summary>
public class HttpGetJoinedGuildRes : WebAPIResponseBase 
{
	/// <summary>所属ギルドのデータID(未所属なら0以下)</summary>
	public int guild_data_id = int.MinValue;

}


/// <summary>ギルド情報更新API</summary>
public class HttpUpdateGuildReq : WebAPIRequestBase 
{
	/// <summary>ギルドデータID</summary>
	public int guild_data_id = int.MinValue;

	/// <summary>自動承認</summary>
	public bool is_auto_accept;

	/// <summary>ギルド名</summary>
	public string guild_name;

	/// <summary>ギルドコメント</summary>
	public string guild_comment;

	/// <summary>ギルド方針</summary>
	public eGuildPolicy guild_policy_type;

	/// <summary>プレイ時間_1</summary>
	public bool is_play_time_1;

	/// <summary>プレイ時間_2</summary>
	public bool is_play_time_2;

	/// <summary>プレイ時間_3</summary>
	public bool is_play_time_3;

}


/// <summary>ギルド情報更新API</summary>
public class HttpUpdateGuildRes : WebAPIResponseBase 
{
	/// <summary>ギルド情報</summary>
	public GuildInfo guild_info;

}


/// <summary>ギルドメンバー除名API</summary>
public class HttpExpelReq : WebAPIRequestBase 
{
	/// <summary>ギルドデータID</summary>
	public int guild_data_id = int.MinValue;

	/// <summary>除名するユーザーID</summary>
	public int uid = int.MinValue;

}


/// <summary>ギルドメンバー除名API</summary>
public class HttpExpelRes : WebAPIResponseBase 
{
	/// <summary>除名後のメンバー一覧</summary>
	public FriendInfo[] guild_member_list;

}
