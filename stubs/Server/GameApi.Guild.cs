// Stand-in game server: the guild endpoints (guild/*) and a member's profile (user/other_user_profile). The guilds
// (Data/guild.json's, then the ones made with guild/create) live in memory with their join requests, invitations and
// activity history; a user's own guild is also kept on the user (daUser.guild_info, which game_data/user hands back).
public partial class GameApi
{
	// ギルドの人数上限
	const int GuildCapacity = 30;

	// ギルドの操作を断る時の result. クライアントは err_msg をそのままダイアログに出す (DataShiftFailed と同じ扱い)
	public const int GuildRefused = 2;

	// 活動履歴のマスタID (Data/guild_activity_history.json の文)
	enum eActivity { Create = 1, Join, Leave, MasterChange, Update, Expel }

	// サーバーが持つギルド: 情報と、参加申請・招待中のユーザー(uid)、活動履歴 (新しい順)
	class Guild
	{
		public GuildInfo info;
		public List<int> join_requests = new List<int>();
		public List<int> invitations = new List<int>();
		public List<ActivityHistory> history = new List<ActivityHistory>();
	}

	// Data/guild.json の各ギルドの活動履歴 (新しい順)
	class GuildHistoryData
	{
		public ActivityHistoryInfo[] guild_list;
	}

	List<Guild> m_guilds;

	List<Guild> Guilds
	{
		get { return m_guilds ??= DataGuilds(); }
	}

	// データのギルド: メンバーと履歴の人はデータのアカウント (uid) で、その情報はアカウントから
	List<Guild> DataGuilds()
	{
		ActivityHistoryInfo[] histories = m_data.LoadData<GuildHistoryData>("guild.json").guild_list;
		return m_data.LoadData<HttpGuildSearchRes>("guild.json").guild_list.Select((info, i) =>
		{
			info.guild_member_list = info.guild_member_list.Select(m => Member(m_data.FindUid(m.uid).user)).ToArray();
			Array.ForEach(info.guild_member_list, m => m_data.FindUid(m.uid).user.guild_info = info);
			Array.ForEach(histories[i].activity_history_list, h => h.user_data = Member(m_data.FindUid(h.user_data.uid).user));
			return new Guild { info = info, history = histories[i].activity_history_list.ToList() };
		}).ToList();
	}

	Guild FindGuild(int guild_data_id)
	{
		return Guilds.Find(g => g.info.guild_data_id == guild_data_id);
	}

	Guild JoinedGuild(int uid)
	{
		return Guilds.Find(g => g.info.guild_member_list.Any(m => m.uid == uid));
	}

	// そのユーザーが申請中 (招待されている) ギルド
	GuildInfo[] GuildsOf(int uid, Func<Guild, List<int>> list)
	{
		return Guilds.Where(g => list(g).Contains(uid)).Select(g => g.info).ToArray();
	}

	FriendInfo[] Members(List<int> uids)
	{
		return uids.Select(uid => Member(m_data.FindUid(uid).user)).ToArray();
	}

	static WebAPIResponseBase GuildRefuse(string message)
	{
		WebAPIResponseBase res = new WebAPIResponseBase();
		res.result = GuildRefused;
		res.err_msg = message;
		return res;
	}

	// マスターだけができる操作: ギルドが無いか、マスターでなければ断りの文
	string MasterOnly(Guild guild, Account account)
	{
		return guild == null ? "対象のギルドが見つかりませんでした。" : guild.info.master_uid != account.user.uid ? "ギルドマスターではありません。" : null;
	}

	// 加入できないわけ (加入できるなら null)
	string CannotJoin(Guild guild, daUser user)
	{
		return guild == null ? "対象のギルドが見つかりませんでした。"
			: JoinedGuild(user.uid) != null ? "既にギルドに所属しています。"
			: guild.info.guild_member_list.Length >= guild.info.capacity ? "ギルドの人数が上限に達しています。" : null;
	}

