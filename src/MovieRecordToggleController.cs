/*
 * A slide-to-enable toggle for battle recording, run by a three-state machine stepped each Update.
 * Slider callbacks only raise flags: a drag moves idle to slider. Releasing at full value opens a
 * popup whose answer sets the recording type to microphone or screen, while releasing short of
 * full sets it to none; both paths return to idle. Every state entry clears all flags, so events
 * from an earlier state are dropped. Awake finds the child widgets by name, and Init must be
 * called after Create to hook the slider.
 */
using UnityEngine;

public class MovieRecordToggleController : MonoBehaviour
{
    private const string ST_Idle = "idle";
    private const string ST_Slider = "slider";
    private const string ST_Popup = "popup";

    private UISprite m_spriteThumb;
    private UISprite m_spriteBg;
    private UILabel m_labelRecState;

    private UISliderCustom m_Slider;

    private bool m_bMic;  //マイクによる録音
    private bool m_bOnSliderStart;  //スライダを動かし始めた
    private bool m_bOnSliderRelease;  //スライダを離した
    private bool m_bOnCloseDialog;  //ポップアップが閉じられた

    private StateFuncs m_StateFuncs;
    private Transform m_trMy;

    //インスタンスシーンを生成 動的に返す
    public static MovieRecordToggleController Create()
    {
        GameObject objBase = WidgetUtil.Res.Instantiate("2D/Prefab/MovieRecordToggle");
        if (objBase == null)
        {
            // Returns null when the prefab cannot be instantiated, so callers must check before
            // calling Init.
            return null;
        }

        MovieRecordToggleController comp = objBase.GetComponent<MovieRecordToggleController>();

        return comp;
    }

    //Transformコンポーネントにアクセスするときは、キャッシュしておいたほうが良いらしい
    public Transform cachedTransfrom
    {
        get
        {
            if (m_trMy == null)
                m_trMy = transform;
            return m_trMy;
        }
    }

    //スライドバー非活性化用
    public bool _EnableRecordTogggle
    {
        // Write-only; does nothing until Init has fetched the slider.
        set
        {
            if(m_Slider != null)
            {
                m_Slider._EnableSlider = value;
            }
        }
    }

    //外部から参照できるように、シーン生成時に処理させたい内容がある場合は、Init()メソッドなどを定義して対応
    public void Init()
    {
        m_Slider = GetComponent<UISliderCustom>();
        m_Slider.Init();
        m_Slider.sliderValue = 0;
        m_Slider.onValueChange += OnSliderChange;
        m_Slider.onRelease += OnSliderRelease;

    }

    public void Refresh(bool bEnable)
    {
        if (bEnable)
        {
            m_spriteThumb.spriteName = "video_on";
            m_spriteBg.spriteName = "video_on_bg";
            m_labelRecState.text = "バトル録画ON";
            m_labelRecState.color = Color.red;
        }
        else
        {
            m_spriteThumb.spriteName = "video_off";
            m_spriteBg.spriteName = "video_off_bg";
            m_labelRecState.text = "バトル録画OFF";
            m_labelRecState.color = Color.white;
        }
    }

    private void Awake()
    {
        GameObject objThis = gameObject;
        m_spriteThumb = WidgetUtil.FindChild.Sprite("SpriteThumb", objThis);
        m_spriteBg = WidgetUtil.FindChild.Sprite("SpriteBg", objThis);
        m_labelRecState = WidgetUtil.FindChild.Label("LabelRecState", objThis);

        m_StateFuncs = new StateFuncs();
        m_StateFuncs.Add(new StateFuncs.Elem(ST_Idle, State_Idle, State_Idle_Enter, null));
        m_StateFuncs.Add(new StateFuncs.Elem(ST_Slider, State_Slider, State_Slider_Enter, null));
        m_StateFuncs.Add(new StateFuncs.Elem(ST_Popup, State_Popup, State_Popup_Enter, null));
        m_StateFuncs.SetState(ST_Idle);
    }

    private void Update()
    {
        m_StateFuncs.Update();
    }

    private void ResetFlg()
    {
        m_bOnSliderStart = false;
        m_bOnSliderRelease = false;
        m_bOnCloseDialog = false;
    }

    //Idle
    private void State_Idle_Enter()
    {
        ResetFlg();
    }

    private void State_Idle()
    {
        if (m_bOnSliderStart)
        {
            m_StateFuncs.SetState(ST_Slider);
        }
    }


    //Slider

    private void State_Slider_Enter()
    {
        ResetFlg();
    }

    private void State_Slider()
    {
        if (m_bOnSliderRelease)
        {
            // Only a release at 1 or above counts as on; for example, 0.95 resets RecType to None
            // and returns to idle.
            bool bFull = m_Slider.sliderValue >= 1f;
            if (bFull)
            {
                m_StateFuncs.SetState(ST_Popup);
            }
            else
            {
                //初期化
                Debug.Log("LobiSlider=None");
                LobiManager lobiMgr = Singleton<LobiManager>.GetInstance();
                lobiMgr.RecType = eLobiRecType.None;

                m_StateFuncs.SetState(ST_Idle);
            }
        }
    }

    //ポップアップ
    private void State_Popup_Enter()
    {
        // Input is blocked only around opening the message. The dialog's callback later sets
        // m_bMic and the close flag that State_Popup polls.
        Singleton<SceneManager>.GetInstance().SetBlock(true);

        ResetFlg();

        MessageHandle.Handle(eMessageCode.BattleLobiRecMic, bMic =>
        {
            m_bMic = bMic;
            m_bOnCloseDialog = true;
        });

        Singleton<SceneManager>.GetInstance().SetBlock(false);
    }

    private void State_Popup()
    {
        if (m_bOnCloseDialog)
        {
            Debug.Log(string.Format("Lobi録音={0}", m_bMic));
            LobiManager lobiMgr = Singleton<LobiManager>.GetInstance();
            lobiMgr.RecType = m_bMic ? eLobiRecType.Mic : eLobiRecType.Srceen;

            m_StateFuncs.SetState(ST_Idle);
        }
    }

    //コールバック
    private void OnSliderChange(float fVal)
    {
        //SE
        SoundManager sound_mgr = Singleton<SoundManager>.GetInstance();
        sound_mgr.PlaySE(eSound.BUTTON_2);

        // The look switches to on only at full value, so partial drags still show off. Any change
        // also raises the start flag, which only Idle acts on.
        bool bFull = m_Slider.sliderValue >= 1f;
        Refresh(bFull);

        //開始
        m_bOnSliderStart = true;
    }

    private void OnSliderRelease()
    {
        //終了
        m_bOnSliderRelease = true;
    }

}
