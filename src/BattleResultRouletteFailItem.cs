/*
 * Shows one reward item in a panel that a scale tween opens and closes: Init passes the item to
 * the reward display and hooks the tween's finish, Open activates the object and plays forward,
 * and Close plays in reverse.
 */
using UnityEngine;


public class BattleResultRouletteFailItem : MonoBehaviour
{
	public RewardCompItemInfo m_RewardCompIteminfo;
	
	public TweenScale m_TweenScale;
	
	private GameObject			m_goMy	= null;
	
	public GameObject cachedGameObject { get {
		if( m_goMy == null )
			m_goMy = this.gameObject;
		return m_goMy;
	}}
	
	public bool IsOpened()
	{
		return ( m_TweenScale.tweenFactor >= 1.0f );
	}
	
	public void Init( ItemInfo item )
	{
		QuestInfo info = new QuestInfo();
		
		QuestRewardInfo reward = new QuestRewardInfo();
		reward.box_type = (int)QuestDefine.eReward_Box.NO;
		reward.item = item;
		
		info.reward_comp = reward;
		
		m_RewardCompIteminfo.SetDataResult( info.reward_comp.item );
		
		// ツイーン終了時のコールバック設定
		m_TweenScale.onFinished = this.OnEndTween;
	}
	
	public void Open()
	{
		cachedGameObject.SetActive(true);
		
		// 再生
		m_TweenScale.Play( true );
	}
	
	public void Close()
	{
		// 再生
		m_TweenScale.Play( false );
	}
	
	void OnEndTween( UITweener tw )
	{
		// Only a finished reverse run deactivates the object, so a finished Open leaves it shown.
		if ( tw.direction == AnimationOrTween.Direction.Reverse ) {
			cachedGameObject.SetActive( false );
		}
	}
}
