/*
 * Shows one unit's mini icon on the battle result screen and animates its experience bar from a
 * "before" state to an "after" state. Init must run first because it builds the state machine that
 * _IsEnd, PlayCountUp and Update rely on. Refresh fills the icon from unit data, SetExpInfo stores
 * both states and splits the animation into weighted segments, and PlayCountUp picks a path. When
 * the level rises the path is runTo1, then runLoop once per whole level in between, then runFrom0,
 * then idle; otherwise it is a single run back to idle. Each frame Update advances the current
 * state, which reads the shared CommonTweener's value and rescales the bar.
 */
using System;
using UnityEngine;

/// <summary> リザルトのminiiconパーツ </summary>
public class BattleResultMiniIcon : BaseMiniIconController {
//////////// constant //////////////////////////
    private const int BAR_WIDTH = 111;

    private const string ST_Idle = "idle";
    private const string ST_RunTo1 = "runTo1";
    private const string ST_RunLoop = "runLoop";
    private const string ST_RunFrom0 = "runFrom0";
    private const string ST_Run = "run";

//////////// params ////////////////////////////
    /// <summary> プレイヤのレベル </summary>
    [SerializeField] private UILabel m_labelLv = null;

    /// <summary> 獲得経験値 </summary>
    [SerializeField] private UILabel m_labelAddExp = null;

    /// <summary> 獲得経験値の影 </summary>
    [SerializeField] private UILabel m_labelAddExpShadow = null;

    /// <summary> 経験値バー </summary>
    [SerializeField] private UISprite m_spriteExpBar = null;

    /// <summary> 通常miniiconに表示するやつ </summary>
    [SerializeField] private GameObject m_nullMiniIcon = null;

    /// <summary> 空アイコンに表示するやつ </summary>
    [SerializeField] private GameObject m_nullEmpty = null;

    /// <summary> レベルアップアイコン </summary>
    [SerializeField] private GameObject m_nullLvupIcon = null;

    /// <summary> 経験値バー用補完器 </summary>
    [SerializeField] private CommonTweener m_CmnTweener = null;

//////////// private member ////////////////////
    /// <summary> 演出前の情報 </summary>
    private ExpInfo m_BeforeInfo;

    /// <summary> 演出後の情報 </summary>
    private ExpInfo m_AfterInfo;

    /// <summary> ループカウント </summary>
    private int m_LoopCnt;

    /// <summary> ループ総数 </summary>
    private int m_LoopTotal;

    /// <summary> まず最初の1に行く演出の比率 </summary>
    private float m_RunTo1Rate;

    /// <summary> ループ演出の比率 </summary>
    private float m_RunLoopRate;

    /// <summary> 最後の0から本来の値に行く演出の比率 </summary>
    private float m_RunFrom0Rate;

    /// <summary> 全体の実行にかかる時間 </summary>
    private float m_Duration;

    /// <summary> ステート </summary>
    private StateFuncs m_StateFuncs;

    /// <summary> ポーズ状態かどうか </summary>
    private bool m_bPause;

    /// <summary> 空アイコンかどうか </summary>
    private bool m_bEmptyIcon;

    /// <summary> カウントアップでレベル1になったらレベルアップアイコンを表示するか </summary>
    private bool m_bShowLvupIconWhenCountup1;

//////////////////////////
    public static BattleResultMiniIcon Create() {
        // Instantiates the result mini icon prefab and returns its controller; the caller must
        // still call Init before using it.
        var obj = WidgetUtil.Res.Instantiate("2D/BattleResult/Prefab/BattleResultMiniIcon");
        BattleResultMiniIcon iconCtr = obj.GetComponent<BattleResultMiniIcon>();
        return iconCtr;
    } // Create ()

    public bool _IsEnd {
        // True only while the machine sits in idle, which has no callbacks and so stays there
        // until PlayCountUp changes state.
        get { return m_StateFuncs.GetCurrentStateName() == ST_Idle; }
    } // _IsEnd

    /// <summary> 初期化の情報 </summary>
    public class InitDesc {
        /// <summary>
        /// Passed straight to the base class Init together with the two callbacks.
        /// </summary>
        public int _Index;
        public Action<int> _ClickCallback;
        public Action<int> _HoldCallback;
    } // class InitDesc

