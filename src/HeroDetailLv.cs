/*
 * Shows the level through HeroLv, uses the max color at or above the master's max level, and adds
 * the max level in parentheses.
 */
using UnityEngine;

/// <summary>
/// ヒーロー詳細のレベルと最大レベル.
/// </summary>
public class HeroDetailLv : MonoBehaviour
{
	public HeroLv m_Lv;
	public UILabel m_labelMax;

	public void Refresh( UnitDataInfo p )
	{
		PlayerMstUnit mst = DataManager.unit.GetPlayerUnit( p.unit_player_mst_id );
		// The master entry for this unit must exist.
		int maxLv = mst.GetMaxLv();
		m_Lv.Refresh( p );
		// For example, level 50 with a max of 50 uses the max color.
		SetColor( p.level >= maxLv );
		SetMaxLvText( maxLv );
	}

	// マスタのみ: 持っていないのでLv1
	public void Refresh( PlayerMstUnit p )
	{
		m_Lv.SetValue( 1 );
		SetColor( false );
		SetMaxLvText( p.GetMaxLv() );
	}

	private void SetColor( bool bMax )
	{
		if( bMax ) {
			m_Lv.SetColorLvMax();
		} else {
			m_Lv.SetColorLvDefault();
		}
	}

	private void SetMaxLvText( int n )
	{
		m_labelMax.text = "(max:" + n.ToString() + ")";
	}
}
