using Xunit;

/// <summary>The guild, with three players taking turns on one server: one creates a guild (a second of the same
/// name is refused), another finds it (the data set's guild, of noon and night, not with those boxes unchecked) and asks to join, the first approves and hands the guild over, the new master
/// edits it and invites a third player by ID, who refuses; the first leaves.</summary>
public class GuildJobTests
{
	const string Guild = "click Menu/m_Header/PlayerStatusInfo(Clone) OnClickGuild";
	const string Menu = "click GuildTopDispInfo(Clone) OnClickGuildMenu";

	[Fact]
	public void PlayersCreateJoinHandOverEditInviteAndLeaveAGuild()
	{
		using var server = StandInServer.Start();
		using var first = new PlayerRun.Session(server);
		using var second = new PlayerRun.Session(server);
		using var third = new PlayerRun.Session(server);
		string create = first.Step([.. PlayerRun.ToHome(), Guild, "frames 200",
			"click GuildInitialMenuInfo(Clone) OnClickGuildCreate", "frames 100",
			// the create button takes no touch while the name is empty
			"click GuildCreatePopUpInfo(Clone)/m_btn_create OnClickSendGuildCreate",
			"type GuildCreatePopUpInfo(Clone)/m_input_name テストギルド",
			"click GuildCreatePopUpInfo(Clone)/m_btn_create OnClickSendGuildCreate", "frames 100", "screen",
			"click SystemDialog(Clone) OnClickOk", "frames 300"]);
		Assert.Contains("disabled GuildCreatePopUpInfo(Clone)/m_btn_create", create);
		Assert.Contains("labelMessage: " + Message.GetMessageDesc(eMessageCode.GuildCreateOK).message, create);
		Assert.Contains("GuildProfileInfo(Clone)/m_master_name: テストユーザー", create);
		Assert.Contains("GuildProfileInfo(Clone)/m_member_num: 1 / 30", create);
		Assert.Contains("m_body: [00e600]テストユーザー[-]さんがギルドを設立しました", create);

		// the same name again is refused; the guild is found by its name and asked to join, twice
		string request = second.Step([.. PlayerRun.ToHome("100000003", "evol500pass"), Guild, "frames 200",
			"click GuildInitialMenuInfo(Clone) OnClickGuildCreate", "frames 100",
			"type GuildCreatePopUpInfo(Clone)/m_input_name テストギルド",
			"click GuildCreatePopUpInfo(Clone)/m_btn_create OnClickSendGuildCreate", "frames 100", "screen",
			"click SystemDialog(Clone) OnClickOk", "click GuildCreatePopUpInfo(Clone) OnClickClose", "frames 60",
			// the search as it opens (guilds that take members freely), then with the switch off and the noon and night boxes unchecked
			"click GuildInitialMenuInfo(Clone)/BtnSearch OnClickInitialMenu", "frames 100",
			"click GuildSearchInfo(Clone)/BtnSearch OnClickSearch", "frames 150", "screen",
			"click GuildSearchResultInfo(Clone) OnClickClose", "frames 60",
			"slide GuildSearchInfo(Clone)/m_auto_accept_toggle 0",
			"click GuildSearchInfo(Clone)/m_playtime[1]", "click GuildSearchInfo(Clone)/m_playtime[2]",
			"click GuildSearchInfo(Clone)/BtnSearch OnClickSearch", "frames 150",
			"click m_grid/GuildListInfo(Clone) OnClickCallback", "frames 60",
			"click GuildCommonPopUpInfo(Clone) OnClickCallback", "frames 100", "screen",
			"click SystemDialog(Clone) OnClickOk", "frames 60",
			"click m_grid/GuildListInfo(Clone) OnClickCallback", "frames 60",
			"click GuildCommonPopUpInfo(Clone) OnClickCallback", "frames 100"]);
		Assert.Contains("labelMessage: そのギルド名は既に使われています。", request);
		string[] found = request.Split("\nscene ");
		Assert.Contains("GuildSearchResultInfo(Clone)/m_grid/GuildListInfo(Clone)/m_guild_name: はじまりの騎士団", found[2]);
		Assert.DoesNotContain("m_guild_name: テストギルド", found[2]);
		Assert.Contains("GuildSearchResultInfo(Clone)/m_grid/GuildListInfo(Clone)/m_guild_name: テストギルド", found[3]);
		Assert.DoesNotContain("m_guild_name: はじまりの騎士団", found[3]);
		Assert.Contains("labelMessage: 入団申請が完了しました。", request);
		Assert.Contains("labelMessage: 既に参加申請しています。", request);

		// the master approves the request: two members; the other one's profile; the guild handed over
		string approve = first.Step(Menu, "frames 60", "click GuildMenuPopUpInfo(Clone)/m_master_menu/BtnJoinInvitaionList OnClickBtn", "frames 150", "screen",
			"click m_grid_join/FriendListInfo(Clone) OnClickAccept", "frames 60",
			"click GuildCommonPopUpInfo(Clone) OnClickCallback", "frames 100",
			"click CommonDialog(Clone) OnClickOk", "frames 60",
			Menu, "frames 60", "click GuildMenuPopUpInfo(Clone)/m_master_menu/BtnMemberList OnClickBtn", "frames 150", "screen",
			"click m_grid/FriendListInfo(Clone)#2", "frames 60", "screen",
			"click ProfileInfo(Clone) OnClickClose", Menu, "frames 60", "click GuildMenuPopUpInfo(Clone)/m_master_menu/BtnProfile OnClickBtn", "frames 100",
			"click GuildProfileInfo(Clone) OnClickGuildManage", "frames 100",
			"click GuildEditInfo(Clone)/BtnMasterChange OnClickManage", "frames 100",
			"click GuildMasterChangeInfo(Clone)/m_grid/FriendListInfo(Clone)", "frames 60",
			"click CommonDialog(Clone) OnClickOk", "frames 100",
			"click CommonDialog(Clone) OnClickOk", "frames 200");
		Assert.Contains("GuildJoinedEditPopUpInfo(Clone)/m_grid_join/FriendListInfo(Clone)/m_name: 進化ユーザー", approve);
		Assert.Contains("GuildMemberListInfo(Clone)/m_member_num: 2 / 30", approve);
		Assert.Contains("PanelProfile/ProfileInfo(Clone)/m_my_id: 100000003", approve);
		Assert.Equal(server.User(100000003).uid, server.User(100000001).guild_info.master_uid);

		// the new master sees the guild and its history (a member's profile from it), edits its comment and policy and invites the third by ID
		string edit = second.Step("click SystemDialog(Clone) OnClickOk", "click FooterController/Home OnClickFooter", "frames 150", Guild, "frames 200", "screen",
			"click m_activity_list/GuildActivityInfo(Clone)#3 OnClickCallback", "frames 30", "screen", "click ProfileInfo(Clone) OnClickClose",
			"click GuildProfileInfo(Clone) OnClickGuildManage", "frames 100",
			"type GuildEditInfo(Clone)/m_input_guild_comment みんなで楽しく",
			"click GuildEditInfo(Clone)/m_guild_policy[2]",
			"click GuildEditInfo(Clone) OnClickOk", "frames 60", "click SystemDialog(Clone) OnClickOk", "frames 100",
			"click SystemDialog(Clone) OnClickOk", "frames 150", "screen",
			Menu, "frames 60", "click GuildMenuPopUpInfo(Clone)/m_master_menu/BtnScout OnClickBtn", "frames 100",
			"type GuildScoutInfo(Clone)/m_input_uid 100000002", "click GuildScoutInfo(Clone)/m_btn_ok OnClickSearch", "frames 100", "screen",
			"click GuildCommonPopUpInfo(Clone) OnClickCallback", "frames 100");
		Assert.Contains("GuildProfileInfo(Clone)/m_master_name: 進化ユーザー", edit);
		Assert.Contains("m_body: [00e600]進化ユーザー[-]さんがギルドに参加しました", edit);
		Assert.Contains("m_body: [00e600]進化ユーザー[-]さんがギルドマスターになりました", edit);
		// the history's first entry's member
		Assert.Contains("PanelProfile/ProfileInfo(Clone)/m_name: テストユーザー", edit);
		Assert.Contains("GuildProfileInfo(Clone)/m_guild_comment: みんなで楽しく", edit);
		Assert.Contains("GuildProfileInfo(Clone)/m_policy: がっつり", edit);
		Assert.Contains("m_scout_label: チュートリアル中 さんを", edit);
		Assert.Contains("labelMessage: 勧誘しました。", edit);

		// the third sees the invitation and refuses it
		string refuse = third.Step([.. PlayerRun.ToHome("100000002", "hero400pass"), Guild, "frames 200",
			"click GuildInitialMenuInfo(Clone)/BtnInvitationAccept OnClickInitialMenu", "frames 150", "screen",
			"click m_grid_recieve_invitation/GuildListInfo(Clone) OnClickReject", "frames 60",
			"click GuildCommonPopUpInfo(Clone) OnClickCallback", "frames 100"]);
		Assert.Contains("m_grid_recieve_invitation/GuildListInfo(Clone)/m_guild_name: テストギルド", refuse);
		Assert.Contains("m_scout_label: テストギルド さんからの", refuse);
		Assert.Null(server.User(100000002).guild_info);

		// the master cannot leave while another member is there; the first one can, and one member is left
		string stay = second.Step("click SystemDialog(Clone) OnClickOk", Menu, "frames 60", "click GuildMenuPopUpInfo(Clone)/m_master_menu/BtnMemberList OnClickBtn", "frames 150",
			"click m_grid/FriendListInfo(Clone)#2", "frames 60", "click SystemDialog(Clone) OnClickOk", "frames 100");
		Assert.Contains("labelMessage: ギルドマスターを譲ってから退団してください。", stay);
		string leave = first.Step(Menu, "frames 60", "click GuildMenuPopUpInfo(Clone)/m_member_menu/BtnMemberList OnClickBtn", "frames 150",
			"click m_grid/FriendListInfo(Clone)", "frames 60", "click SystemDialog(Clone) OnClickOk", "frames 100",
			"click SystemDialog(Clone) OnClickOk", "frames 200");
		Assert.Contains("click InMenuObject/DispRoot/GuildTopDispInfo(Clone)/PanelMain/GuildInitialMenuInfo(Clone) OnClickGuildCreate", leave);
		string left = second.Step(Menu, "frames 60", "click GuildMenuPopUpInfo(Clone)/m_master_menu/BtnProfile OnClickBtn", "frames 100", Menu, "frames 60",
			"click GuildMenuPopUpInfo(Clone)/m_master_menu/BtnMemberList OnClickBtn", "frames 150", "click GuildTopDispInfo(Clone) OnClickLobiChat");
		Assert.Contains("GuildMemberListInfo(Clone)/m_member_num: 1 / 30", left);
		// the guild's chat is the Lobi SDK's, not here
		Assert.Contains("Lobi is not available", left);
		Assert.Null(server.User(100000001).guild_info);
	}