    /// <summary> 初期化 </summary>
    public void Init(InitDesc desc) {
        base.Init(desc._Index, desc._ClickCallback, desc._HoldCallback);

        // Each running state is registered with its per-frame method and the init method that
        // starts its tweener segment; idle has neither.
        m_StateFuncs = new StateFuncs();
        m_StateFuncs.Add(new StateFuncs.Elem(ST_Idle, null, null, null));
        m_StateFuncs.Add(new StateFuncs.Elem(ST_RunTo1, State_RunTo1, State_RunTo1_Init, null));
        m_StateFuncs.Add(new StateFuncs.Elem(ST_RunLoop, State_RunLoop, State_RunLoop_Init, null));
        m_StateFuncs.Add(new StateFuncs.Elem(ST_RunFrom0, State_RunFrom0, State_RunFrom0_Init, null));
        m_StateFuncs.Add(new StateFuncs.Elem(ST_Run, State_Run, State_Run_Init, null));
        m_StateFuncs.SetState(ST_Idle);
    } // Init ()

    /// <summary>
    /// 取得したHeroの情報を更新する
    /// </summary>
    /// <param name="pGameInfo">更新に使う情報</param>
    public override void Refresh(UnitDataInfo pGameInfo, string sortName) {
        // Clears any empty-icon or level-up display left from an earlier use of this icon.
        m_bShowLvupIconWhenCountup1 = false;
        m_bEmptyIcon = false;
        m_nullMiniIcon.SetActive(true);
        m_nullEmpty.SetActive(false);
        m_nullLvupIcon.SetActive(false);

        SetTexture(pGameInfo.unit_player_mst_id);

        PlayerMstUnit playerMstUnit
            = DataManager.unit.GetPlayerUnit(pGameInfo.unit_player_mst_id);
        UnitMstInfo unitmstinfo = playerMstUnit.unit_info;
        SetRarity(playerMstUnit.rarity);
        SetJob(unitmstinfo.job);

        // A positive is_ex shows the EX mark and hides the plus value; otherwise the plus value
        // comes from the unit data.
        if(playerMstUnit.is_ex > 0) {
            SetPlus(false);
            SetEx(true);
        } else {
            SetPlus(pGameInfo);
            SetEx(false);
        }

        DisableShareHeroMark();

        SetLevel(pGameInfo.level, playerMstUnit.GetMaxLv());
        // A zero levelup_exp leaves the bar full. For example, exp 45 of 90 gives 0.5.
        float rateExp = 1f;
        if(pGameInfo.levelup_exp != 0) {
            rateExp = (float)pGameInfo.exp / pGameInfo.levelup_exp;
        }
        SetExpBar(rateExp);
    } // Refresh ()

    /// <summary> 演出前と後の間を埋めて演出する情報を指定する </summary>
    public void SetExpInfo(ExpInfo before, ExpInfo after) {
        m_BeforeInfo = before;
        m_AfterInfo = after;
        // Counts the whole levels crossed between the two states. For example, level 3 to 6 gives
        // 2 loops, 3 to 4 gives 0, and an unchanged level gives -1, which skips the rates because
        // PlayCountUp then uses the single run state.
        m_LoopTotal = m_AfterInfo._lv - m_BeforeInfo._lv - 1;
        if(m_LoopTotal >= 0) {
            // Each rate is that segment's share of the total time. For example, before 30/100
            // gives 0.7, two loops give 2, and after 50/200 gives 0.25, for a total of 2.95.
            m_RunTo1Rate = 1.0f - (float)m_BeforeInfo._exp / (float)m_BeforeInfo._levelupExp;
            m_RunLoopRate = (float)m_LoopTotal;
            m_RunFrom0Rate = (float)m_AfterInfo._exp / (float)m_AfterInfo._levelupExp;
        }
    } // SetExpInfo ()

    /// <summary> 空アイコンにしていく </summary>
    public void RefreshEmpty() {
        m_bShowLvupIconWhenCountup1 = false;
        // Update, PlayCountUp, PauseCountUp and ResumeCountUp all return early while this flag is
        // set.
        m_bEmptyIcon = true;
        m_nullMiniIcon.SetActive(false);
        m_nullEmpty.SetActive(true);
    } // RefreshEmpty ()

