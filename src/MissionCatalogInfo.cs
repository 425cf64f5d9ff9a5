/*
 * Drives one mission row in the mission catalog dialog. Create instantiates the prefab and fills
 * it through SetMissionInfo, which ends in SetComplete to put the completion animation and labels
 * into the right state. Create then finds the enclosing UIPanel, the draggable panel and the
 * dialog, and stores the three callbacks. Update closes an open reward balloon once the row
 * scrolls out of the panel's visible area. The reward button sends a mission/reward request and
 * reports back through the reward or error callback. The slide methods attach a MissionCloseTween
 * to move the row.
 */
using UnityEngine;
using System;

public class MissionCatalogInfo
	: MonoBehaviour
{
	[SerializeField][Header("daMission")] public daMission			m_mission;
	[SerializeField]				public UISprite					m_sprIconCenter;
	[SerializeField]				public UILabel					m_lblIconText;
	[SerializeField]				public UILabel					m_lblTitle;
	[SerializeField]				public UILabel					m_lblProgress;
	[SerializeField]				public UISlider					m_sldProgress;
	[SerializeField]				private ItemIconController		m_ItemIcon;
	[SerializeField]				public UILabel					m_lblReward;
	[SerializeField]				public GameObject				m_objLimitTime;
	[SerializeField]				public UILabel					m_lblLimitTime;
	[SerializeField]				public GameObject				m_objButton;
	[SerializeField]				public GameObject				m_objBaloon;
	[SerializeField]				public GameObject				m_objJump;
	[SerializeField]				public GameObject				m_objIconNew;

	[SerializeField]				private UIPanel					m_Panel;
	private							UIDraggablePanel				m_Draggable;
	private							MissionCatalogDialog			m_Dialog;

	public							enum	eState{
		Idle		=0,
		Reward		,
		SlideOut	,
		SlideIn		,
	};
	[SerializeField]				private eState					m_State;

	private							MissionDetailCallback			m_DetailCallback;
	private							MissionRewardCallback			m_RewardCallback;
	private							MissionErrorCallback			m_ErrorCallback;

	/// <summary>
	/// Indexed by sMission_type_mst_id: 0 is empty, then daily, weekly, normal and event. Entries
	/// may start with an NGUI colour tag. The event entry is only a tag, because the quest name is
	/// appended after it. An id outside 0–4 throws IndexOutOfRangeException.
	/// </summary>
	public static string[]		MissionTypeText			= new string[]{
		"",
		"[d73f10]デイリーミッション",	// デイリー
		"[0162ad]ウィークリーミッション",	// ウィークリー
		"ノーマルミッション",			// ノーマル
		"[c12d49]",			// イベント
	};
	/// <summary>
	/// Uses the same indices as MissionTypeText. SetComplete uses these colours in its place once a
	/// mission is complete.
	/// </summary>
	public static string[]		MissionTypeCompText			= new string[]{
		"",
		"[916e28]デイリーミッション",	// デイリー
		"[1e3746]ウィークリーミッション",	// ウィークリー
		"ノーマルミッション",			// ノーマル
		"[a05a5a]",			// イベント
	};
	/// <summary>
	/// Sprite names for the centre icon, using the same type-id indices.
	/// </summary>
	public static string[]		MissionTypeIcon			= new string[]{
		"",
		"daily_icon",		// デイリー
		"weekly_icon",		// ウィークリー
		"normal_icon",		// ノーマル
		"event_icon",		// イベント
	};

	//
	//	生成関数
	//	設置場所(Parent)
	//	ダイアログオブジェクト
	//	設置位置
	//	詳細ボタンのコールバック
	//	受取ボタンのコールバック
	//	エラーボタンのコールバック
	//
	public static MissionCatalogInfo	Create(daMission mission,GameObject parent,GameObject dialog,Vector3 pos,MissionDetailCallback detailCallback=null,MissionRewardCallback	rewardCallback=null,MissionErrorCallback errorCallback=null){
		// The dialog object must carry a MissionCatalogDialog. The click handlers use its
		// windowAnime to ignore clicks while it plays.
		GameObject res = Resources.Load("2D/Prefab/Home/MissionCatalogInfo") as GameObject;
		res = NGUITools.AddChild(parent,res);
		WidgetUtil.Set.Layer( res.transform, parent.layer );
		MissionCatalogInfo info = res.GetComponent<MissionCatalogInfo>();
		info.m_mission = mission;
		// SetMissionInfo reads its argument, but SetComplete (called inside it) and CheckJumpButton
		// read m_mission, so it must be assigned before SetMissionInfo runs.
		info.SetMissionInfo(mission);
		// The panel is searched from the parent upward. If none is found, m_Panel is null and
		// Update never auto-closes the balloon.
		info.m_Panel = parent.GetComponentInParent<UIPanel>();
		info.m_Draggable = parent.GetComponentInParent<UIDraggablePanel>();
		info.m_Dialog = dialog.GetComponent<MissionCatalogDialog>();
		info.transform.localPosition = pos;
		info.m_DetailCallback = detailCallback;
		info.m_RewardCallback = rewardCallback;
		info.m_ErrorCallback = errorCallback;
		info.CheckJumpButton();

		return info;
	}

	void	Update()
	{
		// When the row's world position leaves the panel's visible region, an open balloon is
		// deactivated at once, without its tween. The detail callback then gets true, whereas a
		// user toggle passes false.
		if(m_Panel!=null && !m_Panel.IsVisible( this.transform.position ) ){
			if(m_objBaloon.activeInHierarchy){
				m_objBaloon.SetActive(false);

				if(m_DetailCallback!=null){
					m_DetailCallback(this,true);
				}
			}
		}
	}

	public void			SetMissionInfo(daMission info){
		m_sprIconCenter.spriteName = MissionTypeIcon[info.sMission_type_mst_id];
		m_lblIconText.text = MissionTypeText[info.sMission_type_mst_id];
		m_lblTitle.text = info.pMission_name;
		// イベントだったらクエスト名も付与
		if(info.IsEvent() && info.sQuest_mst_id>0){
			var quest_info = DataManager.field.GetQuestInfoByWorld(info.sQuest_mst_id);
			if(quest_info != null) {
				m_lblIconText.text += quest_info.detail.quest_name;
			}
		}

		m_ItemIcon.UpdateIconMission(info.item_info);
		m_lblReward.text = daMission.m_reward_text + ItemUtil.GetItemName(info.item_info, false);

		// For example, 3 of 10 gives 0.3. Because the division is in float, a zero sClear_count
		// yields Infinity or NaN rather than an exception.
		float progress = (float)info.sProgress/(float)info.sClear_count;
		m_sldProgress.sliderValue = progress;
		m_lblProgress.text = info.GetProgressText();

		// The normal mission has no time limit.
		if(info.sMission_type_mst_id == (int)daMission.eType.NormalMission){
			// ノーマルミッションは時間を表示しない
			m_objLimitTime.SetActive( false );
		}else{
			m_objLimitTime.SetActive( true );
			m_lblLimitTime.text = daMission.m_mission_text + CommonUtil.GetRemainTimeSingleString(info.sEnd_date);
		}

		// The New icon stays visible until the mission is marked read.
		m_objIconNew.SetActive( !info.bIs_read );


		// SetComplete reads m_mission, not info, so both must refer to the same mission.
		SetComplete();
	}

	/// <summary>
	/// Starts the clip at its end playing forward, so it settles on the last frame, the completed
	/// look. It also reveals the button.
	/// </summary>
	private void PlayComplete(Animation animation)
	{
		AnimationClip clip = animation.clip;
		AnimationState state = animation[clip.name];
		state.time = clip.length;
		state.speed = 1;
		animation.Play();
		m_objButton.SetActive(true);
	}

	/// <summary>
	/// Starts the clip at frame 0 playing backward, so it settles on the first frame, the
	/// not-complete look. It also hides the button.
	/// </summary>
	private void SampleComplete(Animation animation)
	{
		AnimationClip clip = animation.clip;
		AnimationState state = animation[clip.name];
		state.time = 0;
		state.speed = -1;
		animation.Play();
		m_objButton.SetActive(false);
	}

	/// <summary>
	/// Complete missions always hide the jump button. Otherwise only the CHARACTORS_COMPLETE
	/// pattern shows it. A jump button that is already active is left as is.
	/// </summary>
	private void CheckJumpButton()
	{
		if (m_mission.bIs_complete) {
			if (m_objJump.activeSelf) {
				m_objJump.SetActive(false);
			}
			return;
		}
		if (m_objJump.activeSelf) {
			return;
		}

		var id = m_mission.sMission_pattern_mst_id;
		switch(id) {
		case (int)daMission.ePattern.CHARACTORS_COMPLETE:
			m_objJump.SetActive(true);
		break;
		}
	}

	/// <summary>
	/// Only CHARACTORS_COMPLETE acts, switching to the "Review" scene. Every other pattern does
	/// nothing.
	/// </summary>
	private void OnClickExec()
	{
		var id = m_mission.sMission_pattern_mst_id;
		switch(id) {
		case (int)daMission.ePattern.CHARACTORS_COMPLETE:
			Singleton<SceneManager>.GetInstance().ChangeScene( "Review", null );
			break;
		}
	}

	/// <summary>
	/// Always resets to the not-complete look first, so incomplete missions end with the button
	/// hidden. Complete missions switch to the completed type text and the finished animation, and
	/// the limit label then shows the receive deadline taken from sLimit_date.
	/// </summary>
	private void SetComplete()
	{
		SampleComplete(this.GetComponent<Animation>());
		if(m_mission.bIs_complete == true) {
			//コンプ中&受取前だったらコンプ文を表示して動く
			m_lblIconText.text = MissionTypeCompText[m_mission.sMission_type_mst_id];
			if(m_mission.IsEvent()){
				// イベントだったらクエスト名も付与
				if(m_mission.sQuest_mst_id>0){
					var quest_info = DataManager.field.GetQuestInfoByWorld(m_mission.sQuest_mst_id);
					if(quest_info != null) {
						m_lblIconText.text += quest_info.detail.quest_name;
					}
				}
				// An event that is cleared and already claimed keeps the finished look, but hides
				// the button and time limit. It returns before the receive-deadline text is
				// written.
				if(m_mission.IsClear() && m_mission.bIs_reward_received){
					PlayComplete(this.GetComponent<Animation>());
					m_objButton.SetActive(false);
					m_objLimitTime.SetActive(false);
					return;
				}
			}				
			PlayComplete(this.GetComponent<Animation>());
			m_lblLimitTime.text = daMission.m_receive_text + CommonUtil.GetRemainTimeSingleString(m_mission.sLimit_date);

		}
	}

	/// <summary>
	/// Clicks are ignored while the dialog animates and for cleared missions. Otherwise the balloon
	/// is toggled and the detail callback gets false.
	/// </summary>
	private void 	OnClickItem()
	{
		if(m_Dialog.windowAnime.IsPlaying()){
			return;
		}
		if(m_mission.IsClear()){
			return;
		}

		if(m_objBaloon.activeInHierarchy){
			CloseItem();
		}else{
			OpenItem();
		}

		if(m_DetailCallback!=null){
			m_DetailCallback(this,false);
		}
	}

	/// <summary>
	/// Does nothing if the balloon has no TweenScale.
	/// </summary>
	public void 	OpenItem()
	{
		TweenScale ts = m_objBaloon.GetComponent<TweenScale>();
		if(ts != null){
			m_objBaloon.SetActive(true);
			ts.Play(true);
		}
	}

	/// <summary>
	/// Plays the tween in reverse. Its onFinished is replaced, not added to, and hides the balloon
	/// only when it finishes in the Reverse direction, so a later forward play leaves the balloon
	/// up.
	/// </summary>
	public void 	CloseItem(System.Action callback = null)
	{
		TweenScale ts = m_objBaloon.GetComponent<TweenScale>();
		if(ts != null){
			ts.Play(false);
			ts.onFinished = delegate(UITweener ret){
				if(ret.direction == AnimationOrTween.Direction.Reverse){
					m_objBaloon.SetActive(false);
				}
			};
		}
	}

	private void OnClickReward()
	{
		if(m_Dialog.windowAnime.IsPlaying()){
			return;
		}
		Singleton<SoundManager>.GetInstance().PlaySE( eSound.BUTTON_1 , null );
		StartRewardProcessRequest(m_mission.sUser_mission_data_id);
	}

	/// <summary>
	/// Each call adds another MissionCloseTween component. A slide-out ends by destroying this row.
	/// </summary>
	public 	void 	StartSlideOut(){
		MissionCloseTween mct = this.gameObject.AddComponent<MissionCloseTween>();
		mct.ReqSlideOut();
	}
	public 	void 	StartSlideIn(){
		MissionCloseTween mct = this.gameObject.AddComponent<MissionCloseTween>();
		mct.ReqSlideIn();
	}

	public 	void	StartSlideDown()
	{
		MissionCloseTween mct = this.gameObject.AddComponent<MissionCloseTween>();
		mct.ReqSlideDown();
	}
	
	/// <summary>
	/// An id of -1 sends a null request body. On success the user's present count goes up by one,
	/// and the reward callback gets a daMission built from the first entry of mission_array, or
	/// null if that array is empty. On failure WebAPIResultHandle runs first and then the error
	/// callback.
	/// </summary>
	private void StartRewardProcessRequest(int mission_data_id)
	{
		HttpMissionRewardProcessReq req = null;
		if (mission_data_id != -1) {
			req = new HttpMissionRewardProcessReq();
			req.user_id = DataManager.user.uid;
			req.user_mission_data_id = mission_data_id;
		}

		WebAPIRequest.Request<HttpMissionProcessRes>("mission/reward", req, (WebAPIResponseBase response) =>
		{
			HttpMissionProcessRes res = response as HttpMissionProcessRes;
			if (res.IsOk()) {
				DataManager.user.present_num++;
				daMission mission = null;
				if (res.mission_array != null && res.mission_array.Length > 0) {
					mission = new daMission();
					mission.CopyFromResponse(res.mission_array[0]);
				}

				if (m_RewardCallback != null) {
					m_RewardCallback(this,mission);
				}
			}
			else {
				WebAPIResultHandle.Handle(res, (bool result) =>
				{
					if (m_ErrorCallback != null) {
						m_ErrorCallback(this);
					}
				});
			}
		}
									 );
	}

	public void	SetDisplay(bool bDisplay)
	{
		// Activating first lets SetComplete reset the animation, which does not play on an
		// inactive object, before the row is shown or hidden.
		this.gameObject.SetActive(true);
		SetComplete();
		this.gameObject.SetActive(bDisplay);
	}
}
