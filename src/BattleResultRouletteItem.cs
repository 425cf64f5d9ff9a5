/*
 * Passes one reward item to its reward display through a throwaway quest reward with box type NO;
 * its animation is taken from that display's object.
 */
using UnityEngine;

public class BattleResultRouletteItem : MonoBehaviour {
	
	public RewardCompItemInfo m_RewardCompIteminfo;
	
	public Animation cachedAnimation
	{
		get {
			if( m_myAnim == null )
				m_myAnim = m_RewardCompIteminfo.GetComponent<Animation>();
			return m_myAnim;
		}
	}
	
	Animation		m_myAnim		= null;
	
	public void Init( ItemInfo item )
	{
		QuestInfo info = new QuestInfo();
		
		QuestRewardInfo reward = new QuestRewardInfo();
		reward.box_type = (int)QuestDefine.eReward_Box.NO;
		reward.item = item;
		
		info.reward_comp = reward;
		
		m_RewardCompIteminfo.SetDataResult( info.reward_comp.item );
	}
}
