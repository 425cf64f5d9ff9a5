/*
 * Shows the unit's happiness value with its icon.
 */
using UnityEngine;

/// <summary>
/// ヒーローのなつき度表示. 負の値で隠す.
/// </summary>
public class HeroHappiness : MonoBehaviour
{
	public UISprite m_icon;
	public UILabel m_labelValue;

	public void Refresh( UnitDataInfo p )
	{
		SetValue( p.happiness );
	}

	public void SetValue( int n )
	{
		// Zero is still shown; a negative value hides the icon and the label and leaves the old
		// text in place.
		bool bShow = (n >= 0);
		if( m_icon != null ) {
			m_icon.gameObject.SetActive( bShow );
		}
		m_labelValue.gameObject.SetActive( bShow );
		if( bShow ) {
			m_labelValue.text = n.ToString();
		}
	}
}
