/*
 * Drives the opening sequence as a per-frame state machine: it preloads four background textures,
 * plays three Animation clips in turn, then moves to the Home scene. Awake registers the states
 * with StateFuncs and Update ticks it. Each ev state's init assigns its background textures,
 * clears the click flags and starts its clip with StopAll, and its update polls the flags set by
 * the UI callbacks at the bottom. Holding the screen speeds up the first clip through
 * Time.timeScale, a click jumps the second and third clips to the next time in their inspector
 * arrays, and the skip button goes straight to Home from any ev state.
 */
using UnityEngine;

public class Opening : MonoBehaviour
{
    //------------------------------------------------
    // Const.
    //------------------------------------------------
    private const string ST_ST  = "start";
    private const string ST_0   = "ev0";
    private const string ST_1   = "ev1";
    private const string ST_2   = "ev2";
    private const string ST_End = "end";

    private const string ANIM_1 = "Tutorial_Op1";
    private const string ANIM_2 = "Tutorial_Op2";
    private const string ANIM_3 = "Tutorial_Op3";
    
    //------------------------------------------------
    // Inspector.
    //------------------------------------------------
    public Animation m_Animation;

    /// <summary>
    /// Clip times in seconds that a click can jump Tutorial_Op2 and Tutorial_Op3 to, in ascending
    /// order. SkipNextPoint takes the first entry greater than the current time, so an unsorted
    /// array would jump to the wrong point.
    /// </summary>
    public float[] m_JumpTimeArr2;
    public float[] m_JumpTimeArr3;
    
    /// <summary>
    /// Rate passed to Mathf.Lerp in State_0. Each frame timeScale covers m_TimeScaleSpeed *
    /// deltaTime of the remaining gap to m_DstTimeScale. For example 2 * 0.016 = 0.032, so going
    /// from 1 toward 10 the first step gives 1 + 9 * 0.032 ≈ 1.29.
    /// </summary>
    public float m_TimeScaleSpeed = 2.0f;
    /// <summary>
    /// Target time scale: 10 while the screen is held and 1 after release. Only State_0 eases
    /// toward it.
    /// </summary>
    private float m_DstTimeScale = 1.0f;

    //------------------------------------------------
    // Member.
    //------------------------------------------------
    private bool m_bOnClickSkip;
    private bool m_bClick;
    private bool m_bHold;

    private StateFuncs m_StateFuncs;

    /// Preload background textures
    string[] m_bg_name_list = new string[]
    {
        "Image/tutorial_opening_bg",
        "Image/tutorial_opening_bg2",
        "Image/powerup_bg",
        "Image/home_bg"
    };

    /// <summary>
    /// Parallel to m_bg_name_list by index and needs at least four entries: ev0 fills slots 0 and
    /// 3, ev1 slot 1 and ev2 slot 2.
    /// </summary>
    public UITexture[] m_bg_list;

    //------------------------------------------------
    // global function.
    //------------------------------------------------
    private static bool s_EventEnd = false;
    public static void OpeningEventEnd()
    {
        s_EventEnd = true;
    }


    //-----------------------------------------------------------------
    // Create / Remove.
    //-----------------------------------------------------------------
    /// <summary>
    /// 初期化処理
    /// </summary>
    void Awake()
    {
        var sm = Singleton<SceneManager>.GetInstance();
        // Fade-in stays off until State_ST has finished loading the backgrounds and turns it back
        // on.
        sm.EnableFadeIn(false);

        m_StateFuncs = new StateFuncs();
        // Each Elem pairs a state name with its per-frame update and its init, and ev0 and ev1
        // also get a third callback. end has no functions, so once it is reached nothing more runs
        // per frame.
        m_StateFuncs.Add(new StateFuncs.Elem(ST_ST,  State_ST, State_ST_Init));
        m_StateFuncs.Add(new StateFuncs.Elem(ST_0,   State_0,  State_0_Init,  State_0_End));
        m_StateFuncs.Add(new StateFuncs.Elem(ST_1,   State_1,  State_1_Init,  State_1_End));
        m_StateFuncs.Add(new StateFuncs.Elem(ST_2,   State_2,  State_2_Init));
        m_StateFuncs.Add(new StateFuncs.Elem(ST_End, null,     null));

        m_StateFuncs.SetState(ST_ST);
    }

