/*
 * Wraps each guild-related server call: every method fills a request object, posts it with
 * WebAPIRequest.Request to a "guild/..." endpoint (or "user/other_user_profile"), and handles the
 * reply in a lambda. An OK reply first copies the returned lists or guild info into the shared
 * DataManager.user, and only then invokes the caller's callback, so callbacks can read the
 * refreshed state. A non-OK reply goes to WebAPIResultHandle.Handle and the callback is not
 * invoked. Methods that act on the player's own guild read DataManager.user.guild_info when the
 * request is built, so that info must already be loaded.
 */
using UnityEngine;
using System;

public static class GuildComm
{

	/// <summary>
	/// Each bool becomes a filter flag on the request, and guild_name is sent as given. Callers
	/// only hear about searches that return at least one guild; zero results show the
	/// GuildSearchResultNothing message instead.
	/// </summary>
	public static void SearchGuild(string guild_name, bool is_guild_policy_type_1, bool is_guild_policy_type_2, bool is_guild_policy_type_3, bool is_auto_accept, bool is_play_time_1, bool is_play_time_2, bool is_play_time_3, Action<HttpGuildSearchRes> callback)
	{
		HttpGuildSearchReq req = new HttpGuildSearchReq ();
		req.is_auto_accept = is_auto_accept;
		req.guild_name = guild_name;
		req.is_guild_policy_type_1 = is_guild_policy_type_1;
		req.is_guild_policy_type_2 = is_guild_policy_type_2;
		req.is_guild_policy_type_3 = is_guild_policy_type_3;
		req.is_play_time_1 = is_play_time_1;
		req.is_play_time_2 = is_play_time_2;
		req.is_play_time_3 = is_play_time_3;
		WebAPIRequest.Request<HttpGuildSearchRes> ("guild/search", req, (response) => {
			HttpGuildSearchRes res = response as HttpGuildSearchRes;
			if (res.IsOk ()) {
				// An OK reply with an empty guild_list never reaches the callback, so callers need
				// not handle an empty array.
				if (res.guild_list.Length > 0) {
					if (callback != null) {
						callback (res);
					}
				} else {
					MessageHandle.Handle (eMessageCode.GuildSearchResultNothing);
				}
			} else {
				WebAPIResultHandle.Handle (res);
			}
		});
	}

	/// <summary>
	/// Follows the same flow as SearchGuild, with the server choosing guilds for the given uid. An
	/// empty result shows the same "nothing found" message and skips the callback.
	/// </summary>
	public static void SearchRecomendGuild(int uid, Action<HttpGuildRecomendSearchRes> callback)
	{
		HttpGuildRecomendSearchReq req = new HttpGuildRecomendSearchReq ();
		req.uid = uid;
		WebAPIRequest.Request<HttpGuildRecomendSearchRes> ("guild/recommend_search", req, (response) => {
			HttpGuildRecomendSearchRes res = response as HttpGuildRecomendSearchRes;
			if (res.IsOk ()) {
				if (res.guild_list.Length > 0) {
					if (callback != null) {
						callback (res);
					}
				} else {
					MessageHandle.Handle (eMessageCode.GuildSearchResultNothing);
				}
			} else {
				WebAPIResultHandle.Handle (res);
			}
		});
	}

	/// <summary>
	/// Withdraws the current user's pending join request to a guild. The server returns the
	/// remaining request list, and it replaces the local list wholesale.
	/// </summary>
	public static void GuildJoinRefuse(int guild_data_id, Action<HttpGuildJoinRequestCancelRes> callback)
	{
		HttpGuildJoinRequestCancelReq req = new HttpGuildJoinRequestCancelReq ();
		req.guild_data_id = guild_data_id;
		req.uid = DataManager.user.uid;
		WebAPIRequest.Request<HttpGuildJoinRequestCancelRes> ("guild/join_request_cancel", req, (response) => {
			HttpGuildJoinRequestCancelRes res = response as HttpGuildJoinRequestCancelRes;
			if (res.IsOk ()) {
				DataManager.user.join_request_guild_list = res.join_request_guild_list;
				if (callback != null) {
					callback (res);
				}
			} else {
				WebAPIResultHandle.Handle (res);
			}
		});
	}

