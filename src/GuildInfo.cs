/// <summary>
/// Guild data from the server: id, name, comment, member list, join policy, capacity, master user
/// id, last activity time, three activity time flags and auto-accept; IsMaster checks a user
/// against the member list and master id.
/// </summary>
public class GuildInfo
{
    // ギルドID
    public int guild_data_id = int.MinValue;

    // ギルド名
    public string guild_name;

    // ギルドメッセージ
    public string guild_comment;

    // ギルドメンバー
    public FriendInfo[] guild_member_list;

    // ギルドの参加制限
    public eGuildPolicy guild_policy_type = eGuildPolicy.None;

    // ギルド上限
    public int capacity = int.MinValue;

    // マスターのユーザーID
    public int master_uid = int.MinValue;

    // 活動報告欄
    public long last_gained_date = long.MinValue;

    // 活動報告時間０：００
    public bool is_play_time_1 = false;

    // 活動報告時間１２：００
    public bool is_play_time_2 = false;

    // 活動報告時間１８：００
    public bool is_play_time_3 = false;


    public bool is_auto_accept;

    /// <summary>
    /// True only when uid is in guild_member_list and equals master_uid, so a master missing from
    /// the list gives false; the list must be non-null for foreach.
    /// </summary>
    public bool IsMaster( int uid )
    {
        foreach( FriendInfo user_info in guild_member_list )
        {
            if( user_info.uid == uid && user_info.uid == master_uid  )
            {
                return true;
            }
        }
        return false;
    }
}
