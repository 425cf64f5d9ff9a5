/*
 * A guild search panel with name, policy, play-time and auto-accept filters. It also has a
 * recommended-search button. Create instantiates it under the guild top screen, registers it and
 * runs Setting. If the player has no guild, Setting replaces the platform back-button callback
 * with OnClickClose and keeps the old callback so closing can restore it. Search responses open
 * the result list on the top screen only while this panel is still registered and active. Closing
 * plays the reverse tween and destroys the object when the tween finishes.
 */
using UnityEngine;

public class GuildSearchInfo : MonoBehaviour
{
    public UICheckbox[] m_playtime;
    public UICheckbox[] m_guild_policy;
    public UIInput m_input_guild_name;
    public GameObject m_auto_accept_toggle;
    public GameObject m_btn_close;
    /// <summary>
    /// The back-button callback in place before this panel replaced it. It stays null when the
    /// player is already in a guild.
    /// </summary>
    private System.Action m_btn_callback = null;

    public UITweener m_tw;

    GuildTopDispInfo m_guild_top_disp_info;

    /// <summary>
    /// Auto-accept filter. It starts on and is mirrored by the slider.
    /// </summary>
    private bool m_is_auto_accept = true;        // 自動承認

    //-----------------------------
    // 生成
    public static GuildSearchInfo Create(GuildTopDispInfo guild_top_disp_info)
    {
        GameObject parent = guild_top_disp_info.PanelMain;
        GameObject pref = Resources.Load("2D/Prefab/guild/GuildSearchInfo") as GameObject;
        GameObject object_search = NGUITools.AddChild(parent, pref);
        GuildSearchInfo search = object_search.GetComponent<GuildSearchInfo>();

        search.m_guild_top_disp_info = guild_top_disp_info;
        // Registers this panel on the top screen. The search callbacks check this field before
        // opening the result list.
        search.m_guild_top_disp_info.m_guild_top.m_search = search;

        search.Setting();
        

        FooterController.GetInstance().SetTextToMaquee(SceneDefine.GetSceneDesc("GuildTop", GuildUtil.search_guild_maquee_id));

        // SEの再生
        SoundManager sound_instance = Singleton<SoundManager>.GetInstance();
        sound_instance.PlaySE(eSound.WINDOW_OPEN01);

        return search;
    }

    //-----------------------------
    // 設定
    private void Setting()
    {
        // ギルドに所属していない場合は、バックキーを制御
        if (DataManager.user.guild_info == null)
        {
            // 強制的にギルドに所属させるため、戻るボタンは操作非活性
            m_btn_callback = ApePlugin.ButtonInterface.GetBackBtnCallback();
            // The previous callback is saved first, so OnClickClose can put it back.
            ApePlugin.ButtonInterface.SetBackBtnCallback(OnClickClose);
        }
        // The close button is visible only when the player has no guild.
        m_btn_close.SetActive (DataManager.user.guild_info == null);

        //スライダーの設定
        m_auto_accept_toggle.GetComponent<UISlider>().sliderValue = m_is_auto_accept ? 1.0f : 0.0f;
    }

    //-----------------------------
    // OnClick
    void OnSlideAutoAccept()
    {
        // SE再生
		SoundManager sound_instance = Singleton<SoundManager>.GetInstance();
		sound_instance.PlaySE(eSound.BUTTON_2);

        UISlider slider = m_auto_accept_toggle.GetComponent<UISlider>();

        //スライダーの位置から判定
        bool value = (slider.sliderValue == 1.0f) ? true : false;
        m_is_auto_accept = value;

    }

    void OnClickPlayTime()
    {
        // SE再生
		SoundManager sound_instance = Singleton<SoundManager>.GetInstance();
		sound_instance.PlaySE(eSound.BUTTON_2);
    }