	// ギルドの変更はどれも履歴に残り、ギルドとその履歴の日付 (クライアントが再読込を決める) はその時になる
	void History(Guild guild, eActivity id, daUser user, string param_1 = null)
	{
		ActivityHistory history = new ActivityHistory();
		history.guild_activity_history_mst_id = (int)id;
		history.activity_history_param_1 = param_1;
		history.create_date = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		history.user_data = Member(user);
		guild.history.Insert(0, history);
		guild.info.last_gained_date = history.create_date;
	}

	// 加入: 他のギルドへの申請と、このギルドからの招待は無くなる
	void AddMember(Guild guild, daUser user)
	{
		guild.info.guild_member_list = guild.info.guild_member_list.Append(Member(user)).ToArray();
		user.guild_info = guild.info;
		Guilds.ForEach(g => g.join_requests.Remove(user.uid));
		guild.invitations.Remove(user.uid);
		History(guild, eActivity.Join, user);
	}

	void RemoveMember(Guild guild, int uid)
	{
		guild.info.guild_member_list = guild.info.guild_member_list.Where(m => m.uid != uid).ToArray();
		m_data.FindUid(uid).user.guild_info = null;
	}

	// 所属ギルドのデータID (未所属なら0)
	WebAPIResponseBase GetJoinedGuildId(HttpGetJoinedGuildReq req)
	{
		HttpGetJoinedGuildRes res = new HttpGetJoinedGuildRes();
		res.guild_data_id = JoinedGuild(req.uid)?.info.guild_data_id ?? 0;
		return res;
	}

	WebAPIResponseBase IsJoinedGuild(HttpIsJoinedGuildReq req)
	{
		HttpIsJoinedGuildRes res = new HttpIsJoinedGuildRes();
		res.is_joined = JoinedGuild(req.uid)?.info.guild_data_id == req.guild_data_id;
		return res;
	}

	// ギルドを作り、作った人をマスターにする. 同じ名前のギルドがあれば断る
	WebAPIResponseBase CreateGuild(Account account, HttpCreateGuildReq req)
	{
		if (Guilds.Any(g => g.info.guild_name == req.guild_name))
		{
			return GuildRefuse("そのギルド名は既に使われています。");
		}
		if (JoinedGuild(account.user.uid) != null)
		{
			return GuildRefuse("既にギルドに所属しています。");
		}
		Guild guild = new Guild();
		guild.info = new GuildInfo();
		guild.info.guild_data_id = Guilds.Max(g => g.info.guild_data_id) + 1;
		guild.info.guild_name = req.guild_name;
		guild.info.guild_comment = string.Empty;
		guild.info.guild_member_list = new FriendInfo[0];
		guild.info.capacity = GuildCapacity;
		guild.info.master_uid = account.user.uid;
		Guilds.Add(guild);
		AddMember(guild, account.user);
		guild.history[0].guild_activity_history_mst_id = (int)eActivity.Create;

		HttpCreateGuildRes res = new HttpCreateGuildRes();
		res.guild_info = guild.info;
		return res;
	}

	// ギルドの情報と、参加申請中・招待中のユーザー
	WebAPIResponseBase GuildData(HttpGuildDataReq req)
	{
		Guild guild = FindGuild(req.guild_data_id);
		if (guild == null)
		{
			return GuildRefuse("対象のギルドが見つかりませんでした。");
		}
		HttpGuildDataRes res = new HttpGuildDataRes();
		res.guild_info = guild.info;
		res.join_request_list = Members(guild.join_requests);
		res.invitation_list = Members(guild.invitations);
		return res;
	}