	/// <summary>
	/// Sends the user's join request to a guild. The reply's join_request_guild_list replaces the
	/// local one, so a new request shows up in it without a local insert.
	/// </summary>
	public static void GuildJoinRequest(int guild_data_id, Action<HttpGuildJoinRequestRes> callback)
	{
		HttpGuildJoinReq req = new HttpGuildJoinReq ();
		req.guild_data_id = guild_data_id;
		req.uid = DataManager.user.uid;
		WebAPIRequest.Request<HttpGuildJoinRequestRes> ("guild/join_request", req, (response) => {
			HttpGuildJoinRequestRes res = response as HttpGuildJoinRequestRes;
			if (res.IsOk ()) {
				DataManager.user.join_request_guild_list = res.join_request_guild_list;
				if (callback != null) {
					callback (res);
				}
			} else {
				WebAPIResultHandle.Handle (res);
			}
		});
	}

	/// <summary>
	/// Joins a guild outright. On success the user's guild_info is set, and the outgoing request
	/// list is cleared, since it no longer applies once the user is a member.
	/// </summary>
	public static void GuildJoin(int guild_data_id, Action<HttpGuildJoinRes> callback)
	{
		HttpGuildJoinReq req = new HttpGuildJoinReq ();
		req.guild_data_id = guild_data_id;
		req.uid = DataManager.user.uid;
		WebAPIRequest.Request<HttpGuildJoinRes> ("guild/join", req, (response) => {
			HttpGuildJoinRes res = response as HttpGuildJoinRes;
			if (res.IsOk ()) {
				DataManager.user.guild_info = res.guild_info;
				DataManager.user.join_request_guild_list = null;
				if (callback != null) {
					callback (res);
				}
			} else {
				WebAPIResultHandle.Handle (res);
			}
		});
	}

	/// <summary>
	/// Declines an invitation from a guild. The server's remaining invitation list overwrites the
	/// local one.
	/// </summary>
	public static void InvitationRefuse(int guild_data_id, Action<HttpGuildInvitationRefuseRes> callback)
	{
		HttpGuildInvitationRefuseReq req = new HttpGuildInvitationRefuseReq ();
		req.guild_data_id = guild_data_id;
		req.uid = DataManager.user.uid;
		WebAPIRequest.Request<HttpGuildInvitationRefuseRes> ("guild/invitation_refuse", req, (response) => {
			HttpGuildInvitationRefuseRes res = response as HttpGuildInvitationRefuseRes;
			if (res.IsOk ()) {
				DataManager.user.invitation_guild_list = res.invitation_guild_list;
				if (callback != null) {
					callback (res);
				}
			} else {
				WebAPIResultHandle.Handle (res);
			}
		});
	}

	/// <summary>
	/// Accepts a guild's invitation and makes that guild the user's own.
	/// </summary>
	public static void InvitationApproval(int guild_data_id, Action<HttpGuildInvitationApprovalRes> callback)
	{
		HttpGuildInvitationApprovalReq req = new HttpGuildInvitationApprovalReq ();
		req.guild_data_id = guild_data_id;
		req.uid = DataManager.user.uid;
		WebAPIRequest.Request<HttpGuildInvitationApprovalRes> ("guild/invitation_approval", req, (response) => {
			HttpGuildInvitationApprovalRes res = response as HttpGuildInvitationApprovalRes;
			if (res.IsOk ()) {
				DataManager.user.join_request_guild_list = null;
				// Uses the guild id from the reply, not the argument, to drop that guild from the
				// user's invitation list. guild_info is assigned only afterwards.
				DataManager.user.invitation_guild_list = DataManager.user.DeleteJoinGuildForInvitation (res.guild_info.guild_data_id);
				DataManager.user.guild_info = res.guild_info;
				if (callback != null) {
					callback (res);
				}
			} else {
				WebAPIResultHandle.Handle (res);
			}
		});
	}

