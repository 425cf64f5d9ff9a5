/*
 * Shows a friend's point progress toward the next campaign reward as a slider and animates it
 * toward new values. Create instantiates the prefab and seeds the gauge through SetPoint.
 * SetTargetPoint then sets a per-second rate that Update applies each frame in UpdateGauge, after
 * which UpdateWidgets switches the max indicator, the button pulse and the gauge color from the
 * slider value. The rate field doubles as the animation flag: it is zeroed when the target, the
 * limit or zero is reached, which also stops the looping sound. Clicking the detail button opens
 * FriendPointRewardDialog, whose result resets the friend's points and is passed on to the
 * registered callback.
 */
using System;
using UnityEngine;

// フレンドポイント情報の表示
public class FriendPointInfo : MonoBehaviour
{
    [SerializeField]
    private UISlider                    m_slider_point_gauge;       // ポイントゲージ

	[SerializeField]
    private GameObject                  m_go_node_max;              // 最大容量に達した時に有効になるノードのゲームオブジェクト
	
    [SerializeField]
    private GameObject                  m_go_node_btn_inner;        // 内側 画像ボタンのゲームオブジェクト

    [SerializeField]
    private UISlicedSprite              m_go_gauge_foreground;          // ゲージの前景スプライト

    private TweenScale                  m_tween_btn_effect;         // 内側 画像ボタンのエフェクト用TweenScale


    private TweenColor 					m_tween_gauge_effect;
    
    /// <summary>
    /// Defaults to 100 until SetPoint or SetTargetPoint replaces it with the campaign's required
    /// points; CalculateGaugeValue divides by it.
    /// </summary>
    private int                         m_point_limit = 100;        // ポイント上限

    private GameObject                  m_popup_parent;             // ポップアップの親

    private FriendInfo                  m_friend_info;              // フレンド情報

    private FriendPointInfoCallback     m_callback;                 // ポップアップのコールバック

    private int                         m_point_current;            // 現在のポイント
    private int                         m_point_target;             // 目標のポイント
    /// <summary>
    /// Float accumulator behind m_point_current, so fractional gains per frame are not lost when
    /// the integer count is truncated.
    /// </summary>
    private float                       m_point_current_value;      // 現在のポイント
    /// <summary>
    /// Signed: negative when the gauge counts down. Zero means no animation, which both UpdateGauge
    /// and OnClickFriendPointDetail test.
    /// </summary>
    private float                       m_add_per_sec;              // 1秒ごとの加算ポイント

    private SoundSE                     m_se_gauge_loop;            // ゲージアニメのループSE
    private bool                        m_is_gauge_animating;       // ゲージがアニメーション中かどうか



    public bool IsGaugeAnimating
    {
        get { return m_is_gauge_animating; }
        private set { m_is_gauge_animating = value; }
    }


    /**
	 * 生成
	 */
    public static FriendPointInfo Create(FriendInfo friend_info, GameObject parent)
    {
        GameObject prefab = Resources.Load("2D/Prefab/Friend/FriendPointInfo") as GameObject;
        prefab = NGUITools.AddChild(parent, prefab);
        WidgetUtil.Set.Layer(prefab.transform, parent.layer);
		
        FriendPointInfo ret = prefab.GetComponent<FriendPointInfo>();
        // Init runs here, before Start, so the slider is set at once; the tween references used by
        // UpdateWidgets are only cached later in Start.
        ret.Init(friend_info);
		
        return ret;
    }

    /*
	 * 初期化
	 */
    private void Init(FriendInfo friend_info)
    {
        m_friend_info = friend_info;
        SetPoint(friend_info);
    }

    void Start()
    {
        m_tween_btn_effect   = m_go_node_btn_inner.GetComponent<TweenScale>();
        m_tween_gauge_effect = m_go_gauge_foreground.GetComponent<TweenColor>();
    }

    void Update()
    {
        // The gauge runs first so UpdateWidgets reacts to the slider value set in the same frame.
        UpdateGauge(Time.deltaTime);
        UpdateWidgets();
    }