    /// <summary> レベルアップ演出のスタート </summary>
    public void PlayCountUp(float duration) {
        if(m_bEmptyIcon) {
            return;
        }
        m_Duration = duration;
        // Comparing levels rather than experience picks the multi-segment path only when at least
        // one level-up happens.
        if(m_BeforeInfo._lv < m_AfterInfo._lv) {
            m_StateFuncs.SetState(ST_RunTo1);
        }else {
            m_StateFuncs.SetState(ST_Run);
        }
    } // PlayCountUp ()

    /// <summary> 演出が止まっていてただ表示している状態にする </summary>
    public void PauseCountUp() {
        if(m_bEmptyIcon) {
            return;
        }
        // Setting the flag stops Update from advancing states, and pausing the tweener keeps its
        // value from moving meanwhile.
        m_bPause = true;
        m_CmnTweener.PauseCountUp();
    } // PauseCountUp ()

    /// <summary> ポーズが解除されて動いている状態にする </summary>
    public void ResumeCountUp() {
        if(m_bEmptyIcon) {
            return;
        }
        m_bPause = false;
        m_CmnTweener.ResumeCountUp();
    } // ResumeCountUp ()

    /// <summary> 「+10」を出さないように無効化する </summary>
    public void DisableAddExp() {
        m_labelAddExp.cachedGameObject.SetActive(false);
        m_labelAddExpShadow.cachedGameObject.SetActive(false);
    } // DisableAddExp ()

    /// <summary> 「+10」を出すように有効化して入る値を指定する </summary>
    public void SetAddExp(int value) {
        m_labelAddExp.cachedGameObject.SetActive(true);
        m_labelAddExpShadow.cachedGameObject.SetActive(true);
        string str = string.Format("+{0}", value);
        m_labelAddExp.text = str;
        m_labelAddExpShadow.text = str;
    } // SetAddExp ()

    /// <summary> カウントアップで1になったらレベルアップアイコンを出すように指定 </summary>
    public void ShowLvupIconWhenCountup() {
        // Read only when the runTo1 segment finishes; Refresh and RefreshEmpty clear it again.
        m_bShowLvupIconWhenCountup1 = true;
    } // ShowLvupIconWhenCountup ()

    /// <summary> レベルアップアイコン表示 </summary>
    public void ShowLvupIcon() {
        m_nullLvupIcon.SetActive(true);
    } // ShowLvupIcon ()

    /// <summary> レベルアップ前後のプレイヤのレベルをセットするショートカット </summary>
    public void SetLevelBeforeAfter(int beforeLv, int afterLv) {
        // The bracketed hex is an inline label color tag, so the new level is drawn in a different
        // color from the old one.
        m_labelLv.text = string.Format("{0}>[ffff00]{1}", beforeLv, afterLv);
    } // SetLevelBeforeAfter ()

    /// <summary> レベル表示 </summary>
    public void SetLevel(int lv, int maxLv) {
        // At the unit's maximum level the number is replaced by "MAX".
        if(lv == maxLv) {
            m_labelLv.text = "MAX";
        }else {
            m_labelLv.text = lv.ToString();
        }
    } // SetLevel ()

    /// <summary> 経験値バーゲージ表示 </summary>
    public void SetExpBar(float rate) {
        rate = Mathf.Clamp01(rate);
        // Clamping keeps the bar within 0 to 111. For example, a rate of 0.5 sets the sprite's x
        // scale to 55.5.
        float width = (float)BAR_WIDTH * rate;
        WidgetUtil.Set.ScaleX(m_spriteExpBar.cachedTransform, width);
    } // SetExpBar ()

//////////// local override ////////////////
    private void Update() {
        if(m_bEmptyIcon) {
            return;
        }

        if(m_bPause) {
            return;
        }
        // Guards against frames that arrive before Init has built the state machine.
        if(m_StateFuncs != null) {
            m_StateFuncs.Update();
        }
    } // Update ()

    // RunTo1
    private void State_RunTo1_Init() {
        // Gives this segment its share of the duration. With the rates 0.7, 2 and 0.25 and a
        // duration of 3, it gets 3 × 0.7 / 2.95 ≈ 0.71.
        float time = m_Duration * m_RunTo1Rate / (m_RunFrom0Rate + m_RunLoopRate + m_RunTo1Rate);
        m_CmnTweener.PlayCountUp(m_BeforeInfo._exp, m_BeforeInfo._levelupExp, time);
    } // State_RunTo1_Init ()