	/// <summary>The data set's guild (its master 100000004, its member 100000005): the member, at the guild's screen, sees the history and a
	/// member's profile from it; the master edits the name and a play time and hands the guild over, and the member's screen follows: the
	/// edited name, the member as master, the history's new lines.</summary>
	[Fact]
	public void AMembersScreenFollowsTheMastersEditAndHandOver()
	{
		using var server = StandInServer.Start();
		using var master = new PlayerRun.Session(server);
		using var member = new PlayerRun.Session(server);
		string history = member.Step([.. PlayerRun.ToHome("100000005", "random500pass"), Guild, "frames 200",
			"click m_activity_list/GuildActivityInfo(Clone)#2 OnClickCallback", "frames 30", "screen", "click ProfileInfo(Clone) OnClickClose", "frames 30"]);
		Assert.Contains("m_body: [00e600]ランダム5[-]さんがギルドに参加しました", history);
		Assert.Contains("PanelProfile/ProfileInfo(Clone)/m_name: ランダム4", history);

		string edit = master.Step([.. PlayerRun.ToHome("100000004", "random400pass"), Guild, "frames 200", "screen",
			"click GuildProfileInfo(Clone) OnClickGuildManage", "frames 100",
			"type GuildEditInfo(Clone)/m_input_guild_name 騎士団二",
			"click GuildEditInfo(Clone)/m_playtime[1]",
			"click GuildEditInfo(Clone) OnClickOk", "frames 60", "click SystemDialog(Clone) OnClickOk", "frames 100",
			"click SystemDialog(Clone) OnClickOk", "frames 150",
			"click GuildProfileInfo(Clone) OnClickGuildManage", "frames 100",
			"click GuildEditInfo(Clone)/BtnMasterChange OnClickManage", "frames 100",
			"click GuildMasterChangeInfo(Clone)/m_grid/FriendListInfo(Clone)", "frames 60",
			"click CommonDialog(Clone) OnClickOk", "frames 100",
			"click CommonDialog(Clone) OnClickOk", "frames 200"]);
		Assert.Contains("m_body: [00e600]ランダム4[-]さんがギルドを設立しました", edit);
		Assert.Equal((false, true), (server.User(100000004).guild_info.is_play_time_2, server.User(100000004).guild_info.is_play_time_3));

		string follow = member.Step("frames 100");
		Assert.Contains("GuildProfileInfo(Clone)/m_guild_name: 騎士団二", follow);
		Assert.Contains("GuildProfileInfo(Clone)/m_master_name: ランダム5", follow);
		Assert.Contains("m_body: [00e600]ランダム5[-]さんがギルドマスターになりました", follow);
	}

