/*
 * Shows the player's own guild profile: name, policy, member count, comment, master, auto-accept
 * state, play-time markers and a stacked activity history list. Create instantiates the prefab
 * under the guild top screen's main panel, links the two objects both ways and fills the labels
 * from DataManager.user.guild_info. Start, and then Update on every frame, ask GuildUtil whether
 * the activity history or the guild data should be requested again. The two b_*_update flags keep
 * one request of each kind in flight and are cleared in the response callbacks. Update stops
 * polling while the guild menu or a member's status popup is open.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GuildProfileInfo : MonoBehaviour
{
    /// <summary>
    /// Show/hide tween. While it is playing (enabled), the guild manage button ignores clicks.
    /// </summary>
    public UITweener m_tw = null;

    // ギルド紹介
    public UILabel m_guild_name = null;
    public UILabel m_master_name = null;
    public UILabel m_member_num = null;
    public UILabel m_policy = null;
    public UILabel m_guild_comment = null;

    // 補足情報
    public UILabel m_auto_accept = null;
    public UISprite m_spr_play_time_1 = null;
    public UISprite m_spr_play_time_2 = null;
    public UISprite m_spr_play_time_3 = null;

    // アクティビティ履歴
    public GameObject m_activity_list = null;
    /// <summary>
    /// Set when a request is sent and cleared when its response has been applied, so Start and
    /// Update do not send a second request of the same kind meanwhile.
    /// </summary>
    bool b_activity_update = false;
    bool b_guild_info_update = false;

    // ホーム画面 < ギルド紹介 < 詳細情報  : ポップアップ
    public bool b_open_guild_menu = false;
    /// <summary>
    /// Set when a member's status popup is opened from an activity entry. While this or
    /// b_open_guild_menu is true, Update does no reload checks.
    /// </summary>
    public bool b_open_hero_detail = false;


    public GameObject m_btn_guild_manage;

    /// <summary>
    /// The guild top screen this panel belongs to. Create sets it, and GetGuildInfo and the
    /// activity entry callbacks dereference it.
    /// </summary>
    GuildTopDispInfo m_guild_top_disp_info;

    // Use this for initialization
    IEnumerator Start()
    {
        // 生成時、保持している場合は表示する
        if (DataManager.user.activity_history_info != null)
        {
            // Draws the history already held in DataManager right away, so the list is filled
            // while any reload below is still pending.
            CreateActivityHistory();
        }

        // アクティビティ履歴更新
        if (GuildUtil.IsReloadActivityHistory(true) && !b_activity_update)
        {
            // Start passes true and Update passes false to the same GuildUtil checks. The flag is
            // set before the request goes out, so the check on the next frame cannot start a
            // duplicate.
            b_activity_update = true;
            GetActivityHistory();
        }

        // ギルド情報更新
        if (GuildUtil.IsReloadGuildInfo(true) && !b_guild_info_update)
        {
            b_guild_info_update = true;
            GetGuildInfo();
        }

        yield return 0;
    }
    void Update()
    {
        // ポップアップが開かれていない場合
        if (!b_open_guild_menu && !b_open_hero_detail)
        {
            // アクティビティ履歴更新
            if (GuildUtil.IsReloadActivityHistory(false) && !b_activity_update)
            {
                b_activity_update = true;
                GetActivityHistory();
            }

            // ギルド情報更新
            if (GuildUtil.IsReloadGuildInfo(false) && !b_guild_info_update)
            {
                b_guild_info_update = true;
                GetGuildInfo();
            }
        }
    }

    //-----------------------------
    // アクティビティ履歴の取得
    public void GetActivityHistory()
    {
        // The response argument is not read; the list is rebuilt from
        // DataManager.user.activity_history_info. Old entries are destroyed first, so the new ones
        // are not stacked over them. The pending flag is cleared only inside the null check on the
        // list object.
        GuildComm.ActivityHistory(DataManager.user.guild_info.guild_data_id,
            (HttpGuildActivityHistoryRes result) =>
            {
                if (m_activity_list != null)
                {
                    WidgetUtil.Destroy.Children(m_activity_list);
                    CreateActivityHistory();
                    b_activity_update = false;
                }
            });
    }

    //-----------------------------
    // ギルド情報の取得
    public void GetGuildInfo()
    {
        // Membership is checked before the guild data is fetched. If the player is no longer in
        // the guild, they get a message instead of another data request.
        GuildComm.IsJoined(DataManager.user.guild_info.guild_data_id
                               , DataManager.user.uid
                               , (HttpIsJoinedGuildRes is_joined_cb) =>
                               {
                                   // 自分がギルドに所属している場合
                                   if (is_joined_cb.is_joined)
                                   {
                                       // Setting reads DataManager.user.guild_info, not the
                                       // response object. Then the top screen's badge icon is
                                       // refreshed, and the pending flag is cleared last.
                                       GuildComm.GetGuildData(DataManager.user.guild_info.guild_data_id, (HttpGuildDataRes result) =>
                                       {
                                           // 自分のギルド情報更新
                                           Setting();

                                           // バッジ情報も更新
                                           m_guild_top_disp_info.m_guild_top.UpdateBadgeIcon();

                                           b_guild_info_update = false;
                                       });
                                   } 
                                   else
                                   {
                                       // ギルドに所属していない
                                       MessageHandle.Handle(eMessageCode.GuildNotJoined, (bool callback) => {
                                           // Runs once the message has been handled. The guild
                                           // data is dropped, so a later Setting call takes its
                                           // no-guild branch.
                                           DataManager.user.guild_info = null;
                                           m_guild_top_disp_info.m_guild_top.GuildNotJoined();
                                           b_guild_info_update = false;
                                       });
                                   }
                               });
    }

    //-----------------------------
    // 生成
    public static GuildProfileInfo Create(GuildTopDispInfo guild_top_disp_info)
    {
        // Loads the prefab from Resources and adds it as a child of the top screen's main panel,
        // so it inherits that panel's layer and transform.
        GameObject parent = guild_top_disp_info.PanelMain;
        GameObject pref = Resources.Load("2D/Prefab/guild/GuildProfileInfo") as GameObject;
        GameObject info = NGUITools.AddChild(parent, pref);
        GuildProfileInfo profile = info.GetComponent<GuildProfileInfo>();

        profile.m_guild_top_disp_info = guild_top_disp_info;
        // Registers this panel on the top screen so the top screen can reach it. Setting then
        // fills the labels at once, before the first Update.
        profile.m_guild_top_disp_info.m_guild_top.m_profile = profile;

        profile.Setting();
        FooterController.GetInstance().SetTextToMaquee(SceneDefine.GetSceneDesc("GuildTop", GuildUtil.guild_profile_maquee_id));

        // SEの再生
		SoundManager sound_instance = Singleton<SoundManager>.GetInstance();
		sound_instance.PlaySE(eSound.WINDOW_OPEN01);

        return profile;
    }

    //-----------------------------
    // 設定
    public void Setting()
    {
        if (DataManager.user.guild_info != null)
        {
            // ギルドの情報
            m_guild_name.text = DataManager.user.guild_info.guild_name;
            m_policy.text = GuildUtil.GetPolicyString(DataManager.user.guild_info.guild_policy_type);
            // Current members over capacity; for example, 12 entries in guild_member_list with a
            // capacity of 30 gives "12 / 30".
            m_member_num.text = DataManager.user.guild_info.guild_member_list.Length.ToString() + " / " + DataManager.user.guild_info.capacity.ToString();
            m_guild_comment.text = DataManager.user.guild_info.guild_comment;

            FriendInfo master_info = GuildUtil.GetMasterInfo(DataManager.user.guild_info);
            // If GuildUtil finds no master, the label keeps whatever text it already had.
            if (master_info != null)
            {
                m_master_name.text = master_info.name;
            }

            // 補足情報
            m_auto_accept.text = DataManager.user.guild_info.is_auto_accept ? "ON" : "OFF";

            // プレイ時間帯に合っているかどうか
            m_spr_play_time_1.color = DataManager.user.guild_info.is_play_time_1 ? Color.white : Color.gray;
            m_spr_play_time_2.color = DataManager.user.guild_info.is_play_time_2 ? Color.white : Color.gray;
            m_spr_play_time_3.color = DataManager.user.guild_info.is_play_time_3 ? Color.white : Color.gray;

            // ギルドマスターの場合管理メニュー可能
            if (m_btn_guild_manage != null)
            {
                // The manage button is shown only when the current uid is the guild's master. The
                // button field is optional, hence the null check.
                m_btn_guild_manage.SetActive(DataManager.user.guild_info.IsMaster(DataManager.user.uid));
            }
        }
        else
        { 
            // Without guild data there is nothing to show, so after the error message the scene
            // changes back to Home.
            MessageHandle.Handle(eMessageCode.GuildDataNothingError, (bool result) =>
            {
				Singleton<SceneManager>.GetInstance().ChangeScene("Home");
            });
        }
    }

    //-----------------------------
    // アクティビティ履歴の生成
    private void CreateActivityHistory()
    {
        if (DataManager.user.activity_history_info != null &&
            DataManager.user.activity_history_info.activity_history_list != null)
        {
            // Running y offset for the next entry. It starts at 0 and becomes more negative as
            // entries stack downward.
            float total = 0;

            for (int i = 0; i < DataManager.user.activity_history_info.activity_history_list.Length; i++)
            {
                // Each entry's click callback flags the status popup as open, which pauses the
                // reload polling in Update. It then builds a ProfileInfo for the clicked user
                // under the top screen's profile panel.
                GuildActivityInfo activity = GuildActivityInfo.Create(DataManager.user.activity_history_info.activity_history_list[i], m_activity_list,
                                                                         (ActivityHistory callback) =>
                                                                         {
                                                                             // ステータスポップアップが開いているフラグ
                                                                             b_open_hero_detail = true;

                                                                             // 選択したフレンドのステータスポップアップ表示
                                                                             GameObject _info = Resources.Load("2D/Prefab/UserMenu/ProfileInfo") as GameObject;
                                                                             GameObject gameObject = NGUITools.AddChild(m_guild_top_disp_info.PanelProfile, _info);
                                                                             ProfileInfo profile_info = gameObject.GetComponent<ProfileInfo>();
                                                                             profile_info.InitOtherData(callback.user_data, m_guild_top_disp_info);
                                                                             // Registered on the top screen so it can reach the
                                                                             // open friend profile.
                                                                             m_guild_top_disp_info.m_guild_top.m_friend_profile = profile_info;

                                                                             // ノーマルのUIレイヤーにする
                                                                             WidgetUtil.Set.Layer(profile_info.transform, m_guild_top_disp_info.PanelProfile.layer);
                                                                         });
                
                activity.transform.localPosition = new Vector3(0, total, 0);

                // BoxColliderのサイズを再設定
                float position = 0;

                // １行のとき
                if (activity.m_text_length <= 23)
                {
                    // A text length of 23 or less counts as one line: the collider is 570 by 80
                    // with its center at -17, and the next entry starts 80 units lower. The three
                    // ranges do not overlap, so exactly one branch runs.
                    activity.gameObject.GetComponent<BoxCollider>().center = new Vector3(0, -17, 0);
                    activity.gameObject.GetComponent<BoxCollider>().size = new Vector3(570, 80, 1);
                    position = -80;
                }
                // ２行のとき
                if (activity.m_text_length >= 24 && activity.m_text_length < 47)
                {
                    // Lengths 24 to 46 count as two lines: the collider is 100 high and the step
                    // is 110.
                    activity.gameObject.GetComponent<BoxCollider>().center = new Vector3(0, -35, 0);
                    activity.gameObject.GetComponent<BoxCollider>().size = new Vector3(570, 100, 1);
                    position = -110;
                }
                // ３行のとき
                if (activity.m_text_length >= 47)
                {
                    // Lengths of 47 or more count as three lines: the collider is 135 high and the
                    // step is 140.
                    activity.gameObject.GetComponent<BoxCollider>().center = new Vector3(0, -50, 0);
                    activity.gameObject.GetComponent<BoxCollider>().size = new Vector3(570, 135, 1);
                    position = -140;
                }

                // For example, text lengths 10, 30 and 50 place the entries at y 0, -80 and -190,
                // and total ends at -330.
                total += position;
            }
        }
    }

    //-----------------------------
    // OnClick

    // ギルド管理
    void OnClickGuildManage()
    {
        // Ignored while the tween is still animating, so a click during the open or close
        // animation does nothing.
        if (m_tw != null && !m_tw.enabled)
        {
			SoundManager sound_instance = Singleton<SoundManager>.GetInstance();
			sound_instance.PlaySE(eSound.BUTTON_2);

            StartCoroutine(m_guild_top_disp_info.m_guild_top.OpenGuildEdit());
        }
    }

    //-----------------------------
    // ポップアップ表示
    public void DispPopup(bool b_disp)
    {
        if (m_tw != null)
        {
            // Plays forward to show and in reverse to hide. onFinished is replaced on every call,
            // so only the latest call's handler runs.
            m_tw.Play(b_disp);
            m_tw.onFinished = (UITweener result) => { 
                if (b_disp) {
                    // フッター表示
                    FooterController.GetInstance().SetTextToMaquee(SceneDefine.GetSceneDesc("GuildTop", GuildUtil.guild_profile_maquee_id));
                }
            };
            
        }
    }


}
