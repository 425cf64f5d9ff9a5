/*
 * The emblem is white once the skill level reaches m_iArousalLevel and gray before that; with
 * level 2 set, skill level 3 lights it and 1 does not.
 */
using UnityEngine;

/// <summary>
/// 覚醒の紋章 (覚醒レベル2～). スキルレベルが届いていれば点灯する. 押すと説明が出る (送り先は詳細画面).
/// </summary>
public class HeroDetailArousalEmblem : MonoBehaviour
{
	public int m_iArousalLevel = 2;
	public UISprite m_spriteEmblem;

	public int GetArousalLevel()
	{
		return m_iArousalLevel;
	}

	public void Refresh( int skillLevel )
	{
		m_spriteEmblem.color = (skillLevel >= m_iArousalLevel) ? Color.white : Color.gray;
	}
}