    void Update()
    {
        m_StateFuncs.Update();
    }

    /// <summary>
    /// Called from every ev init, so a click or skip press made during the previous clip does not
    /// act at once in the new one.
    /// </summary>
    void ResetFlg()
    {
        m_bClick = false;
        m_bOnClickSkip = false;
        s_EventEnd = false;
    }


    //-----------------------------------------------------------------
    // Animation.
    //-----------------------------------------------------------------
    bool IsPlayingAnimation(string animName)
    {
        // Ignores animName and reports whether any clip on the component is playing. This is
        // enough because each init starts its clip with PlayMode.StopAll, which leaves only one
        // clip running.
        return m_Animation.isPlaying;
    }

    // アニメーションを強制終了（時間を最後に飛ばす）
    void ForceEndAnimation(string animName)
    {   
        // normalizedTime 1 is the clip's last frame. Sample applies that pose now instead of
        // waiting for the next animation update.
        var activeState = m_Animation[animName];
        activeState.normalizedTime = 1;
        m_Animation.Sample();
    }

    // アニメーションの次のポイントをスキップ. false:ポイントなし or 指定アニメーションがスキップ不許可.
    bool SkipNextPoint(string animName)
    {
        // skip 不可
        if (animName == ANIM_1)
            return false;

        // 時間指定
        var activeState = m_Animation[animName];
        // Skipping is by clip time: the clip jumps to the first array entry after the current
        // time. With {2, 5, 8} and time 3.1 it jumps to 5. At 8.5 no entry is later, so the method
        // returns false, which callers treat as the end of the clip.
        float time = activeState.time;
        float[] timeArr = null;
        if (animName == ANIM_2)
            timeArr = m_JumpTimeArr2;
        else if (animName == ANIM_3)
            timeArr = m_JumpTimeArr3;
        else
        {
            Debug.LogWarning(string.Format("invalid animName={0}", animName));
            return false;
        }

        // 次のポイントにジャンプ
        int n = timeArr.Length;
        for (int i = 0; i < n; ++i)
        {
            if (time < timeArr[i])
            {
                activeState.time = timeArr[i];
                return true;
            }
        }

        return false;
    }


    //-----------------------------------------------------------------
    // 各状態.
    //-----------------------------------------------------------------
    void State_ST_Init()
    {
        // Only requests the four bundles. State_ST polls until every request is done before the
        // textures are read.
        ResourceManager rm = Singleton<ResourceManager>.GetInstance();
        for (int i=0; i<m_bg_name_list.Length; i++)
        {
            rm.ReqLoadAssetbundle(m_bg_name_list[i]);
        }
    }

    void State_ST()
    {
        ResourceManager rm = Singleton<ResourceManager>.GetInstance();
        // Stay in start while any load is still pending; this also holds back the fade-in.
        if (rm.IsDataRequest())
            return;

        var sm = Singleton<SceneManager>.GetInstance();
        sm.EnableFadeIn(true);

        m_StateFuncs.SetState(ST_0);
    }

    void State_0_Init()
    {
		ResourceManager rm = Singleton<ResourceManager>.GetInstance();
        // Reads the bundles requested in State_ST_Init. The as cast yields null if the data is not
        // a Texture.
        Texture textureBg0 = rm.LoadAssetbundle(m_bg_name_list[0]).m_data as Texture;
        m_bg_list[0].mainTexture = textureBg0;
	
        Texture textureBg3 = rm.LoadAssetbundle(m_bg_name_list[3]).m_data as Texture;
        m_bg_list[3].mainTexture = textureBg3;

        ResetFlg();

        m_Animation.Play(ANIM_1, PlayMode.StopAll);
    }