	/// <summary>
	/// Run by a guild member to withdraw an invitation sent to friend_uid. The guild id comes from
	/// the user's own guild_info, so this throws if the user has no guild.
	/// </summary>
	public static void InvitationCancel (int friend_uid,  Action<HttpGuildInvitationCancelRes> callback)
	{
		HttpGuildInvitationCancelReq req = new HttpGuildInvitationCancelReq ();
		req.guild_data_id = DataManager.user.guild_info.guild_data_id;
		req.uid = friend_uid;
		WebAPIRequest.Request<HttpGuildInvitationCancelRes> ("guild/invitation_cancel", req, (response) => {
			HttpGuildInvitationCancelRes res = response as HttpGuildInvitationCancelRes;
			if (res.IsOk ()) {
				DataManager.user.invitation_list = res.invitation_list;
				if (callback != null) {
					callback (res);
				}
			} else {
				WebAPIResultHandle.Handle (res);
			}
		});
	}

	/// <summary>
	/// Approves friend_uid's request to join the user's guild. The reply refreshes the guild info,
	/// since the member list changed, plus both pending lists.
	/// </summary>
	public static void JoinApprovalFromUser(int friend_uid, Action<HttpGuildJoinApprovalRes> callback)
	{
		HttpGuildJoinApprovalReq req = new HttpGuildJoinApprovalReq ();
		req.guild_data_id = DataManager.user.guild_info.guild_data_id;
		req.uid = friend_uid;
		WebAPIRequest.Request<HttpGuildJoinApprovalRes> ("guild/join_request_approval", req, (response) => {
			HttpGuildJoinApprovalRes res = response as HttpGuildJoinApprovalRes;
			if (res.IsOk ()) {
				DataManager.user.guild_info = res.guild_info;
				DataManager.user.join_request_list = res.join_request_list;
				DataManager.user.invitation_list = res.invitation_list;
				if (callback != null) {
					callback (res);
				}
			} else {
				WebAPIResultHandle.Handle (res);
			}
		});
	}

	/// <summary>
	/// Rejects friend_uid's join request to the user's guild. Only the pending request and
	/// invitation lists are refreshed, because membership is unchanged.
	/// </summary>
	public static void JoinRefuseFromUser (int friend_uid, Action<HttpGuildJoinRefuseRes> callback)
	{
		HttpGuildJoinRefuseReq req = new HttpGuildJoinRefuseReq ();
		req.guild_data_id = DataManager.user.guild_info.guild_data_id;
		req.uid = friend_uid;
		WebAPIRequest.Request<HttpGuildJoinRefuseRes> ("guild/join_request_refuse", req, (response) => {
			HttpGuildJoinRefuseRes res = response as HttpGuildJoinRefuseRes;
			if (res.IsOk ()) {
				DataManager.user.join_request_list = res.join_request_list;
				DataManager.user.invitation_list = res.invitation_list;
				if (callback != null) {
					callback (res);
				}
			} else {
				WebAPIResultHandle.Handle (res);
			}
		});
	}

	/// <summary>
	/// Invites friend_uid into the user's current guild. The reply's invitation_list replaces the
	/// local one.
	/// </summary>
	public static void InvitationToUser (int friend_uid, Action<HttpGuildInvitationRes> callback)
	{
		HttpGuildInvitationReq req = new HttpGuildInvitationReq ();
		req.guild_data_id = DataManager.user.guild_info.guild_data_id;
		req.uid = friend_uid;
		WebAPIRequest.Request<HttpGuildInvitationRes> ("guild/invitation", req, (response) => {
			HttpGuildInvitationRes res = response as HttpGuildInvitationRes;
			if (res.IsOk ()) {
				DataManager.user.invitation_list = res.invitation_list;
				if (callback != null) {
					callback (res);
				}
			} else {
				WebAPIResultHandle.Handle (res);
			}
		});
	}