    void OnClickGuildPolicy()
    {
        // SE再生
		SoundManager sound_instance = Singleton<SoundManager>.GetInstance();
		sound_instance.PlaySE(eSound.BUTTON_2);
    }

    void OnClickSearch()
    {
        // SE再生
		SoundManager sound_instance = Singleton<SoundManager>.GetInstance();
		sound_instance.PlaySE(eSound.BUTTON_1);

        string guild_name = string.Empty;
        // An empty field is sent as string.Empty, so the search is not limited by name.
        if (m_input_guild_name.text.Length > 0)
        {
            guild_name = m_input_guild_name.text;
        }

        // The checkbox arrays are read by fixed index, so each must hold at least three entries in
        // the order labelled.
        GuildComm.SearchGuild(guild_name
                                , m_guild_policy[0].isChecked   // 気軽
                                , m_guild_policy[1].isChecked   // 緊張感あり
                                , m_guild_policy[2].isChecked   // ガチ
                                , m_is_auto_accept              // 自動承認
                                , m_playtime[0].isChecked       // 朝
                                , m_playtime[1].isChecked       // 昼
                                , m_playtime[2].isChecked       // 夜
                                , (HttpGuildSearchRes callback) =>
                                {
                                    // 表示ができる状態かどうか
                                    if (m_guild_top_disp_info.m_guild_top.m_search != null && m_guild_top_disp_info.m_guild_top.m_search.gameObject.activeSelf)
                                    {
                                        StartCoroutine(m_guild_top_disp_info.m_guild_top.OpenGuildSearchResult(callback.guild_list));
                                    }
                                });
    }

    void OnClickRecomendSearch()
    {
        // SE再生
		SoundManager sound_instance = Singleton<SoundManager>.GetInstance();
		sound_instance.PlaySE(eSound.BUTTON_1);

        // Recommendation is asked for by the player's uid. The response is shown the same way as a
        // normal search.
        GuildComm.SearchRecomendGuild(DataManager.user.uid, (HttpGuildRecomendSearchRes callback) =>
        {
            // 表示ができる状態かどうか
            if (m_guild_top_disp_info.m_guild_top.m_search != null && m_guild_top_disp_info.m_guild_top.m_search.gameObject.activeSelf)
            {
                StartCoroutine(m_guild_top_disp_info.m_guild_top.OpenGuildSearchResult(callback.guild_list));
            }
        });
    }

    void OnClickClose()
    {
        // ダイアログが表示されている場合は戻るボタンを無効にしておく
        if (m_tw != null && !m_tw.enabled && !Singleton<SceneManager>.GetInstance().IsOpenDialog())
        {
            // Restores the callback saved in Setting. When none was saved, this sets null.
            ApePlugin.ButtonInterface.SetBackBtnCallback(m_btn_callback);
            DispPopup(false);

            if (m_guild_top_disp_info.m_guild_top.m_initial_menu != null)
            {
                // Tells the top screen's initial menu that the search contents are closing.
                m_guild_top_disp_info.m_guild_top.m_initial_menu.CloseContents(eGuildDispType.Search);
            }
        }
    }

    //-----------------------------
    // ポップアップ表示
    private void DispPopup(bool b_disp)
    {
        if (m_tw != null)
        {
            // A new show or hide is ignored while the previous animation still runs.
            if (m_tw.enabled)
            {
                return;
            }

            if (!b_disp)
            {
                Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_CLOSE);
            }
            m_tw.Play(b_disp);
            m_tw.onFinished = (UITweener result) => { 
                if (!b_disp) {
                    // Destroyed only after a hide finishes, so the close animation can play out.
                    Destroy(this.gameObject);
                }
            };
        }
    }

    //-----------------------------
    // 入力制御
    private void CheckGuildName(string text)
    {
        // 半角->全角
        text = StringUtil.ToZenkaku(text);
        // 前後空白削除
        text = StringUtil.TrimWhiteSpace(text);

        m_input_guild_name.text = text;
    }
}