	/// <summary>The data set's guild's master expels its member, who is at the guild's screen: the member is told and sees the guild menu.</summary>
	[Fact]
	public void AnExpelledMemberIsTold()
	{
		using var server = StandInServer.Start();
		using var master = new PlayerRun.Session(server);
		using var member = new PlayerRun.Session(server);
		// the member waits with the guild menu open (the screen's reloads paused, the last one answered), then closes it
		member.Step([.. PlayerRun.ToHome("100000005", "random500pass"), Guild, "frames 200", Menu, "frames 200"]);
		string expel = master.Step([.. PlayerRun.ToHome("100000004", "random400pass"), Guild, "frames 200",
			"click GuildProfileInfo(Clone) OnClickGuildManage", "frames 100",
			"click GuildEditInfo(Clone)/BtnMemberManage OnClickManage", "frames 100",
			"click GuildMemberManageInfo(Clone)/m_grid/FriendListInfo(Clone)", "frames 60", "screen",
			"click CommonDialog(Clone) OnClickOk", "frames 100"]);
		Assert.Contains("ランダム5を\n除名しました", expel);
		string told = member.Step("click GuildMenuPopUpInfo(Clone) OnClickClose", "frames 100", "screen", "click SystemDialog(Clone) OnClickOk", "frames 100");
		Assert.Contains("labelMessage: " + Message.GetMessageDesc(eMessageCode.GuildNotJoined).message, told);
		Assert.Contains("GuildInitialMenuInfo(Clone) OnClickGuildCreate", told);
	}