	/// <summary>
	/// Creates a guild named text. On success the new guild becomes the user's guild_info before
	/// the callback runs.
	/// </summary>
	public static void Create(string text, Action<HttpCreateGuildRes> callback)
	{
		HttpCreateGuildReq req = new HttpCreateGuildReq ();
		req.guild_name = text;

		WebAPIRequest.Request<HttpCreateGuildRes>("guild/create", req, (response) => {
			HttpCreateGuildRes res = response as HttpCreateGuildRes;
			if (res.IsOk())
			{
				DataManager.user.guild_info = res.guild_info;
				if(callback!=null)
				{
					callback(res);
				}
			}else{
				WebAPIResultHandle.Handle(res);
			}
		});
	}

	/// <summary>
	/// Loads a guild by id and stores it as the user's own guild_info, together with its pending
	/// join requests and invitations. Calling it for another user's guild would overwrite the
	/// user's guild state.
	/// </summary>
	public static void GetGuildData(int guild_data_id, Action<HttpGuildDataRes> callback)
	{
		HttpGuildDataReq req = new HttpGuildDataReq ();
		req.guild_data_id = guild_data_id;

		WebAPIRequest.Request<HttpGuildDataRes>("guild/guild_data", req, (response) => {
			HttpGuildDataRes res = response as HttpGuildDataRes;
			if (res.IsOk())
			{
				DataManager.user.guild_info = res.guild_info;
				DataManager.user.join_request_list = res.join_request_list;
				DataManager.user.invitation_list = res.invitation_list;
				if(callback!=null)
				{
					callback(res);
				}
			}else{
				WebAPIResultHandle.Handle(res);
			}
		});
	}

	/// <summary>
	/// Fetches a guild's activity log into DataManager.user.activity_history_info, then calls back.
	/// </summary>
	public static void ActivityHistory(int guild_data_id, Action<HttpGuildActivityHistoryRes> callback)
	{
		HttpGuildActivityHistoryReq req = new HttpGuildActivityHistoryReq ();
		req.guild_data_id = guild_data_id;
		
		WebAPIRequest.Request<HttpGuildActivityHistoryRes>("guild/activity_history", req, (response) => {
			HttpGuildActivityHistoryRes res = response as HttpGuildActivityHistoryRes;
			if (res.IsOk())
			{
				DataManager.user.activity_history_info = res.activity_history_info;
				if(callback!=null)
				{
					callback(res);
				}
			}else{
				WebAPIResultHandle.Handle(res);
			}
		});
	}

	
	/// <summary>
	/// Fetches another user's profile. Nothing is cached in DataManager, so the data reaches the
	/// caller only through the callback.
	/// </summary>
	public static void OtherUserProfile(int uid, Action<HttpOtherUserProfileRes> callback)
	{
		HttpOtherUserProfileReq req = new HttpOtherUserProfileReq ();
		req.uid = uid;
		
		WebAPIRequest.Request<HttpOtherUserProfileRes>("user/other_user_profile", req, (response) => {
			HttpOtherUserProfileRes res = response as HttpOtherUserProfileRes;
			if (res.IsOk())
			{
				if(callback!=null)
				{
					callback(res);
				}
			}else{
				WebAPIResultHandle.Handle(res);
			}
		});
	}

	/// <summary>
	/// Leaves the guild with the given uid and guild id.
	/// </summary>
	public static void Leave (int uid, int guild_data_id, Action<HttpGuildLeaveRes> callback)
	{
		HttpGuildLeaveReq req = new HttpGuildLeaveReq ();
		req.uid = uid;
		req.guild_data_id = guild_data_id;
		WebAPIRequest.Request<HttpGuildLeaveRes> ("guild/leave", req, (response) => {
			HttpGuildLeaveRes res = response as HttpGuildLeaveRes;
			if (res.IsOk ()) {
				// This check must run before guild_info is nulled below, because IsMaster reads
				// it. Only a guild master clears the guild's pending request and invitation lists.
				if (DataManager.user.guild_info != null && DataManager.user.guild_info.IsMaster(DataManager.user.uid))
				{
					DataManager.user.join_request_list = null;
					DataManager.user.invitation_list = null;
				}
				DataManager.user.guild_info = null;
				DataManager.user.join_request_guild_list = null;

				if(callback!=null)
				{
					callback(res);
				}
			} else {
				WebAPIResultHandle.Handle (res);
			}
		});
	}

