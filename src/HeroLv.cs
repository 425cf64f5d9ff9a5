/*
 * Writes the level, or MAX, into one label and sets its color; the max and default colors come
 * from UnitDefine.
 */
using UnityEngine;

/// <summary>
/// ヒーローのレベル表示.
/// </summary>
public class HeroLv : MonoBehaviour
{
	public UILabel m_labelValue;

	public void Refresh( UnitDataInfo p )
	{
		SetValue( p.level );
	}

	public void SetValue( int n )
	{
		m_labelValue.text = n.ToString();
	}

	public void SetMax()
	{
		m_labelValue.text = "MAX";
	}

	public void SetColor( Color c )
	{
		m_labelValue.color = c;
	}

	public void SetColorLvMax()
	{
		SetColor( UnitDefine.kColorYellow );
	}

	public void SetColorLvDefault()
	{
		SetColor( UnitDefine.kColorWhite );
	}
}