	// 名前 (を含む)、方針 (どれかに印があればそのどれか)、活動時間 (同じく)、自動承認 (印があれば自動承認のギルドだけ) で探す.
	// 方針 (三つのどれでもないもの) ・活動時間を決めていないギルドはそれでは絞らない
	WebAPIResponseBase SearchGuild(HttpGuildSearchReq req)
	{
		bool[] policy = { req.is_guild_policy_type_1, req.is_guild_policy_type_2, req.is_guild_policy_type_3 };
		bool[] time = { req.is_play_time_1, req.is_play_time_2, req.is_play_time_3 };
		HttpGuildSearchRes res = new HttpGuildSearchRes();
		res.guild_list = Guilds.Select(g => g.info).Where(g => g.guild_name.Contains(req.guild_name ?? "")
			&& (!policy.Contains(true) || g.guild_policy_type is < eGuildPolicy.Policy_1 or > eGuildPolicy.Policy_3 || policy[(int)g.guild_policy_type])
			&& (!time.Contains(true) || !(g.is_play_time_1 || g.is_play_time_2 || g.is_play_time_3)
				|| time[0] && g.is_play_time_1 || time[1] && g.is_play_time_2 || time[2] && g.is_play_time_3)
			&& (!req.is_auto_accept || g.is_auto_accept)).ToArray();
		return res;
	}

	// おすすめ: そのユーザーが入れる (自分のでなく、満員でない) ギルド
	WebAPIResponseBase RecommendGuild(HttpGuildRecomendSearchReq req)
	{
		HttpGuildRecomendSearchRes res = new HttpGuildRecomendSearchRes();
		res.guild_list = Guilds.Select(g => g.info).Where(g => g.guild_member_list.Length < g.capacity && g.guild_member_list.All(m => m.uid != req.uid)).ToArray();
		return res;
	}

	WebAPIResponseBase JoinRequest(Account account, HttpGuildJoinReq req)
	{
		Guild guild = FindGuild(req.guild_data_id);
		string refused = CannotJoin(guild, account.user) ?? (guild.join_requests.Contains(account.user.uid) ? "既に参加申請しています。" : null);
		if (refused != null)
		{
			return GuildRefuse(refused);
		}
		guild.join_requests.Add(account.user.uid);
		HttpGuildJoinRequestRes res = new HttpGuildJoinRequestRes();
		res.join_request_guild_list = GuildsOf(account.user.uid, g => g.join_requests);
		return res;
	}

	// 自動承認のギルドへの加入
	WebAPIResponseBase JoinGuild(Account account, HttpGuildJoinReq req)
	{
		Guild guild = FindGuild(req.guild_data_id);
		string refused = CannotJoin(guild, account.user) ?? (!guild.info.is_auto_accept ? "このギルドへは参加申請が必要です。" : null);
		if (refused != null)
		{
			return GuildRefuse(refused);
		}
		AddMember(guild, account.user);
		HttpGuildJoinRes res = new HttpGuildJoinRes();
		res.guild_info = guild.info;
		return res;
	}

	WebAPIResponseBase JoinRequestCancel(Account account, HttpGuildJoinRequestCancelReq req)
	{
		FindGuild(req.guild_data_id)?.join_requests.Remove(account.user.uid);
		HttpGuildJoinRequestCancelRes res = new HttpGuildJoinRequestCancelRes();
		res.join_request_guild_list = GuildsOf(account.user.uid, g => g.join_requests);
		return res;
	}

	// マスターが参加申請を承認する
	WebAPIResponseBase JoinApproval(Account account, HttpGuildJoinApprovalReq req)
	{
		Guild guild = FindGuild(req.guild_data_id);
		Account applicant = m_data.FindUid(req.uid);
		string refused = MasterOnly(guild, account) ?? (applicant == null || !guild.join_requests.Contains(req.uid) ? "参加申請が見つかりませんでした。" : CannotJoin(guild, applicant.user));
		if (refused != null)
		{
			return GuildRefuse(refused);
		}
		AddMember(guild, applicant.user);
		HttpGuildJoinApprovalRes res = new HttpGuildJoinApprovalRes();
		res.guild_info = guild.info;
		res.join_request_list = Members(guild.join_requests);
		res.invitation_list = Members(guild.invitations);
		return res;
	}

	WebAPIResponseBase JoinRefuse(Account account, HttpGuildJoinRefuseReq req)
	{
		Guild guild = FindGuild(req.guild_data_id);
		string refused = MasterOnly(guild, account);
		if (refused != null)
		{
			return GuildRefuse(refused);
		}
		guild.join_requests.Remove(req.uid);
		HttpGuildJoinRefuseRes res = new HttpGuildJoinRefuseRes();
		res.join_request_list = Members(guild.join_requests);
		res.invitation_list = Members(guild.invitations);
		return res;
	}