	/// <summary>The data set's guild is of the data set's accounts and is found by its name; a change (a join) moves its date and its
	/// history's, which the client compares to decide a reload, to the change's.</summary>
	[Fact]
	public void TheDataSetsGuildIsOfAccountsAndItsDateMovesWithEachChange()
	{
		using var server = StandInServer.Start();
		var client = new Client(server);
		GuildInfo guild = Assert.Single(client.Call<HttpGuildSearchRes>("guild/search", new HttpGuildSearchReq { guild_name = "騎士" }).guild_list);
		Assert.Equal(new[] { "ランダム4", "ランダム5" }, guild.guild_member_list.Select(m =>
			client.Call<HttpOtherUserProfileRes>("user/other_user_profile", new HttpOtherUserProfileReq { uid = m.uid }).other_user_info.name));
		Assert.Equal(0, client.Call<HttpGuildJoinRes>("guild/join", new HttpGuildJoinReq { guild_data_id = guild.guild_data_id }).result);
		long date = client.Call<HttpGuildDataRes>("guild/guild_data", new HttpGuildDataReq { guild_data_id = guild.guild_data_id }).guild_info.last_gained_date;
		ActivityHistoryInfo history = client.Call<HttpGuildActivityHistoryRes>("guild/activity_history", new HttpGuildActivityHistoryReq { guild_data_id = guild.guild_data_id }).activity_history_info;
		Assert.True(date > guild.last_gained_date);
		Assert.Equal((date, date), (history.last_gained_date, history.activity_history_list[0].create_date));
	}

	/// <summary>A device on the web API without a screen: registers a new user and sends requests as the client does.</summary>
	sealed class Client
	{
		readonly System.Net.Http.HttpClient m_http = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { CookieContainer = new System.Net.CookieContainer() });
		readonly string m_url;
		readonly string m_key = ApePlugin.LoginInterface.HttpLoginToken;
		public readonly int uid;

