/// <summary>
/// One row of the guild activity log. Create adds the prefab under a parent and calls Setting,
/// which formats the creation time and fills in the history template. Setting also stores the
/// callback that OnClickCallback invokes with this row's history.
/// </summary>
public class GuildActivityInfo : UnityEngine.MonoBehaviour {
    public UILabel m_update_date;
    public UILabel m_body;
    private ActivityHistory m_activity_history;
    /// <summary>
    /// Stays -1 unless Setting finds a template, and then holds the length of the text without
    /// colour tags.
    /// </summary>
    public int m_text_length = -1;
    private GuildActivityCallback m_callback;

    public static GuildActivityInfo Create(ActivityHistory activity_history, UnityEngine.GameObject parent, GuildActivityCallback callback = null) {
        UnityEngine.GameObject prefab = Resources.Load("2D/Prefab/guild/GuildActivityInfo") as UnityEngine.GameObject;
        UnityEngine.GameObject gameObject = NGUITools.AddChild(parent, prefab);
        GuildActivityInfo component = gameObject.GetComponent<GuildActivityInfo>();
        component.Setting(activity_history, callback);
        return component;
    }

    public void Setting(ActivityHistory activity_history, GuildActivityCallback callback) {
        m_callback = callback;
        m_activity_history = activity_history;
        // The Unix creation time is shown as year/month/day and 24-hour time.
        m_update_date.text = TimeUtil.GetDateFromUnixtime(activity_history.create_date).ToString("yyyy/MM/dd HH:mm:ss");
        string body = string.Empty;
        GuildActivityHistory activityHistory = DataManager.guild.GetActivityHistory(activity_history.guild_activity_history_mst_id);
        // When no template is found the body is empty and m_text_length keeps its earlier value.
        if (activityHistory != null) {
            body = activityHistory.base_string;
            // Fills the placeholders using NGUI colour tags: the two parameters in yellow and the
            // user name in green, with "[-]" ending each colour.
            body = body.Replace("%1%", "[ffff00]" + activity_history.activity_history_param_1 + "[-]").Replace("%2%", "[ffff00]" + activity_history.activity_history_param_2 + "[-]").Replace("%USER%", "[00e600]" + activity_history.user_data.name + "[-]");
            string text = activityHistory.base_string;
            // Fills a second, uncoloured copy so the stored length does not count the colour tags.
            text = text.Replace("%1%", activity_history.activity_history_param_1).Replace("%2%", activity_history.activity_history_param_2).Replace("%USER%", activity_history.user_data.name);
            m_text_length = text.Length;
        }
        m_body.text = body;
    }

    private void OnClickCallback() {
        if (m_callback != null) {
            m_callback(m_activity_history);
        }
    }
}