	// マスターがユーザーを招待する
	WebAPIResponseBase Invitation(Account account, HttpGuildInvitationReq req)
	{
		Guild guild = FindGuild(req.guild_data_id);
		Account invited = m_data.FindUid(req.uid);
		string refused = MasterOnly(guild, account) ?? (invited == null ? "対象のユーザーが見つかりませんでした。"
			: JoinedGuild(req.uid) != null ? "既にギルドに所属しています。" : guild.invitations.Contains(req.uid) ? "既に招待しています。" : null);
		if (refused != null)
		{
			return GuildRefuse(refused);
		}
		guild.invitations.Add(req.uid);
		HttpGuildInvitationRes res = new HttpGuildInvitationRes();
		res.invitation_list = Members(guild.invitations);
		return res;
	}

	WebAPIResponseBase InvitationCancel(Account account, HttpGuildInvitationCancelReq req)
	{
		Guild guild = FindGuild(req.guild_data_id);
		string refused = MasterOnly(guild, account);
		if (refused != null)
		{
			return GuildRefuse(refused);
		}
		guild.invitations.Remove(req.uid);
		HttpGuildInvitationCancelRes res = new HttpGuildInvitationCancelRes();
		res.invitation_list = Members(guild.invitations);
		return res;
	}

	// 招待されたユーザーが受ける
	WebAPIResponseBase InvitationApproval(Account account, HttpGuildInvitationApprovalReq req)
	{
		Guild guild = FindGuild(req.guild_data_id);
		string refused = guild == null || !guild.invitations.Contains(account.user.uid) ? "招待が見つかりませんでした。" : CannotJoin(guild, account.user);
		if (refused != null)
		{
			return GuildRefuse(refused);
		}
		AddMember(guild, account.user);
		HttpGuildInvitationApprovalRes res = new HttpGuildInvitationApprovalRes();
		res.guild_info = guild.info;
		return res;
	}

	WebAPIResponseBase InvitationRefuse(Account account, HttpGuildInvitationRefuseReq req)
	{
		FindGuild(req.guild_data_id)?.invitations.Remove(account.user.uid);
		HttpGuildInvitationRefuseRes res = new HttpGuildInvitationRefuseRes();
		res.invitation_guild_list = GuildsOf(account.user.uid, g => g.invitations);
		return res;
	}

	WebAPIResponseBase JoinRequestInvitationGuildList(Account account)
	{
		HttpJoinRequestInvitationGuildListRes res = new HttpJoinRequestInvitationGuildListRes();
		res.join_request_guild_list = GuildsOf(account.user.uid, g => g.join_requests);
		res.invitation_guild_list = GuildsOf(account.user.uid, g => g.invitations);
		return res;
	}

	// マスターがギルドの名前・コメント・方針・活動時間・自動承認を変える (名前は他のギルドと重ならないこと)
	WebAPIResponseBase UpdateGuild(Account account, HttpUpdateGuildReq req)
	{
		Guild guild = FindGuild(req.guild_data_id);
		string refused = MasterOnly(guild, account) ?? (Guilds.Any(g => g != guild && g.info.guild_name == req.guild_name) ? "そのギルド名は既に使われています。" : null);
		if (refused != null)
		{
			return GuildRefuse(refused);
		}
		guild.info.guild_name = req.guild_name;
		guild.info.guild_comment = req.guild_comment;
		guild.info.guild_policy_type = req.guild_policy_type;
		guild.info.is_auto_accept = req.is_auto_accept;
		guild.info.is_play_time_1 = req.is_play_time_1;
		guild.info.is_play_time_2 = req.is_play_time_2;
		guild.info.is_play_time_3 = req.is_play_time_3;
		History(guild, eActivity.Update, account.user);
		HttpUpdateGuildRes res = new HttpUpdateGuildRes();
		res.guild_info = guild.info;
		return res;
	}

