/*
 * Passes the unit's skill level to every emblem, and each emblem compares it with its own arousal
 * level.
 */
using UnityEngine;

/// <summary>
/// 覚醒の紋章の並び.
/// </summary>
public class HeroDetailArousal : MonoBehaviour
{
	public HeroDetailArousalEmblem[] m_Emblems;

	public void Refresh( UnitDataInfo p )
	{
		foreach( HeroDetailArousalEmblem emblem in m_Emblems ) {
			emblem.Refresh( p.skill_level );
		}
	}
}