    /**
     * ゲージの更新
     */
    private void UpdateGauge(float delta_time)
    {
        // Tolerance comparison against zero. Every end condition resets the rate to exactly 0.0f,
        // so this turns false on the following frame.
        m_is_gauge_animating = !MathUtil.FloatEquals(0.0f, m_add_per_sec, 0.00001f);

        if (m_is_gauge_animating)
        {
            int prev_point = m_point_current;

            // Example: going from 40 to 70 over 2 seconds gives 15 per second. At a delta of 0.02
            // s each frame adds 0.3, so the integer count steps up every few frames.
            m_point_current_value += (m_add_per_sec * delta_time);
            m_point_current        = (int)m_point_current_value;

            // The loop sound is created once per animation and kept until the rate returns to
            // zero.
            if (null == m_se_gauge_loop)
            {
                m_se_gauge_loop = Singleton<SoundManager>.GetInstance().PlaySELoop(eSound.COUNT_UP01);
            }

            // 目標値を超えた場合
            if (Math.Min(prev_point, m_point_current) <= m_point_target && Math.Max(prev_point, m_point_current) >= m_point_target)
            {
                // The target counts as reached when it lies between the previous and new count
                // inclusive, which works in both directions. For example, prev 69, new 71 and
                // target 70 snap to 70.
                m_point_current = m_point_target;
                m_add_per_sec   = 0.0f;
            }

            // 最大値を超えた場合
            else if (0.0f < m_add_per_sec && m_point_current >= m_point_limit)
            {
                // This applies only while rising: if the limit is below the target, the count
                // stops at the limit. For example, 90 → 130 with a limit of 100 halts at 100.
                m_point_current = m_point_limit;
                m_add_per_sec   = 0.0f;
            }

            // 最小値より小さくなった場合
            else if (0.0f > m_add_per_sec && 0 >= m_point_current)
            {
                // Falling counts are floored at zero in the same way.
                m_point_current = 0;
                m_add_per_sec   = 0.0f;
            }
            
            // The slider is written here only while animating; static values are written by
            // SetPoint.
            m_slider_point_gauge.sliderValue = CalculateGaugeValue(m_point_current, m_point_limit);
        }
        else
        {
            // The sound is stopped in this branch, so it also stops when the rate was zeroed by
            // SetPoint rather than by an end condition.
            if (null != m_se_gauge_loop)
            {
                m_se_gauge_loop.StopAndDestroy();
                m_se_gauge_loop = null;
            }
        }
    }

    /**
     * ウィジェットの更新
     */
    private void UpdateWidgets()
    {
        // A full gauge, including counts above the limit, which CalculateGaugeValue clamps to 1.
        if (1.0f <= m_slider_point_gauge.sliderValue)
        {
            if (false == m_go_node_max.activeSelf)
            {
                m_go_node_max.SetActive(true);
            }

            // Restarting only when the tween is disabled keeps the scale pulse from being reset
            // every frame.
            if (false == m_tween_btn_effect.enabled)
            {
                m_tween_btn_effect.Reset();
                m_tween_btn_effect.Play(true);
                m_tween_btn_effect.enabled = true;
            }

            // The foreground color is snapped to the tween's end colors rather than animated
            // between them.
            if (m_go_gauge_foreground.color != m_tween_gauge_effect.to)
            {
                m_go_gauge_foreground.color = m_tween_gauge_effect.to;
            }
        }
        else
        {
            if (m_go_node_max.activeSelf)
            {
                m_go_node_max.SetActive(false);
            }

            if (m_tween_btn_effect.enabled)
            {
                m_tween_btn_effect.enabled = false;
            }

            if (m_go_gauge_foreground.color != m_tween_gauge_effect.from)
            {
                m_go_gauge_foreground.color = m_tween_gauge_effect.from;
            }
        }
    }

    /**
     * 目標ポイントの設定
     */
    public void SetTargetPoint(FriendInfo friend_info, AddFriendPoint add_point, float duration_sec)
    {
		if (friend_info == null) { return; }
        if (null == add_point) { return; }
        // Results for a different friend are ignored.
        if (friend_info.uid != add_point.friend_uid) { return; }

		if ( DataManager.friendPointCampaign == null ) { return; };
        var reward_info = DataManager.friendPointCampaign.GetRewardInfo(friend_info);
        if ( reward_info == null ) { return; }

		// The friend's stored points already include the gain, so the animation starts from the
		// value before it: 80 stored with 30 added animates 50 → 80.
		var now		= friend_info.friend_point - add_point.add_point;
		var target	= friend_info.friend_point;
		var max		= reward_info.required_point;
		
        SetTargetPoint(now, target, max, duration_sec);
    }

