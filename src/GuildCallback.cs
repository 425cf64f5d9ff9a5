// ギルドリストの項目を押した時
public delegate void GuildCallback(GuildInfo guild_info);