    private void State_RunTo1() {
        // When the count reaches the level-up amount, the bar is full. The next state is chosen by
        // whether any whole levels remain to loop through.
        if(m_CmnTweener._IsEnd) {
            if(m_bShowLvupIconWhenCountup1) {
                ShowLvupIcon();
            }
            if(m_LoopTotal >= 1) {
                m_StateFuncs.SetState(ST_RunLoop);
            }else {
                m_StateFuncs.SetState(ST_RunFrom0);
            }
        }
        // The bar is still redrawn on the frame that switches state, so it shows the final value
        // of this segment.
        float rate = 1f;
        if(m_BeforeInfo._levelupExp != 0) {
            rate = m_CmnTweener._CurValue / m_BeforeInfo._levelupExp;
        }
        SetExpBar(rate);
    } // State_RunTo1 ()

    // RunLoop
    private void State_RunLoop_Init() {
        m_CmnTweener.Reset();
        // The loop share is divided evenly across the levels. With the same numbers, each loop
        // lasts 3 × 2 / 2.95 / 2 ≈ 1.02, counting 0 to 100 as a percentage of a full bar.
        float time = m_Duration * m_RunLoopRate / (m_RunFrom0Rate + m_RunLoopRate + m_RunTo1Rate) / m_LoopTotal;
        m_CmnTweener.PlayCountUp(0, 100, time);
    } // State_RunLoop_Init ()

    private void State_RunLoop() {
        if(m_CmnTweener._IsEnd) {
            // Requests the loop state again until the count reaches m_LoopTotal, then moves on to
            // the final partial level.
            m_LoopCnt ++;
            if(m_LoopCnt >= m_LoopTotal) {
                m_StateFuncs.SetState(ST_RunFrom0);
            }else {
                m_StateFuncs.SetState(ST_RunLoop);
            }
        }
        const int maxRate = 100;
        float rate = m_CmnTweener._CurValue / maxRate;
        SetExpBar(rate);
    } // State_RunLoop ()


    // RunFrom0
    private void State_RunFrom0_Init() {
        // The final segment counts from 0 up to the after experience. In the example this takes 3
        // × 0.25 / 2.95 ≈ 0.25.
        float time = m_Duration * m_RunFrom0Rate / (m_RunFrom0Rate + m_RunLoopRate + m_RunTo1Rate);
        m_CmnTweener.PlayCountUp(0, m_AfterInfo._exp, time);
    } // State_RunFrom0_Init ()

    private void State_RunFrom0() {
        if(m_CmnTweener._IsEnd) {
            m_StateFuncs.SetState(ST_Idle);
        }
        float rate = 1f;
        if(m_AfterInfo._levelupExp != 0) {
            rate = m_CmnTweener._CurValue / m_AfterInfo._levelupExp;
        }
        SetExpBar(rate);
    } // State_RunFrom0 ()


    // Run
    private void State_Run_Init() {
        // Without a level-up the whole duration is one count from the before experience to the
        // after experience within the same level.
        m_CmnTweener.PlayCountUp(m_BeforeInfo._exp, m_AfterInfo._exp, m_Duration);
    } // State_Run_Init ()

    private void State_Run() {
        if(m_CmnTweener._IsEnd) {
            m_StateFuncs.SetState(ST_Idle);
        }
        float rate = 1f;
        if(m_AfterInfo._levelupExp != 0) {
            rate = m_CmnTweener._CurValue / m_AfterInfo._levelupExp;
        }
        SetExpBar(rate);
    } // State_Run ()

//////////// inner class ////////////
    /// <summary> 経験値関連の情報をまとめたやつ </summary>
    public class ExpInfo {
        /// <summary>
        /// Holds the experience inside the current level, the amount needed for the next level, and
        /// the level itself.
        /// </summary>
        public int _exp;
        public int _levelupExp;
        public int _lv;
        public ExpInfo(int exp, int levelupexp, int lv) {
            _exp = exp;
            _levelupExp = levelupexp;
            _lv = lv;
        }
    } // class ExpInfo
} // class BattleResultMiniIcon