    /**
     * 目標ポイントの設定
     */
    public void SetTargetPoint(int now, int target, int max, float duration_sec)
    {
        m_point_current       = now;
		m_point_limit         = max;
		m_point_target        = target;
        m_point_current_value = m_point_current;
        // The integer difference divided by float seconds gives a float rate. Equal now and target
        // give 0, so nothing animates.
        m_add_per_sec         = (target - now) / duration_sec;
    }

    /**
     * ポイントの設定
     */
    public void SetPoint(FriendInfo friend_info)
    {
        if (null == friend_info) 	  { return; }
		
		if ( DataManager.friendPointCampaign == null ) { return; };
        var reward_info = DataManager.friendPointCampaign.GetRewardInfo(friend_info);
        if ( reward_info == null ) { return; }

        SetPoint(friend_info.friend_point, reward_info.required_point);
    }

    /**
     * ポイントの設定
     */
    public void SetPoint(int now, int max)
    {
        m_point_current       = now;
		m_point_limit         = max;
        // Target equals current and the rate is zero, which stops any running animation on the
        // next UpdateGauge.
        m_point_target        = m_point_current;
        m_point_current_value = m_point_current;
        m_add_per_sec         = 0.0f;
		
		// Set directly because UpdateGauge only writes the slider while animating.
		m_slider_point_gauge.sliderValue = CalculateGaugeValue(now, max);
    }

    /**
     * ゲージの割合を算出
     */
    private float CalculateGaugeValue(int now, int max)
    {
        float percentage = 0.0f;

        // Values at or above the limit report a full gauge. For example, 25 of 100 gives 0.25 and
        // 120 of 100 gives 1.
        if (now >= max)
        {
            percentage = 1.0f;
        }
        else
        {
            percentage = (float)now / (float)max;
        }
		
        return percentage;
    }


    /**
	 * 親オブジェクトの登録
	 */
    public void SetPopupParent(GameObject parent)
    {
        m_popup_parent = parent;
    }

    /**
	 * コールバックの登録
	 */
    public void SetCallback(FriendPointInfoCallback callback)
    {
        m_callback = callback;
    }

    /**
     * フレンドポイント詳細ボタンが押された時の処理
     */
    private void OnClickFriendPointDetail()
    {
		// Clicks are ignored while the gauge is still moving or before a popup parent is
		// registered.
		if ( false == MathUtil.FloatEquals(0.0f, m_add_per_sec, 0.00001f) || null == m_popup_parent )
        {
            return;
        }

		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_1);

        // The reward can be claimed once the count reaches the limit, including a count above the
        // limit.
        bool is_can_get_reward = m_point_current >= m_point_limit;			// 最大容量かそうでないか 
        FriendPointRewardDialog.Create(m_popup_parent, m_friend_info, is_can_get_reward, OnCallbackFriendPointRewardDialog);
    }

    /**
     * フレンドポイント報酬受け取りダイアログのコールバック
     */
    private void OnCallbackFriendPointRewardDialog(int status, FriendInfo friend_info)
    {
		if (status == (int)FriendPointRewardDialog.eStatus.GetReward) {
            // A claimed reward adds one to the user's present count.
            ++DataManager.user.present_num;
			foreach (var f in DataManager.friend.friend_list) {                  // フレンド一覧からフレンド情報を取得
				if (f.uid == friend_info.uid) {
                    // The matching cached friend has its points reset and its repeat count
                    // advanced within the campaign's bounds. The copy held here is then updated
                    // field by field, and the gauge is redrawn from zero.
                    f.friend_point = 0;
                    f.repeat_count = DataManager.friendPointCampaign.ClampRepeatCount(f.friend_point_campaign_mst_id, f.repeat_count + 1);
					m_friend_info.friend_point = f.friend_point;
					m_friend_info.friend_point_campaign_mst_id = f.friend_point_campaign_mst_id;
                    m_friend_info.repeat_count = f.repeat_count;
                    SetPoint(f);
					break;
				}
			}
		}
		
        // The outer callback runs for every status, not only for a claimed reward.
        if (null != m_callback)
        {
            m_callback(status, friend_info);
        }
    }
}
