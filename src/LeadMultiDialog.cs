/*
 * Shows a prompt dialog whose image, button label and close-button visibility come from a table
 * row picked by dialog type, then loads that image from an asset bundle while the open tween
 * plays. Clicking either button records which one was pressed, clears the back-button hook and
 * plays the scale tween in reverse. When that reverse tween ends, TweenEventReceiver restores the
 * back-button callback saved at creation, changes scene for the positive button, reports the close
 * state to the caller and destroys the dialog. Create is the entry point, because Init reads the
 * previous back-button callback before InitParams replaces it.
 */
using UnityEngine;

public delegate void RequestCloseLeadMulti();

public class LeadMultiDialog : MonoBehaviour
{
    static private readonly string IMAGE_PATH_01 = "Image/multi_images1";
    static private readonly string IMAGE_PATH_02 = "Image/multi_images2";
    static private readonly string BTN_LABEL_01 = "天空の楽園へ";
    static private readonly string BTN_LABEL_02 = "ホームへ";

    private struct Desc
    {
        public string image_path;
        public string btn_label;
        public bool close_btn_enable;

        public Desc(string _image_path, string _btn_label, bool _close_btn_enable)
        {
            image_path = _image_path;
            btn_label = _btn_label;
            close_btn_enable = _close_btn_enable;
        }
    }

    public enum eDialogType
    {
        None = -1,
        ForceLeadShamBattle = 0,
        LeadShamBattle = 1,
        LeadMultiPlay = 2,

        Max
    }

    public GameObject CloseBtn;
    public GameObject PositiveBtn;
    public UILabel LabelPositiveBtn;
    public UITweener TweenScale;
    public UITexture Content;

    /// <summary>
    /// Rows are indexed by the eDialogType value, so their order must match the enum: 0 and 1 share
    /// the first image and label and differ only in showing the close button, and 2 uses the second
    /// image and label with no close button.
    /// </summary>
    private readonly Desc[] m_descs = new Desc[]
    {
        new Desc(IMAGE_PATH_01, BTN_LABEL_01, false),
        new Desc(IMAGE_PATH_01, BTN_LABEL_01, true),
        new Desc(IMAGE_PATH_02, BTN_LABEL_02, false),
    };

    private System.Action<eCloseState> m_callback;
    private System.Action m_save_backbtn_callback;
    private ResourceData m_loader;
    private bool m_is_loading;
    private eDialogType m_dialog_type = eDialogType.None;
    private eCloseState m_close_state;

    public enum eCloseState
    {
        ClickCloseBtn = 0,
        ClickPositiveBtn,
    }

    public static LeadMultiDialog Create(GameObject parent, eDialogType type, System.Action<eCloseState> callback = null)
    {
        GameObject obj = NGUITools.AddChild(parent, Resources.Load("2D/Prefab/LeadMultiDialog") as GameObject);
        LeadMultiDialog script = obj.GetComponent<LeadMultiDialog>();
        WidgetUtil.Set.Layer(script.transform, parent.layer);

        script.Init(type, callback);

        SoundManager sound_mgr = Singleton<SoundManager>.GetInstance();
        sound_mgr.PlaySE(eSound.WINDOW_OPEN01);

        return script;
    }

    private void Init(eDialogType type, System.Action<eCloseState> callback)
    {
        m_callback = callback;
        m_save_backbtn_callback = ApePlugin.ButtonInterface.GetBackBtnCallback();
        m_dialog_type = type;

        switch (m_dialog_type)
        {
            case eDialogType.ForceLeadShamBattle:
            case eDialogType.LeadShamBattle:
            case eDialogType.LeadMultiPlay:
                InitParams(m_descs[(int)m_dialog_type]);
                break;
            // None or Max only asserts, so InitParams is skipped and m_is_loading stays false;
            // Update then never indexes the table with -1 or 3.
            default:
                DebugUtils.Assert(false, "Pleas Set Type Parame");
                break;
        }
    }

    private void InitParams(Desc desc)
    {
        // When the close button is hidden, the back button is set to null so it does nothing;
        // otherwise it acts like the close button.
        ApePlugin.ButtonInterface.SetBackBtnCallback(desc.close_btn_enable ? OnClickClose : (System.Action) null);

        m_is_loading = true;
        Singleton<ResourceManager>.GetInstance().ReqLoadAssetbundle(desc.image_path, null, eResourceTag.None, true);

        CloseBtn.SetActive(desc.close_btn_enable);
        LabelPositiveBtn.text = desc.btn_label;
    }

    private void Update()
    {
        if (!m_is_loading)
        {
            return;
        }

        // While the resource manager reports no outstanding request, each frame calls
        // LoadAssetbundle for the same path and keeps the returned handle. The texture is applied
        // once that handle reports ready, which also ends the polling.
        if(!Singleton<ResourceManager>.GetInstance().IsDataRequest())
        {
            m_loader = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(m_descs[(int)m_dialog_type].image_path, null, eResourceTag.None, true);
        }

        if (m_loader != null && m_loader.m_is_ready)
        {
            m_is_loading = false;
            Content.gameObject.SetActive(true);
            Content.mainTexture = m_loader.m_data as Texture;
        }
    }

    public void OnClickPositive()
    {
        // A click is ignored only while the tween component is running and the image is still
        // loading; once either has finished, the click goes through.
        if (TweenScale.enabled && m_is_loading)
        {
            return;
        }

        m_close_state = eCloseState.ClickPositiveBtn;

        SoundManager sound_mgr = Singleton<SoundManager>.GetInstance();
        sound_mgr.PlaySE(eSound.BUTTON_1);

        ApePlugin.ButtonInterface.SetBackBtnCallback(null);
        TweenScale.Play(false);
    }

    public void OnClickClose()
    {
        if (TweenScale.enabled && m_is_loading)
        {
            return;
        }

        m_close_state = eCloseState.ClickCloseBtn;

        SoundManager sound_mgr = Singleton<SoundManager>.GetInstance();
        sound_mgr.PlaySE(eSound.WINDOW_CLOSE);
        ApePlugin.ButtonInterface.SetBackBtnCallback(null);

        TweenScale.Play(false);
    }

    public void TweenEventReceiver(UITweener sender)
    {
        // Only the end of the reverse (closing) tween is handled; the forward open tween finishing
        // is ignored.
        if (sender.direction == AnimationOrTween.Direction.Reverse)
        {
            ApePlugin.ButtonInterface.SetBackBtnCallback(m_save_backbtn_callback);

            // A positive click on either sham-battle type goes to "FieldSpArea", and on
            // LeadMultiPlay it goes to "Home". The caller's callback still runs afterwards with
            // the close state.
            if (m_close_state == eCloseState.ClickPositiveBtn)
            {
                switch (m_dialog_type)
                {
                    case eDialogType.ForceLeadShamBattle:
                    case eDialogType.LeadShamBattle:
                        Singleton<SceneManager>.GetInstance().ChangeScene("FieldSpArea");
                        break;
                    case eDialogType.LeadMultiPlay:
                        Singleton<SceneManager>.GetInstance().ChangeScene("Home");
                        break;
                }
            }

            if (m_callback != null)
            {
                m_callback(m_close_state);
            }

            Destroy(gameObject);
        }
    }

}
