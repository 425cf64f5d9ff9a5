/*
 * Shows one guild as a row in a list, with name, master, member count, comment, policy and
 * play-time markers. Create adds the prefab under a parent with zero scale. Setting fills it and
 * delays its TweenScale by the row index, so rows scale in one after another. When the tween ends,
 * the master's unit icon is shown. Which buttons and window size appear depends on the list type.
 * The accept and reject buttons record their choice for isAccept before calling the shared
 * callback.
 */
using UnityEngine;

public class GuildListInfo : MonoBehaviour
{
    public UILabel m_guild_name;
    public UILabel m_guild_master_name;
    public UILabel m_guild_menber_num;
    public UILabel m_comment;
    public UILabel m_guild_policy;
    public UISprite m_list_playtime_1;
    public UISprite m_list_playtime_2;
    public UISprite m_list_playtime_3;
    public GameObject m_window_m;
    public GameObject m_window_l;
    GameObject m_popup_parent;
    protected GuildCallback m_callback;
    protected GuildInfo m_guild_info;
    FriendInfo m_master_info;
    public Transform m_UnitRoot;
    UnitIconController m_UnitIcon;

    // 返却するBool値。
    // 承認：TRUE、拒否：FALSE
    private bool m_is_accept = false;

    /// <summary>
    /// Button groups for each list type, indexed by the eGuildListType value.
    /// </summary>
    public GameObject[] m_node_list = new GameObject[8];

    public GuildInfo guild_info { get { return m_guild_info; } }

    /// <summary>
    /// Creates the master's unit icon under m_UnitRoot but keeps the root hidden until the row's
    /// scale-in tween ends.
    /// </summary>
    void Awake()
    {
        // ユニットアイコン
        m_UnitIcon = UnitIconController.Create();
        m_UnitIcon.Init(0);
        m_UnitIcon.transform.parent = m_UnitRoot;
        m_UnitIcon.transform.localPosition = Vector3.zero;
        m_UnitIcon.transform.localScale = Vector3.one;

        m_UnitRoot.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }

    static public GuildListInfo Create(int index, GuildInfo guild_info, eGuildListType type, GameObject parent, GuildCallback callback = null)
    {
        GameObject prefab = Resources.Load("2D/Prefab/Guild/GuildListInfo") as GameObject;
        prefab = NGUITools.AddChild(parent, prefab);
        WidgetUtil.Set.Layer(prefab.transform, parent.layer);
        // Starts at zero scale so the row's TweenScale can grow it into view.
        prefab.transform.localScale = Vector3.zero;

        GuildListInfo script = prefab.GetComponent<GuildListInfo>();
        script.Setting(index, guild_info, type, callback);
        return script;
    }

    void Setting(int index, GuildInfo guild_info, eGuildListType type, GuildCallback callback = null)
    {
        // A null guild_info leaves the row's labels and tween as they are in the prefab, and the
        // callback unset.
        if (guild_info != null)
        {
            m_guild_info = guild_info;
            m_callback = callback;

            m_guild_name.text = guild_info.guild_name;

            m_master_info = GuildUtil.GetMasterInfo(guild_info);

            if (m_master_info != null)
                m_guild_master_name.text = m_master_info.name;
            // Defaults to one member when no member list is given; for example, with 5 members and
            // a capacity of 20 the text becomes "5/20".
            string memberNum = "1/" + guild_info.capacity;

            if (guild_info.guild_member_list != null && guild_info.guild_member_list.Length > 0)
            {
                memberNum = guild_info.guild_member_list.Length.ToString() + "/" + guild_info.capacity;
            }


            m_guild_menber_num.text = memberNum;
            m_comment.text = guild_info.guild_comment;
            m_guild_policy.text = GuildUtil.GetPolicyString(guild_info.guild_policy_type);

            TweenScale ts;

            // 表示するタイプ
            SetActiveNodeList(type);
            SetWindow(type);

            // 確認方法
            m_list_playtime_1.color = (guild_info.is_play_time_1) ? Color.white : CommonColor.gray;
            m_list_playtime_2.color = (guild_info.is_play_time_2) ? Color.white : CommonColor.gray;
            m_list_playtime_3.color = (guild_info.is_play_time_3) ? Color.white : CommonColor.gray;

            ts = GetComponent<TweenScale>();
            // Staggers the rows: the row at index 4 starts 0.2 seconds later than the prefab
            // delay.
            ts.delay += index * 0.05f;
            // When the tween finishes it calls OnTweenEnd on this object by name.
            ts.eventReceiver = gameObject;
            ts.callWhenFinished = "OnTweenEnd";

        }
    }

    void SetActiveNodeList(eGuildListType type)
    {
        switch (type)
        {
            case eGuildListType.Invitation:
            case eGuildListType.JoinRequest:
            case eGuildListType.SearchResult:
            case eGuildListType.SearchResultAutoAccept:
                // 通常使用時のボタン管理
                m_node_list[(int)type].SetActive(true);
                break;
            // These types show no buttons at all.
            case eGuildListType.Confirm:
            case eGuildListType.InvitationBelongGuild:
            case eGuildListType.JoinRequestBelongGuild:
            case eGuildListType.SearchResultBelongGuild:
                break;
        }
    }

    void SetWindow(eGuildListType type)
    {
        // Every type gets the medium window except Invitation, which switches to the large one.
        m_window_m.SetActive(true);
        m_window_l.SetActive(false);

        switch (type)
        {
            case eGuildListType.Invitation:
                m_window_m.SetActive(false);
                m_window_l.SetActive(true);
                // 座標指定
                m_UnitRoot.transform.localPosition = new Vector3(m_UnitRoot.transform.localPosition.x, -14f, m_UnitRoot.transform.localPosition.z);
                break;

        }
    }

    void OnClickCallback()
    {
        if (m_callback != null)
        {
            // Records the choice before calling the callback, so code that reads isAccept during
            // the callback sees the correct value.
            m_is_accept = true;
            m_callback(m_guild_info);
        }
    }

    void OnClickReject()
    {
        if (m_callback != null) {
            // Same callback as accept, but isAccept now returns false.
            m_is_accept = false;
            m_callback (m_guild_info);
        }
    }

    void OnTweenEnd()
    {
        // Without a master there is no icon to show, and the root stays hidden.
        if (m_master_info != null)
        {
            m_UnitRoot.gameObject.SetActive(true);

            // ユニットアイコン
            m_UnitIcon.Refresh(m_master_info.share_unit);
            // Shows the master's shared unit and turns off its extra marks and tap callbacks,
            // since the icon here is for display only.
            m_UnitIcon.DisableShareHeroMark();
            m_UnitIcon.DisableGeneralText();
            m_UnitIcon.DisableParty();
            m_UnitIcon._EnableCallback = false;
            m_UnitIcon._EnableHoldCallback = false;
        }
    }

    // メンバー認証か。
    public bool isAccept(){
        // Reports which button, accept or reject, was pressed last; it returns false before any
        // press.
        return m_is_accept;
    }

    public void SetPopupParent(GameObject parent)
    {
        m_popup_parent = parent;
    }
}
