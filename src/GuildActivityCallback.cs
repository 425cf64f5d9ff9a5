// ギルド活動履歴の項目を押した時
public delegate void GuildActivityCallback(ActivityHistory activity_history);