		public Client(StandInServer server)
		{
			m_url = server.Url + "/";
			HttpLoginRes login = Call<HttpLoginRes>("login/register", new HttpLoginReq { uuid = System.Guid.NewGuid().ToString() });
			(m_key, uid) = (login.token, int.Parse(login.ex_id_encrypted));
		}

		public T Call<T>(string path, WebAPIRequestBase req) where T : WebAPIResponseBase
		{
			var form = new System.Net.Http.FormUrlEncodedContent(new Dictionary<string, string> { { "value", req.GetSendData(m_key) } });
			string text = m_http.PostAsync(m_url + path, form).Result.Content.ReadAsStringAsync().Result;
			return (T)WebAPIDataParser.ExecParse(new HttpResponse { m_text = text, m_secret_key = m_key, m_status = eHttpStatus.Ok }, typeof(T));
		}
	}

	[Fact]
	public void OnlyTheMasterManagesAGuildAndAFullGuildTakesNoOneMore()
	{
		using var server = StandInServer.Start();
		var master = new Client(server);
		int id = master.Call<HttpCreateGuildRes>("guild/create", new HttpCreateGuildReq { guild_name = "満員ギルド" }).guild_info.guild_data_id;
		var open = new HttpUpdateGuildReq { guild_data_id = id, guild_name = "満員ギルド", guild_comment = "", is_auto_accept = true };
		Assert.True(master.Call<HttpUpdateGuildRes>("guild/update", open).guild_info.is_auto_accept);
		var join = new HttpGuildJoinReq { guild_data_id = id };

		// a member who is not the master may not expel, hand over, edit or approve
		var member = new Client(server);
		Assert.Equal(2, member.Call<HttpGuildJoinRes>("guild/join", join).guild_info.guild_member_list.Length);
		foreach (var (path, req) in new (string, WebAPIRequestBase)[] {
			("guild/expel", new HttpExpelReq { guild_data_id = id, uid = master.uid }),
			("guild/master_change", new HttpMasterChangeReq { guild_data_id = id, new_master_uid = member.uid }),
			("guild/update", open),
			("guild/join_request_approval", new HttpGuildJoinApprovalReq { guild_data_id = id, uid = member.uid }) })
		{
			WebAPIResponseBase refused = member.Call<WebAPIResponseBase>(path, req);
			Assert.Equal((GameApi.GuildRefused, "ギルドマスターではありません。"), (refused.result, refused.err_msg));
		}
		var data = new HttpGuildDataReq { guild_data_id = id };
		GuildInfo guild = member.Call<HttpGuildDataRes>("guild/guild_data", data).guild_info;
		Assert.Equal((master.uid, 2), (guild.master_uid, guild.guild_member_list.Length));

		// the master expels the member (not itself)
		Assert.Equal("対象のメンバーが見つかりませんでした。", master.Call<WebAPIResponseBase>("guild/expel", new HttpExpelReq { guild_data_id = id, uid = master.uid }).err_msg);
		Assert.Single(master.Call<HttpExpelRes>("guild/expel", new HttpExpelReq { guild_data_id = id, uid = member.uid }).guild_member_list);

		// thirty members, then neither a join, a request nor an accepted invitation
		for (int i = 1; i < 30; i++) Assert.Equal(0, new Client(server).Call<HttpGuildJoinRes>("guild/join", join).result);
		var late = new Client(server);
		Assert.Equal("ギルドの人数が上限に達しています。", late.Call<WebAPIResponseBase>("guild/join", join).err_msg);
		Assert.Equal("ギルドの人数が上限に達しています。", late.Call<WebAPIResponseBase>("guild/join_request", join).err_msg);
		Assert.Single(master.Call<HttpGuildInvitationRes>("guild/invitation", new HttpGuildInvitationReq { guild_data_id = id, uid = late.uid }).invitation_list);
		Assert.Equal("ギルドの人数が上限に達しています。", late.Call<WebAPIResponseBase>("guild/invitation_approval", new HttpGuildInvitationApprovalReq { guild_data_id = id }).err_msg);
		Assert.Equal(30, master.Call<HttpGuildDataRes>("guild/guild_data", data).guild_info.guild_member_list.Length);
		Assert.Equal(0, late.Call<HttpGetJoinedGuildRes>("guild/get_joined_guild_id", new HttpGetJoinedGuildReq { uid = late.uid }).guild_data_id);
	}
}
