/*
 * Draws the rank experience bar and its "to next rank" label, either set directly or counted up
 * smoothly. Refresh shows a value at once and records it as the start point together with the
 * level-up amount. PlayCountup then tweens from that start toward a target, and while the state
 * machine is in run, each Update redraws the bar and label from the tweener's value until the
 * tweener ends and the state returns to idle. Start builds the state machine, so _IsEnd and
 * PlayCountup need it to have run.
 */
using UnityEngine;

/// <summary> リザルトの経験値バー </summary>
public class BattleResultRankExpBar : MonoBehaviour {
//////////// constant //////////////////////////
    private const string ST_Idle = "idle";
    private const string ST_Run = "run";
    private const int BAR_WIDTH = 562;

//////////// params ////////////////////////////
    /// <summary> バースプライト </summary>
    public UISprite m_spriteBar;

    /// <summary> 次のランクまで… </summary>
    public UILabel m_labelNext;

//////////// private member ////////////////////
    /// <summary> 滑らかに補完した数値取得 </summary>
    private CommonTweener m_myTween;

    /// <summary> 演出前の値 </summary>
    private int m_SrcExp;

    private float m_Velocity;

    /// <summary> 今のランクの次のレベルアップに必要な値 </summary>
    private int m_LevelupExp;

    /// <summary> ステート管理 </summary>
    private StateFuncs m_StateFuncs;

//////////////////////////
    /// <summary> 滑らかに補完した数値取得 </summary>
    private CommonTweener _CommonTweener {
        // Looks up the CommonTweener on the same GameObject once and caches it.
        get {
            if(m_myTween == null) {
                m_myTween = GetComponent<CommonTweener>();
            }
            return m_myTween;
        }
    }

    /// <summary> ステートが終了しているかどうか </summary>
    public bool _IsEnd {
        get { return m_StateFuncs.GetCurrentStateName() == ST_Idle; }
    }

    /// <summary> カウントアップ演出スタート </summary>
    public void PlayCountup(int dstExp, float duration) {
        _CommonTweener.PlayCountUp(m_SrcExp, dstExp, duration);
        m_StateFuncs.SetState(ST_Run);
    } // PlayCountup ()

    //////////////////////////
    /// <summary> 値を直接セットする </summary>
    public void Refresh(int exp, int levelupExp) {
        m_SrcExp = exp;
        m_LevelupExp = levelupExp;
        // A zero level-up amount shows a full bar. For example, 320 of 500 gives 0.64, which is an
        // x scale of 359.68.
        SetBarRate(levelupExp != 0 ? (float)exp / (float)levelupExp : 1);
        SetNextExp(levelupExp - exp);
    } // Refresh ()

    /// <summary> バーの比率を指定 </summary>
    public void SetBarRate(float f) {
        f = Mathf.Clamp01(f);
        float width = (float)BAR_WIDTH * f;
        WidgetUtil.Set.ScaleX(m_spriteBar.cachedTransform, width);
    } // SetBarRate ()

    /// <summary> 次のランクまでの値を設定 </summary>
    public void SetNextExp(int value) {
        // Clamps at zero so the label never goes negative once the experience passes the
        // requirement.
        value = Mathf.Max(0, value);
        m_labelNext.text = string.Format("次のランクまで{0}", value);
    } // SetNextExp ()

    //////////////////////////
    private void Start() {
        m_StateFuncs = new StateFuncs();
        m_StateFuncs.Add(new StateFuncs.Elem(ST_Idle, null, null, null));
        m_StateFuncs.Add(new StateFuncs.Elem(ST_Run, State_Run, State_Run_Init, null));
        m_StateFuncs.SetState(ST_Idle);
    } // Start ()

    private void Update() {
        if(m_StateFuncs != null) {
            m_StateFuncs.Update();
        }
    } // Update ()

    // Run
    private void State_Run_Init() {
        _CommonTweener.Reset();
    } // State_Run_Init ()

    private void State_Run() {
        float val = _CommonTweener._CurValue;
        SetBarRate(m_LevelupExp != 0 ? val / m_LevelupExp : 1);
        // The value is truncated before subtracting. For example, 500 minus 320.7 shows 180.
        SetNextExp(m_LevelupExp - (int)val);
        if(_CommonTweener._IsEnd) {
            m_StateFuncs.SetState(ST_Idle);
        }
    } // State_Run ()
} // class BattleResultRankExpBar
