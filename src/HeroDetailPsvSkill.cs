/*
 * Fills the labels in list order up to the number of labels; further entries are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// パッシブアビリティの一覧. 無いスロットは隠す.
/// </summary>
public class HeroDetailPsvSkill : MonoBehaviour
{
	public UILabel[] m_labelNames;

	public void Refresh( IEnumerable<PassiveSkillInfo> list )
	{
		int i = 0;
		foreach( PassiveSkillInfo info in list ) {
			if( i >= m_labelNames.Length ) {
				break;
			}
			// A null entry hides its label but still uses up that slot.
			m_labelNames[i].gameObject.SetActive( info != null );
			if( info != null ) {
				m_labelNames[i].text = info.name;
			}
			i++;
		}
		// Labels past the end of the list are hidden.
		for( ; i < m_labelNames.Length; i++ ) {
			m_labelNames[i].gameObject.SetActive( false );
		}
	}
}