	/// <summary>
	/// Refreshes both player-side lists in one call: guilds the user has asked to join and guilds
	/// that invited the user.
	/// </summary>
	public static void JoinRequestInvitationGuildList (int uid, Action<HttpJoinRequestInvitationGuildListRes> callback)
	{
		HttpJoinRequestInvitationGuildListReq req = new HttpJoinRequestInvitationGuildListReq ();
		req.uid = uid;
		WebAPIRequest.Request<HttpJoinRequestInvitationGuildListRes> ("guild/join_request_invitation_guild_list", req, (response) => {
			HttpJoinRequestInvitationGuildListRes res = response as HttpJoinRequestInvitationGuildListRes;
			if (res.IsOk ()) {
				DataManager.user.join_request_guild_list = res.join_request_guild_list;
				DataManager.user.invitation_guild_list = res.invitation_guild_list;
				if(callback!=null)
				{
					callback(res);
				}
			} else {
				WebAPIResultHandle.Handle (res);
			}
		});
	}

	/// <summary>
	/// Transfers mastership. On success the local guild_info is patched with new_master_uid from
	/// the argument, not from the reply, so guild_info must still be set when the reply arrives.
	/// </summary>
	public static void MasterChange(int guild_data_id, int new_master_uid, Action<HttpMasterChangeRes> callback)
	{
		HttpMasterChangeReq req = new HttpMasterChangeReq ();
		req.guild_data_id = guild_data_id;
		req.new_master_uid = new_master_uid;
		WebAPIRequest.Request<HttpMasterChangeRes> ("guild/master_change", req, (response) => {
			HttpMasterChangeRes res = response as HttpMasterChangeRes;
			if (res.IsOk ()) {
				DataManager.user.guild_info.master_uid = new_master_uid;
				if(callback!=null)
				{
					callback(res);
				}
			} else {
				WebAPIResultHandle.Handle (res);
			}
		});
	}

	/// <summary>
	/// A read-only query: nothing is stored locally, and the caller reads the result from the
	/// response.
	/// </summary>
	public static void IsJoined (int guild_data_id, int uid, Action<HttpIsJoinedGuildRes> callback)
	{
		HttpIsJoinedGuildReq req = new HttpIsJoinedGuildReq ();
		req.guild_data_id = guild_data_id;
		req.uid = uid;
		WebAPIRequest.Request<HttpIsJoinedGuildRes> ("guild/is_joined", req, (response) => {
			HttpIsJoinedGuildRes res = response as HttpIsJoinedGuildRes;
			if (res.IsOk ()) {
				if(callback!=null)
				{
					callback(res);
				}
			} else {
				WebAPIResultHandle.Handle (res);
			}
		});
	}

	/// <summary>
	/// Looks up which guild a uid belongs to. The result goes only to the callback.
	/// </summary>
	public static void GetJoinedGuildId(int uid, Action<HttpGetJoinedGuildRes> callback)
	{
		HttpGetJoinedGuildReq req = new HttpGetJoinedGuildReq ();
		req.uid = uid;
		WebAPIRequest.Request<HttpGetJoinedGuildRes> ("guild/get_joined_guild_id", req, (response) =>
		                                     {
			HttpGetJoinedGuildRes res = response as HttpGetJoinedGuildRes;
			if (res.IsOk ())
			{
				if(callback!=null)
				{
					callback(res);
				}
			} else {
				WebAPIResultHandle.Handle (res);
			}
		});
	}
}
