/*
 * Runs the guild profile edit popup: Create builds it from a prefab, fills every control from the
 * cached guild data, and routes the device back button to OnClickClose. The handlers for the
 * slider and checkboxes only play a sound or track the auto-accept flag until Start sets m_init.
 * OK and Close compare the controls with the cached data through CheckProfileDiff and ask for
 * confirmation when something differs. OK then sends the edited profile to the server. On success
 * it replaces the cached guild data and closes with an update flag. Closing plays the popup tween
 * backwards, restores the saved back-button callback and destroys the object when the tween ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GuildEditInfo : MonoBehaviour
{
    /// <summary>
    /// Play-time checkboxes, indexed 0 to 2 against is_play_time_1 to is_play_time_3; Setting,
    /// GuildEditProcess and CheckProfileDiff all assume at most three entries and read exactly
    /// three.
    /// </summary>
    public UICheckbox[] m_playtime;
    /// <summary>
    /// Guild policy radio buttons; the index of the checked one is sent as the guild_policy_type
    /// value.
    /// </summary>
    public UICheckbox[] m_guild_policy;
    public UIInput m_input_guild_name;
    public UIInput m_input_guild_comment;
    public GameObject m_auto_accept_toggle;
    public UIButton m_btn_ok;

    private bool m_is_auto_accept = false;
    /// <summary>
    /// Popup open and close tween; every button handler except the sliders and checkboxes is
    /// ignored while it is still enabled, meaning still running.
    /// </summary>
    public UITweener m_tw;

    GuildTopDispInfo m_guild_top_disp_info;

    /// <summary>
    /// Back-button callback that was active before this popup opened; it is put back when the popup
    /// closes.
    /// </summary>
    Action m_btn_callback;
    /// <summary>
    /// Stays false for the first 0.1 seconds, so change events raised while Setting fills the
    /// controls play no sound and do not overwrite m_is_auto_accept.
    /// </summary>
    bool m_init = false;

    // Use this for initialization
    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);
        m_init = true;
    }

    static public GuildEditInfo Create(GuildTopDispInfo guild_top_disp_info)
    {
        GameObject parent = guild_top_disp_info.PanelMain;
        GameObject prefab = Resources.Load("2D/Prefab/guild/GuildEditInfo") as GameObject;
        GameObject obj = NGUITools.AddChild(parent, prefab);

        GuildEditInfo script = obj.GetComponent<GuildEditInfo>();

        // Save the current back callback before replacing it, so closing can hand control back to
        // whatever screen was underneath.
        script.m_btn_callback = ApePlugin.ButtonInterface.GetBackBtnCallback();
        ApePlugin.ButtonInterface.SetBackBtnCallback(script.OnClickClose);

        script.m_guild_top_disp_info = guild_top_disp_info;
        // Registers itself on the guild top object so that object can reach this popup.
        script.m_guild_top_disp_info.m_guild_top.m_edit = script;

        script.Setting();

        FooterController.GetInstance().SetTextToMaquee(SceneDefine.GetSceneDesc("GuildTop", GuildUtil.guild_edit_maquee_id));

        Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_OPEN01, null);
        return script;
    }

    void Setting()
    {
        // テキスト設定
        m_input_guild_name.text = DataManager.user.guild_info.guild_name;
        m_input_guild_name.defaultText = DataManager.user.guild_info.guild_name;
        m_input_guild_comment.text = DataManager.user.guild_info.guild_comment;
        m_input_guild_comment.defaultText = DataManager.user.guild_info.guild_comment;

        // 参加方法の初期値セット
        m_is_auto_accept = DataManager.user.guild_info.is_auto_accept;
        // The slider acts as an on/off toggle: 1 means auto-accept and 0 means manual approval.
        m_auto_accept_toggle.GetComponent<UISlider>().sliderValue = (m_is_auto_accept) ? 1 : 0;

        // 確認方法の初期値セット
        bool[] is_playtime = { DataManager.user.guild_info.is_play_time_1, DataManager.user.guild_info.is_play_time_2, DataManager.user.guild_info.is_play_time_3 };

        // Copies the three stored play-time flags onto the checkboxes in order.
        int cnt = 0;
        foreach (UICheckbox playtime in m_playtime)
        {
            playtime.isChecked = is_playtime[cnt];
            cnt++;
        }

        // ギルドポリシー設定
        int policy_cnt = 0;
        foreach (var policy in m_guild_policy)
        {
            // Checks only the button whose position equals the stored policy value; the other
            // buttons keep their prefab state.
            if (policy_cnt == (int)DataManager.user.guild_info.guild_policy_type)
            {
                policy.isChecked = true;
                break;
            }
            policy_cnt++;
        }
    }

    void OnSlideAutoAccept()
    {
        if (!m_init) return;

        SoundManager sm = Singleton<SoundManager>.GetInstance();
        sm.PlaySE(eSound.BUTTON_2);

        UISlider slider = m_auto_accept_toggle.GetComponent<UISlider>();
        // Only an exact value of 1 counts as on, so any position short of the end reads as manual
        // approval.
        bool is_checked = (slider.sliderValue == 1) ? true : false;
        m_is_auto_accept = is_checked;
    }

    void OnClickPlayTime()
    {
        if (!m_init) return;

        SoundManager sm = Singleton<SoundManager>.GetInstance();
        sm.PlaySE(eSound.BUTTON_2);
    }

    void OnClickGuildPolicy()
    {
        if (!m_init) return;

        SoundManager sm = Singleton<SoundManager>.GetInstance();
        sm.PlaySE(eSound.BUTTON_2);
    }

    void OnClickOk()
    {
        // A null tween blocks the button entirely; otherwise the press is ignored until any open
        // or close animation has finished.
        if (m_tw != null && m_tw.enabled == false)
        {
            SoundManager sm = Singleton<SoundManager>.GetInstance();
            sm.PlaySE(eSound.BUTTON_2);

            // 変更点があるかチェック
            if (CheckProfileDiff())
                MessageHandle.Handle(eMessageCode.GuildProfileUpdateConfirm, (result) =>
                {
                    if (result)
                        GuildEditProcess();
                }); // 変更点があった時のメッセージ表示
            else
                CloseProcess(false);
        }
    }
    /// <summary>
    /// Also runs from the device back button, because Create installed it as the back callback.
    /// </summary>
    public void OnClickClose()
    {
        if (m_tw != null && m_tw.enabled == false)
        {
            // 変更点があるかチェック
            if (CheckProfileDiff())
                MessageHandle.Handle(eMessageCode.GuildProfileUpdateCloseConfirm, (result) =>
                {
                    if (result)
                        CloseProcess(false);
                }); // 変更点があった時のメッセージ表示
            else
                CloseProcess(false);
        }
    }

    void OnClickManage(GameObject sender)
    {
        if (m_tw != null && m_tw.enabled == false)
        {
            SoundManager sm = Singleton<SoundManager>.GetInstance();
            sm.PlaySE(eSound.BUTTON_2);

            StartCoroutine(m_guild_top_disp_info.m_guild_top.OnClickManage(sender));
        }
    }

    void GuildEditProcess()
    {
        HttpUpdateGuildReq req = new HttpUpdateGuildReq();
        req.guild_data_id = DataManager.user.guild_info.guild_data_id;
        req.is_auto_accept = m_is_auto_accept;
        // Reads the label text rather than the input text that CheckProfileDiff compares.
        req.guild_name = m_input_guild_name.label.text;
        req.guild_comment = m_input_guild_comment.label.text;
        // Sends the index of the first checked policy button as the policy value.
        req.guild_policy_type = (eGuildPolicy)GetCheckRadioBtn();
        req.is_play_time_1 = m_playtime[0].isChecked;
        req.is_play_time_2 = m_playtime[1].isChecked;
        req.is_play_time_3 = m_playtime[2].isChecked;

        WebAPIRequest.Request<HttpUpdateGuildRes>("guild/update", req, (response) =>
        {
            HttpUpdateGuildRes res = response as HttpUpdateGuildRes;
            if (res.IsOk())
            {
                // The server's copy replaces the cached guild data, so later diffs compare against
                // what was actually saved.
                DataManager.user.guild_info = res.guild_info;

                MessageHandle.Handle(eMessageCode.GuildProfileUpdateOK, (cb) =>
                {
                    CloseProcess(true);
                });
            }
            else
            {
                // On failure the shared error handler reports the result and the popup stays open
                // with the user's edits.
                WebAPIResultHandle.Handle(res, null);
            }
        });
    }

    /// <summary>
    /// b_update tells the guild top whether the profile was saved; it is true only on the path
    /// after a successful update.
    /// </summary>
    public void CloseProcess(bool b_update)
    {
        if (m_tw != null && m_tw.enabled == false)
        {
            SoundManager sm = Singleton<SoundManager>.GetInstance();
            sm.PlaySE(eSound.WINDOW_CLOSE);

            // Starts the reverse tween; this enables m_tw, so repeated close requests fail the
            // guard above until the object is destroyed.
            DispPopup(false);
            ApePlugin.ButtonInterface.SetBackBtnCallback(m_btn_callback);
            m_guild_top_disp_info.m_guild_top.OnClickCloseGuildEdit(b_update);
        }
    }

    void DispPopup(bool b_disp)
    {
        if (m_tw != null)
        {
            m_tw.Play(b_disp);

            // Replaces any earlier finish handler; only a hide destroys the popup, and it restores
            // the back callback a second time in case anything changed it meanwhile.
            m_tw.onFinished = delegate (UITweener result)
            {
                if (!b_disp)
                {
                    ApePlugin.ButtonInterface.SetBackBtnCallback(m_btn_callback);
                    Destroy(gameObject);
                }
            };
        }
    }

    /// <summary>
    /// Returns true at the first field that differs from the cached data. A null guild_info counts
    /// as no change, and a null cached name or comment is never compared.
    /// </summary>
    bool CheckProfileDiff()
    {
        if (DataManager.user.guild_info != null)
        {
            if (DataManager.user.guild_info.is_auto_accept != m_is_auto_accept)
                return true;
            else if (DataManager.user.guild_info.guild_name != null && !DataManager.user.guild_info.guild_name.Equals(m_input_guild_name.text))
                return true;
            else if (DataManager.user.guild_info.guild_comment != null && !DataManager.user.guild_info.guild_comment.Equals(m_input_guild_comment.text))
                return true;
            else if (DataManager.user.guild_info.is_play_time_1 != m_playtime[0].isChecked || DataManager.user.guild_info.is_play_time_2 != m_playtime[1].isChecked || DataManager.user.guild_info.is_play_time_3 != m_playtime[2].isChecked)
                return true;
            else if ((int)DataManager.user.guild_info.guild_policy_type != GetCheckRadioBtn())
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the index of the first checked policy button, or the array length when none is
    /// checked; for example, with three buttons and the second checked it returns 1.
    /// </summary>
    int GetCheckRadioBtn()
    {
        int return_cnt = 0;
        foreach (UICheckbox policy in m_guild_policy)
        {
            if (policy.isChecked)
                break;
            return_cnt++;
        }
        return return_cnt;
    }

    /// <summary>
    /// Input handler that converts the guild name to full-width characters, strips half-width and
    /// full-width spaces, and writes the result back into the field.
    /// </summary>
    void CheckGuildName(string text)
    {
        //  全て全角に変換
        text = StringUtil.ToZenkaku(text);
        //  半角／全角スペースを削除
        text = StringUtil.TrimWhiteSpace(text);
        m_input_guild_name.text = text;
    }

    /// <summary>
    /// Applies the same full-width conversion and space removal to the comment field.
    /// </summary>
    void CheckComment(string text)
    {
        //  全て全角に変換
        text = StringUtil.ToZenkaku(text);
        //  半角／全角スペースを削除
        text = StringUtil.TrimWhiteSpace(text);
        m_input_guild_comment.text = text;
    }
}
