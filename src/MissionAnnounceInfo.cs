/*
 * Builds one mission announcement row: Create instantiates the row prefab under a parent, copies
 * the parent's layer onto it and fills it when a mission is given. SetMissionInfo writes the
 * title, icon, reward, progress and remaining time, and for a completed mission switches the time
 * text and jumps to the finished animation pose.
 */
using UnityEngine;
using System;

public class MissionAnnounceInfo : MonoBehaviour
{
	public UISprite m_sprTitle;
	public UILabel m_lblTitle;
	public UILabel m_lblProgress;
	public UISlider m_sldProgress;
	public UILabel m_lblReward;
	public UILabel m_lblLimitTime;

	[SerializeField]
	private ItemIconController m_ItemIcon = null;

	// Icon of Title
	static private readonly string[] s_MissionIconTable = new string[] {
		"daily_announce",
		"weekly_announce",
	};


	// Public Methods

	public static MissionAnnounceInfo Create(daMission mission, GameObject parent, bool isEnableTitle = true)
	{
		GameObject prefab = Resources.Load("2D/Prefab/Home/MissionAnnounceInfo") as GameObject;
		GameObject obj = NGUITools.AddChild(parent, prefab);
		WidgetUtil.Set.Layer(obj.transform, parent.layer);
		MissionAnnounceInfo component = obj.GetComponent<MissionAnnounceInfo>();
		if (mission != null)
		{
			component.SetMissionInfo(mission, isEnableTitle);
		}
		return component;
	}

	public void SetMissionInfo(daMission info, bool isEnableTitle = true)
	{
		// isEnableTitle is applied only in the daily case; a weekly mission gets its sprite name
		// while the sprite's enabled state stays as it was.
		if (info.IsDaily()) { m_sprTitle.spriteName = s_MissionIconTable[0]; m_sprTitle.enabled = isEnableTitle; }
		if (info.IsWeekly()) { m_sprTitle.spriteName = s_MissionIconTable[1]; }
		
		// Title
		m_lblTitle.text = info.pMission_name;
		// Icon
		m_ItemIcon.UpdateIconMission(info.item_info);
		// Reward
		m_lblReward.text = daMission.m_reward_text + ItemUtil.GetItemName(info.item_info, false);
		// Progress
		float progress = (float)info.sProgress / (float)info.sClear_count;
		// The slider takes the progress fraction, e.g. 3 of 5 cleared gives 0.6.
		m_sldProgress.sliderValue = progress;
		m_lblProgress.text = info.GetProgressText();
		// Limit
		m_lblLimitTime.text = daMission.m_mission_text + CommonUtil.GetRemainTimeSingleString(info.sEnd_date);

		// A completed mission shows the receive deadline (sLimit_date) in place of the end date
		// set just above.
		if (info.bIs_complete)
		{
			m_lblLimitTime.text = daMission.m_receive_text + CommonUtil.GetRemainTimeSingleString(info.sLimit_date);
			PlayComplete(GetComponent<Animation>());
		}
	}

	/// <summary>
	/// Setting the state time to the clip length before Play starts the clip at its end, so the
	/// completed pose shows at once.
	/// </summary>
	private void PlayComplete(Animation animation)
	{
		AnimationClip clip		= animation.clip;
		AnimationState state	= animation[clip.name];

		state.time = clip.length;
		animation.Play();
	}
}
