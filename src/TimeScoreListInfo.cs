/*
 * Builds one row of a time-record list. Create instantiates the row prefab under a parent at zero
 * scale on the parent's layer, then stores the quest and a select callback and fills in the stage
 * name, difficulty and formatted record time. The row's scale tween is delayed by its index, so
 * rows appear one after another. A share button builds a message from the shown name, difficulty
 * and time, copies it to the clipboard and, after a confirmation, opens the chosen service's link
 * with the message escaped. TimeScoreSelectCallback passes the stored quest to the callback.
 */
using UnityEngine;

public class TimeScoreListInfo : MonoBehaviour
{
	public UILabel m_stage_name;
	public UILabel m_stage_name_bg; // 名付けは変だがフィールドからの流用...
	public UILabel m_time_score;
    public GameObject m_difficulty;
    public UISprite m_diff_icon;
    public UILabel m_diff_label;
    // ステージ情報
    private QuestInfo m_quest_info;
    private StageDetailSelectDeck m_select_deck = null;
    // コールバック
    private TimeScoreSelectCallback m_callback = null;

	private void Update()
	{
	}

	/// <summary>
	/// 生成呼び出し
	/// </summary>
	/// <param name="index"></param>
	/// <param name="parent"></param>
	/// <returns></returns>
    public static TimeScoreListInfo Create( int index, RecordTimeInfo record_info, QuestInfo quest_info, GameObject parent,
        TimeScoreSelectCallback callback)
	{
        GameObject obj = Resources.Load("2D/Prefab/Ranking/TimeScoreListInfo") as GameObject;
        obj = NGUITools.AddChild(parent, obj);
        WidgetUtil.Set.Layer(obj.transform, parent.layer);
		// Starts at zero scale, and the row's TweenScale changes it from there.
		obj.transform.localScale = Vector3.zero;

		TimeScoreListInfo time_score_info = obj.GetComponent<TimeScoreListInfo>();
		time_score_info.m_quest_info = quest_info;
        time_score_info.m_callback = callback;
        time_score_info.SetProfile(index, record_info, quest_info);
        return time_score_info;
    }

    /// <summary>
    /// ステージ情報設定処理
    /// </summary>
    /// <param name="record_info">レコード情報</param>
    private void SetProfile(int index, RecordTimeInfo record_info, QuestInfo quest_info)
    {
        m_stage_name.text = quest_info.detail.quest_name;
        m_stage_name_bg.text = quest_info.detail.quest_name;    // 名付けは変だがフィールドからの流用...
        m_time_score.text = FieldComm.GetTimeAttackStr( record_info.record_time); // 時間を％２０d:％０２d:％０２d:％０３dの形にして返す。
        FieldComm.SettingDifficultyStage(quest_info, m_difficulty, m_diff_icon, m_diff_label);

        TweenScale tween = GetComponent<TweenScale>();
        // Each row waits 0.05 s longer than the one before: index 3 adds 0.15 s to the prefab's
        // delay.
        tween.delay += (index * 0.05f);
        tween.eventReceiver = gameObject;
    }

	/// <summary>
	/// CreateMessage runs before the confirmation, so the text is on the clipboard whatever the
	/// answer. The sender's name picks the share target; with any other name the url stays empty
	/// and the code stays None.
	/// </summary>
	private void OnClickInvite(GameObject sender)
    {
        string msg = CreateMessage();
        SoundManager sound = Singleton<SoundManager>.GetInstance();
        sound.PlaySE(eSound.BUTTON_1, null);

        eMessageCode code = eMessageCode.None;
        string url = string.Empty;
        switch (sender.name)
        {
            case "LINE":
                url = "http://line.me/R/msg/text/?";
                code = eMessageCode.TimeScoreSendLine;
                break;
            case "Twitter":
                url = "http://twitter.com/intent/tweet?text=";
                code = eMessageCode.TimeScoreSendTwitter;
                break;
        }

        // The link opens only if the message callback gets true; the message is URL-escaped as
        // UTF-8 and appended to the service's link.
        MessageHandle.Handle(code, delegate(bool result)
        {
            if (result)
            {
                Application.OpenURL(url + WWW.EscapeURL(msg, System.Text.Encoding.UTF8));
            }
        }, null, null);

    }

    private string CreateMessage()
    {
        string base_url = WebAPIConfig.RedirectServerUrl;
        string diff = string.Empty;
        // Maps the quest's difficulty mode to a bracketed label; any other mode leaves diff empty.
        switch(FieldComm.CheckDiffModeByQuestId(m_quest_info.quest_mst_id))
        {
        case eQuestDifficultMode.Normal:
            diff = "(NORMAL)";
            break;
        case eQuestDifficultMode.Hard:
            diff = "(HARD)";
            break; 
        case eQuestDifficultMode.Hell:
            diff = "(VERY HARD)";
            break; 
        }
        // Uses the label texts set in SetProfile, so the message matches what the row shows.
        string msg = "ポイッとヒーローで『"
            + m_stage_name.text
            + diff
            +"』をクリア！ タイムレコード『" + m_time_score.text + "』"
            + base_url + "/download\n"
            + "            ↑ポイッとヒーローをまだ始めていなかったらこのURLからインストールしてね！";

        NativePlugin.SetTextToClipboad(msg);

        return msg;
    }

    /// <summary>
    /// Passes the stored quest to the callback given in Create, if there is one.
    /// </summary>
    private void TimeScoreSelectCallback()
    {
        if (m_callback != null)
        {
            m_callback(m_quest_info);
        }
    }
}
