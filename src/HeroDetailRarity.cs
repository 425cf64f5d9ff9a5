/*
 * Converts the rarity to a star count and shows only that many star sprites, starting from the
 * first.
 */
using UnityEngine;

/// <summary>
/// レアリティの星. 星の数だけ表示する.
/// </summary>
public class HeroDetailRarity : MonoBehaviour
{
	public UISprite[] m_spriteStars;

	public void Refresh( PlayerMstUnit p )
	{
		int num = UnitSceneUtil.GetUnitRarityStarNum( (UnitRarity)p.rarity );
		for( int i = 0; i < m_spriteStars.Length; i++ ) {
			m_spriteStars[i].gameObject.SetActive( i < num );
		}
	}
}
