/*
 * Init clears the label; Refresh shows the summon cost, or the active skill's cost at the given
 * skill level.
 */
using UnityEngine;

/// <summary>
/// マナ表示. m_bSkill ならアクティブスキル(スキルレベル分)に要るマナ, でなければ召喚マナ.
/// </summary>
public class HeroDetailMana : MonoBehaviour
{
	public bool m_bSkill;
	public UILabel m_labelValue;

	public void Init()
	{
		m_labelValue.text = "";
	}

	public void Refresh( PlayerMstUnit p, int skillLv )
	{
		int mana = p.mana_cost;
		if( m_bSkill ) {
			ActiveSkillInfo info = DataManager.skill.GetActiveSkillBySetID( p.unit_info.activeskill_set_id, skillLv );
			if( info == null ) {
				// When no skill matches the set and level, the label shows dashes instead of a
				// number.
				m_labelValue.text = "----";
				return;
			}
			mana = info.mana_cost;
		}
		m_labelValue.text = mana.ToString();
	}
}
