/*
 * Shows a reward item's icon and get-comment label, and plays a level-up jingle from OnPlaySE.
 */
using UnityEngine;

public class RewardItemInfo: MonoBehaviour {
	public UILabel					m_get_comment;
	
	[SerializeField]private ItemIconController			m_item;
	
	public void SetData(ItemInfo info)
	{
		m_item.UpdateIcon(info, m_get_comment, false);
	}

	void	OnPlaySE()
	{
		Singleton<SoundManager>.GetInstance().PlaySE( eSound.JINGLE_LV_UP, null );
	}
}
