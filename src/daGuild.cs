/// <summary>
/// GuildActivityHistory pairs a history id with its text. daGuild looks one up by id with a linear
/// scan that returns the first match or null when none matches.
/// </summary>
public class GuildActivityHistory
{
	//ギルド履歴のID
	public int guild_activity_history_mst_id = int.MinValue;
	//ギルド履歴の達成時に送られる文章
	public string base_string;
}

public class daGuild : WebAPIResponseBase
{
	/// GuildActivityHistory : ギルド履歴リスト
	public GuildActivityHistory[] guild_activity_history_list;

	//idで維持する文字列を取得
	public GuildActivityHistory GetActivityHistory(int guild_activity_history_mst_id)
	{
		foreach (var history in guild_activity_history_list)
		{
			if (history.guild_activity_history_mst_id == guild_activity_history_mst_id)
			{
				return history;
			}
		}

		return null;
	}
}
