// Stand-in game server: the guild endpoints (guild/*). The guilds live in memory; a user's own guild is
// also kept on the user (daUser.guild_info, which game_data/user hands back).
public partial class GameApi
{
	// ギルドの人数上限
	const int GuildCapacity = 30;

	readonly List<GuildInfo> m_guilds = new List<GuildInfo>();

	// 所属ギルドのデータID (未所属なら0)
	WebAPIResponseBase GetJoinedGuildId(HttpGetJoinedGuildReq req)
	{
		HttpGetJoinedGuildRes res = new HttpGetJoinedGuildRes();
		GuildInfo guild = m_guilds.Find(g => g.guild_member_list.Any(m => m.uid == req.uid));
		res.guild_data_id = guild != null ? guild.guild_data_id : 0;
		return res;
	}

	// ギルドを作り、作った人をマスターにする
	WebAPIResponseBase CreateGuild(Account account, HttpCreateGuildReq req)
	{
		GuildInfo guild = new GuildInfo();
		guild.guild_data_id = m_guilds.Count + 1;
		guild.guild_name = req.guild_name;
		guild.guild_comment = string.Empty;
		guild.guild_member_list = new[] { Member(account.user) };
		guild.capacity = GuildCapacity;
		guild.master_uid = account.user.uid;
		guild.last_gained_date = 0;
		m_guilds.Add(guild);
		account.user.guild_info = guild;

		HttpCreateGuildRes res = new HttpCreateGuildRes();
		res.guild_info = guild;
		return res;
	}

	// ギルドの情報 (参加申請・招待は無し)
	WebAPIResponseBase GuildData(HttpGuildDataReq req)
	{
		HttpGuildDataRes res = new HttpGuildDataRes();
		res.guild_info = m_guilds.Find(g => g.guild_data_id == req.guild_data_id);
		res.join_request_list = new FriendInfo[0];
		res.invitation_list = new FriendInfo[0];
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
