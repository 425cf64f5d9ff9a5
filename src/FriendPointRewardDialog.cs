/*
 * Popup that shows the reward currently earned by a friend's points and the reward after it, and
 * lets the player claim the current one. Create instantiates the prefab, and Init fills both
 * rewards and takes over the back button. The claim button sends a request whose response records
 * a status and closes the window. Closing plays the scale tween in reverse; when it ends,
 * TweenEventReceiver restores the saved back button handler, reports the status to the caller and
 * destroys the dialog.
 */
using UnityEngine;

public class FriendPointRewardDialog : MonoBehaviour
{
    public enum eStatus
    {
        Error   = -1,   // エラー
        Close   = 0,    // 閉じる
        GetReward,      // 報酬受け取り
    }



    [SerializeField]
    UITweener m_TweenScale;


	public UILabel					m_CurrentRewardLabel;
    public ItemIconController       m_CurrentRewardIcon;
	
	public UILabel					m_RewardTipsLabel;					// 報酬説明文


    public ItemIconController       m_NextRewardIcon;                   // 報酬アイコン
    public UILabel                  m_NextRewardLabel;                  // 報酬名称

	public GameObject 				m_RewardGetBtn;						// 報酬受け取りボタン

    private FriendInfo              m_friend_info;                      // フレンド情報
	private bool					m_is_can_get_reward;				// true：報酬受け取りボタンを押すことが出来る
    private FriendPointRewardDialogCallback    m_callback;             // 呼び出し元に戻る時に呼ぶコールバック
    /// <summary>
    /// Starts as Close, the enum's zero value, so closing without a claim reports Close.
    /// </summary>
    private eStatus                 m_callback_status;                  // 呼び出し元に返すステータス
    /// <summary>
    /// Set while a claim request is outstanding so that repeated button presses are ignored.
    /// </summary>
    private bool                    m_is_connect;                       // 通信中かどうか

    private System.Action           m_save_backbtn_callback;



    /**
     * 生成
     */
    public static FriendPointRewardDialog Create(GameObject parent, FriendInfo friend_info, bool is_can_get_reward, FriendPointRewardDialogCallback callback = null)
    {
        GameObject prefab = Resources.Load("2D/Prefab/Friend/FriendPointRewardDialog") as GameObject;
        prefab = NGUITools.AddChild(parent, prefab);
        WidgetUtil.Set.Layer(prefab.transform, parent.layer);

        FriendPointRewardDialog result = prefab.GetComponent<FriendPointRewardDialog>();
		        result.Init(friend_info, is_can_get_reward, callback);

        Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_OPEN01);

        return result;
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    /**
     * 初期化
     */
    private void Init(FriendInfo friend_info, bool is_can_get_reward,  FriendPointRewardDialogCallback callback)
    {
        m_friend_info  = friend_info;
		m_is_can_get_reward = is_can_get_reward;
        m_callback     = callback;

        // バックボタン待避
        m_save_backbtn_callback = ApePlugin.ButtonInterface.GetBackBtnCallback();
        ApePlugin.ButtonInterface.SetBackBtnCallback(OnClickClose);
		
        SetCurrentReward( );
        SetNextReward();
    }

    private void SetCurrentReward()
	{
		if ( DataManager.friendPointCampaign == null ) { return; }

        var reward_info = DataManager.friendPointCampaign.GetRewardInfo( m_friend_info );
		if ( reward_info == null ) { return ; }

		var item_info = reward_info.item_info;
		if ( item_info == null ) { return ; }

        m_CurrentRewardIcon.UpdateIcon(item_info);			// 貰えるアイテムアイコン
		m_CurrentRewardLabel.text = ItemUtil.GetItemName(item_info);	// 貰えるアイテムの名前
		
		// Exactly one of these is visible: the explanation when the reward cannot be claimed, or
		// the claim button when it can.
		m_RewardTipsLabel.enabled = !m_is_can_get_reward;				// 報酬説明文
		m_RewardGetBtn.SetActive( m_is_can_get_reward ); 				// 報酬受け取りボタン
	}

    private void SetNextReward()
    {
		if ( DataManager.friendPointCampaign == null ) { return; }

		// The next reward is looked up by campaign id with the repeat count advanced by one.
		var reward_info = DataManager.friendPointCampaign.GetRewardInfo(m_friend_info.friend_point_campaign_mst_id, m_friend_info.repeat_count +1 );
		if ( reward_info == null ) { return ; }

        var item_info = reward_info.item_info;
        if (null == item_info ) { return; }

        m_NextRewardIcon.UpdateIcon(item_info);					// 報酬アイコン
        m_NextRewardLabel.text = ItemUtil.GetItemName(item_info);	// 報酬名称
    }

    private void OnClickRewardGetBtn()
    {
        if (m_is_connect)
        {
            return;
        }

        Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_1);

		//--------------------
		// 報酬受け取り通信
		HttpGetFriendPointBonusReq request = new HttpGetFriendPointBonusReq();
        request.friend_uid        = m_friend_info.uid;

        m_is_connect = true;
        // The flag is cleared in the response handler, whichever way the request turns out.
        WebAPIRequest.Request<WebAPIResponseBase>("friend/get_friend_point_bonus", request, OnResponsedHttpGetFriendPointBonus);
    }

    private void OnResponsedHttpGetFriendPointBonus(WebAPIResponseBase response)
    {
        if (response.IsOk())
        {
            m_callback_status = eStatus.GetReward;

            // After the message is dismissed, the window closes and the callback receives
            // GetReward.
            MessageHandle.Handle(
                eMessageCode.GetFriendPointBonus,
                (is_ok) =>
                {
                    CloseWindow();
                });
        }
        else
        {
            // On failure the caller later receives Error once the result dialog is closed.
            m_callback_status = eStatus.Error;

            WebAPIResultHandle.Handle(response, (is_ok) =>
                {
                    CloseWindow();
                });
        }

        m_is_connect = false;
    }

    private void OnClickClose()
    {
       CloseWindow();
    }

    private void CloseWindow()
    {
        // An enabled tween means the window is already animating, so repeated close requests are
        // dropped.
        if (m_TweenScale.enabled)
        {
            return;
        }

        Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_CLOSE);

        // バックボタン無効化
        ApePlugin.ButtonInterface.SetBackBtnCallback(null);
        // Reversing the scale tween animates the window out; its completion is handled in
        // TweenEventReceiver.
        m_TweenScale.Play(false);
    }

    private void TweenEventReceiver(UITweener sender)
    {
        // Only the end of the reverse (closing) tween finishes the dialog; forward completions are
        // ignored.
        if (sender.direction == AnimationOrTween.Direction.Reverse)
        {
            // バックボタン復帰
            ApePlugin.ButtonInterface.SetBackBtnCallback(m_save_backbtn_callback);

            if (null != m_callback)
            {
                m_callback((int)m_callback_status, m_friend_info);
            }

            Destroy(gameObject);
        }
    }
}