	// マスターがメンバー (自分以外) を除名する
	WebAPIResponseBase Expel(Account account, HttpExpelReq req)
	{
		Guild guild = FindGuild(req.guild_data_id);
		string refused = MasterOnly(guild, account) ?? (req.uid == account.user.uid || guild.info.guild_member_list.All(m => m.uid != req.uid) ? "対象のメンバーが見つかりませんでした。" : null);
		if (refused != null)
		{
			return GuildRefuse(refused);
		}
		History(guild, eActivity.Expel, account.user, guild.info.guild_member_list.First(m => m.uid == req.uid).name);
		RemoveMember(guild, req.uid);
		HttpExpelRes res = new HttpExpelRes();
		res.guild_member_list = guild.info.guild_member_list;
		return res;
	}

	// マスターが他のメンバーにマスターを譲る
	WebAPIResponseBase MasterChange(Account account, HttpMasterChangeReq req)
	{
		Guild guild = FindGuild(req.guild_data_id);
		string refused = MasterOnly(guild, account) ?? (guild.info.guild_member_list.All(m => m.uid != req.new_master_uid) ? "対象のメンバーが見つかりませんでした。" : null);
		if (refused != null)
		{
			return GuildRefuse(refused);
		}
		guild.info.master_uid = req.new_master_uid;
		History(guild, eActivity.MasterChange, m_data.FindUid(req.new_master_uid).user);
		return new HttpMasterChangeRes();
	}

	// 退団. マスターは他のメンバーがいる間は退団できない; 最後の一人が抜けたギルドは無くなる
	WebAPIResponseBase LeaveGuild(Account account, HttpGuildLeaveReq req)
	{
		Guild guild = FindGuild(req.guild_data_id);
		string refused = guild == null || guild.info.guild_member_list.All(m => m.uid != account.user.uid) ? "ギルドに所属していません。"
			: guild.info.master_uid == account.user.uid && guild.info.guild_member_list.Length > 1 ? "ギルドマスターを譲ってから退団してください。" : null;
		if (refused != null)
		{
			return GuildRefuse(refused);
		}
		RemoveMember(guild, account.user.uid);
		History(guild, eActivity.Leave, account.user);
		if (guild.info.guild_member_list.Length == 0)
		{
			Guilds.Remove(guild);
		}
		return new HttpGuildLeaveRes();
	}

	WebAPIResponseBase GuildActivityHistory(HttpGuildActivityHistoryReq req)
	{
		Guild guild = FindGuild(req.guild_data_id);
		if (guild == null)
		{
			return GuildRefuse("対象のギルドが見つかりませんでした。");
		}
		HttpGuildActivityHistoryRes res = new HttpGuildActivityHistoryRes();
		res.activity_history_info = new ActivityHistoryInfo();
		res.activity_history_info.activity_history_list = guild.history.ToArray();
		res.activity_history_info.last_gained_date = guild.info.last_gained_date;
		return res;
	}

	// 他のユーザーのプロフィール
	WebAPIResponseBase OtherUserProfile(HttpOtherUserProfileReq req)
	{
		Account other = m_data.FindUid(req.uid);
		if (other == null)
		{
			return GuildRefuse("対象のユーザーが見つかりませんでした。");
		}
		HttpOtherUserProfileRes res = new HttpOtherUserProfileRes();
		res.other_user_info = Member(other.user);
		return res;
	}

	// メンバーとしてのユーザー
	static FriendInfo Member(daUser user)
	{
		FriendInfo member = new FriendInfo();
		member.uid = user.uid;
		member.my_id = user.my_id;
		member.name = user.name;
		member.level = user.level;
		member.comment = user.comment;
		member.play_time_1 = user.play_time_1;
		member.play_time_2 = user.play_time_2;
		member.play_time_3 = user.play_time_3;
		member.last_play = 0;
		member.share_unit = user.unit_info?.FirstOrDefault(u => u.unit_player_data_id == user.main_unit_player_data_id);
		member.current_emblem_mst_id = user.current_emblem_mst_id;
		return member;
	}
}