    void State_0()
    {
        // Skip takes priority over everything else in the state. The flow moves to end, which has
        // no update, and then leaves for Home.
        if (m_bOnClickSkip)
        {
            m_StateFuncs.SetState(ST_End);
            ProcNextScene();
            return;
        }

        // アニメーション終了を待つ.
        if (IsPlayingAnimation(ANIM_1) == false)
        {
            // When the clip stops, the flow moves to ev1. While the clip plays, only the time
            // scale is eased: Tutorial_Op1 has no jump points and clicks are not read here.
            m_StateFuncs.SetState(ST_1);
        }
        else
        {
            // TimeScaleの制御だけ行う
            Time.timeScale = Mathf.Lerp(Time.timeScale, m_DstTimeScale, m_TimeScaleSpeed * Time.deltaTime);
        }
    }

    void State_0_End()
    {
        // Restores normal speed so the held-screen speed-up does not carry into ev1.
        Time.timeScale = 1f;
        ForceEndAnimation(ANIM_1);
    }


    void State_1_Init()
    {
        ResourceManager rm = Singleton<ResourceManager>.GetInstance();
        Texture textureBg1 = rm.LoadAssetbundle(m_bg_name_list[1]).m_data as Texture;
        m_bg_list[1].mainTexture = textureBg1;

        ResetFlg();

        m_Animation.Play(ANIM_2, PlayMode.StopAll);
    }

    void State_1()
    {
        if (m_bOnClickSkip)
        {
            m_StateFuncs.SetState(ST_End);
        ProcNextScene();
            return;
        }

        // アニメーション終了を待つ.
        if (IsPlayingAnimation(ANIM_2) == false)
        {
            m_StateFuncs.SetState(ST_2);
            return;
        }

        // クリックで次のポイントにスキップ.
        if (m_bClick)
        {
            // Consuming the click means one tap jumps only once. If no later point remains, the
            // flow goes to ev2 without waiting for the clip to end.
            m_bClick = false;
            if (SkipNextPoint(ANIM_2) == false)
            {
                m_StateFuncs.SetState(ST_2);
                return;
            }
        }
    }

    void State_1_End()
    {
        ForceEndAnimation(ANIM_2);
    }


    void State_2_Init()
    {
        ResourceManager rm = Singleton<ResourceManager>.GetInstance();
        Texture textureBg2 = rm.LoadAssetbundle(m_bg_name_list[2]).m_data as Texture;
        m_bg_list[2].mainTexture = textureBg2;

        ResetFlg();

        m_Animation.Play(ANIM_3, PlayMode.StopAll);
    }

    void State_2()
    {
        if (m_bOnClickSkip)
        {
            m_StateFuncs.SetState(ST_End);
            ProcNextScene();
            return;
        }

        // アニメーション終了を待つ.
        if (IsPlayingAnimation(ANIM_3) == false)
        {
            m_StateFuncs.SetState(ST_End);
            ProcNextScene();
            return;
        }

        // クリックで次のポイントにスキップ.
        if (m_bClick)
        {
            // In the last clip, a click after the final jump point ends the opening and goes to
            // Home.
            m_bClick = false;
            if (SkipNextPoint(ANIM_3) == false)
            {
                m_StateFuncs.SetState(ST_End);
                ProcNextScene();
                return;
            }
        }
    }


    /// <summary>
    /// Also reached from the skip button while ev0 may be running sped up. The timeScale reset
    /// inside keeps Home at normal speed.
    /// </summary>
    void ProcNextScene()
    {
        // ２倍というのがあるので、ポーズしたまま帰ってくると困るので、ここで戻しておく
        Time.timeScale = 1f;

        DramaManager.Delete();

        // Homeシーンに遷移
        var sm = Singleton<SceneManager>.GetInstance();
        sm.ChangeScene("Home");
    }

    //-----------------------------------------------------------------
    // UIコールバック.
    //-----------------------------------------------------------------
    void OnClickSkip()
    {
        m_bOnClickSkip = true;
    }

    void OnClickScreen()
    {
        m_bClick = true;
    }

    void OnPressScreen()
    {
        m_bHold = true;
        // Only State_0 reads this target. Holding the screen during ev1 or ev2 therefore changes
        // nothing.
        m_DstTimeScale = 10f;
    }

    void OnReleaseScreen()
    {
        m_bHold = false;
        m_DstTimeScale = 1.0f;
    }
}
