/// <summary>
/// Server records of guild activity: ActivityHistoryInfo holds the latest received time and a list
/// of ActivityHistory entries, each with an activity master id, five string parameters, a creation
/// time and the acting user.
/// </summary>
public class ActivityHistoryInfo
{
    // ギルドの活動情報
    public ActivityHistory[] activity_history_list;

    // 最終受注日時
    public long last_gained_date = long.MinValue;
}

public class ActivityHistory
{

    // ギルド活動ID
    public int guild_activity_history_mst_id = int.MinValue;

    // ギルド活動のパラメーター１
    public string activity_history_param_1;

    // ギルド活動のパラメーター２
    public string activity_history_param_2;

    // ギルド活動のパラメーター３
    public string activity_history_param_3;

    // ギルド活動のパラメーター４
    public string activity_history_param_4;

    // ギルド活動のパラメーター５
    public string activity_history_param_5;

    // 発生時間
    public long create_date = long.MinValue;

    // ユーザーの情報
    public FriendInfo user_data;
}
