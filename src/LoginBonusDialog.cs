/*
 * Shows the login bonus dialog and hands control back once it is closed. Create instantiates the
 * prefab, saves the current back-button callback and installs OnClickClose in its place. Start
 * loads the background texture from an asset bundle over several frames. Setup fills the grid with
 * captions and item rows, plays the opening animation and fades the header out. Closing plays the
 * animation in reverse, and OnFinishTweenScale then hides the dialog, restores the saved
 * back-button callback, fades the header in and calls the creation callback.
 */
using System.Collections;
using UnityEngine;

public class LoginBonusDialog : MonoBehaviour
{
    [SerializeField]
    private UITexture m_Bg;
    private HomeController m_HomeController;

    public UILabel m_lbTotalNum;
    public UILabel m_lbLeftNum;
    public UIGrid m_Grid;
    public GameObject m_TotalLogin;
    public GameObject m_ThreedaysLogin;
    private System.Action m_android_back_callback;
    private System.Action m_callback;
    private UIWindowAnimation m_WindowAnime;

    // 作成
    public static LoginBonusDialog Create(GameObject parent, System.Action callback)
    {
        GameObject obj = Resources.Load("2D/Prefab/Home/LoginBonusDialog") as GameObject;
        obj = NGUITools.AddChild(parent, obj);
        WidgetUtil.Set.Layer(obj.transform, parent.layer);
        // Saved before being replaced, so OnFinishTweenScale can restore it when the dialog
        // closes.
        System.Action callback2 = ApePlugin.ButtonInterface.GetBackBtnCallback();

        LoginBonusDialog component = obj.GetComponent<LoginBonusDialog>();
        component.m_android_back_callback = callback2;
        component.m_callback = callback;
        component.m_TotalLogin.SetActive(false);
        component.m_ThreedaysLogin.SetActive(false);
        component.m_WindowAnime = obj.GetComponentInChildren<UIWindowAnimation>();

        ApePlugin.ButtonInterface.SetBackBtnCallback(component.OnClickClose);

        return component;
    }

    private IEnumerator Start()
    {
        ResourceData data = ResourceManager.GetInstance().LoadAssetbundle(CommonUtil.GetBgTextureName(eBgType.LoginBonus));

        // Waits one frame per check until the bundle reports ready, then assigns its data as the
        // background texture.
        while (!data.m_is_ready)
        {
            yield return 0;
        }

        m_Bg.mainTexture = data.m_data as Texture;

        yield break;
    }

    public void Setup(HomeController parent_controller, LoginBonusDataInfo info)
    {
        ApePlugin.ButtonInterface.SetBackBtnCallback(OnClickClose);

        m_HomeController = parent_controller;
        SettingBonusList(info);

        gameObject.SetActive(true);
        // An empty method name means nothing is called when the opening animation ends.
        m_WindowAnime.setOnFinished(gameObject, string.Empty);
        m_WindowAnime.Play(true);
        HeaderController header = HeaderController.GetInstance();
        if (header != null)
        {
            header.FadeOut();
        }
    }

    // リストを設定
    private void SettingBonusList(LoginBonusDataInfo bonus)
    {
        // Three or fewer total logins show the three-day panel. More show the running total and
        // the next reward, e.g. next_total_login_num 5 and next_crystal_num 50 give "あと5日で", a
        // line break, then "クリスタル50個". The bracketed hex values are NGUI colour tags.
        if (bonus.total_login_num <= 3)
        {
            m_ThreedaysLogin.SetActive(true);
        }
        else
        {
            m_TotalLogin.SetActive(true);
            string crystal_str = "クリスタル[15B008]" + bonus.next_crystal_num.ToString() + "[FFFFFF]個";

            m_lbTotalNum.text = bonus.total_login_num.ToString();
            m_lbLeftNum.text = "[FFFFFF]あと[FFFD00]" + bonus.next_total_login_num.ToString() + "日[FFFFFF]で" + "\n" + crystal_str;
        }

        // Each section adds its caption only when it has items, then one LoginBonusInfo row per
        // item; the caption is added to the grid before its rows.
        if (bonus.daily_bonus != null)
        {
            if (bonus.daily_bonus.Length > 0)
            {
                SetDialogCaption("ログインボーナス");
            }

            int count = 0;
            foreach (LoginBonusItem item in bonus.daily_bonus)
            {
                LoginBonusInfo info = LoginBonusInfo.Create(m_Grid.gameObject);
                info.SetLoginBonusItem(item.item_info);
                ++count;
            }
        }

        if (bonus.total_bonus != null)
        {
            if (bonus.total_bonus.Length > 0)
            {
                SetDialogCaption("累計ログインボーナス");
            }

            int count = 0;
            foreach (LoginBonusItem item in bonus.total_bonus)
            {
                LoginBonusInfo info = LoginBonusInfo.Create(m_Grid.gameObject);
                info.SetLoginBonusItem(item.item_info);
                ++count;
            }
        }

        // キャンペーンボーナスのデータがある場合はそれも表示.
        if (bonus.campaign_bonus != null)
        {
            // キャンペーンボーナスが1つ以上あった場合見出しを出す.
            if (bonus.campaign_bonus.Length > 0)
            {
                SetDialogCaption("キャンペーンボーナス");
            }

            int count = 0;
            foreach (LoginBonusItem item in bonus.campaign_bonus)
            {
                LoginBonusInfo info = LoginBonusInfo.Create(m_Grid.gameObject);
                info.SetLoginBonusItem(item.item_info);
                ++count;
            }
        }

        // Repositions once, after every caption and row from all three sections has been added.
        m_Grid.Reposition();
    }

    // クローズを押したら閉じる
    private void OnClickClose()
    {
        SoundManager soundInstance = SoundManager.GetInstance();
        soundInstance.PlaySE(eSound.BUTTON_2);

        // The name passed here is the method below, so renaming one without the other breaks the
        // close sequence.
        m_WindowAnime.setOnFinished(gameObject, "OnFinishTweenScale");
        m_WindowAnime.Play(false);
    }

    private void OnFinishTweenScale()
    {
        gameObject.SetActive(false);

        ApePlugin.ButtonInterface.SetBackBtnCallback(m_android_back_callback);
        HeaderController header = HeaderController.GetInstance();
        if (header != null)
        {
            header.FadeIn();
        }

        if (m_callback != null) { m_callback(); }
    }

    private void SetDialogCaption(string caption)
    {
        GameObject obj = Resources.Load("2D/Prefab/Home/LoginBonusDialogCaption") as GameObject;
        obj = NGUITools.AddChild(m_Grid.gameObject, obj);

        UILabel label = obj.GetComponentInChildren<UILabel>();
        label.text = caption;

        // Reapplies the grid's own layer down its hierarchy, so the newly added caption is on the
        // same layer.
        WidgetUtil.Set.Layer(m_Grid.gameObject.transform, m_Grid.gameObject.layer);
    }
}
