/*
 * Shows one HP or attack value on a hero strip. With no bonus, only the plain value label shows.
 * With a bonus of 1 or more, the plain label hides and the bonus text, the boosted value and the
 * base value show instead. Init picks which stat both Refresh overloads read.
 */
using UnityEngine;
public class HeroStripParam : MonoBehaviour
{
	public enum ParamType
	{
		HP,
		Atk
	}

	[SerializeField] UILabel m_labelValue;
	[SerializeField] UILabel m_labelAdd;
	[SerializeField] UILabel m_labelValue1;
	[SerializeField] UILabel m_labelValue2;

	ParamType m_eParamType;

	/// <summary>
	/// true shows the three bonus labels and hides the plain one, false does the opposite; missing
	/// labels are skipped.
	/// </summary>
	public bool _EnableFlip
	{
		set
		{
			if ( m_labelValue != null )
				m_labelValue.cachedGameObject.SetActive( !value );
			if ( m_labelAdd != null )
				m_labelAdd.cachedGameObject.SetActive( value );
			if ( m_labelValue1 != null )
				m_labelValue1.cachedGameObject.SetActive( value );
			if ( m_labelValue2 != null )
				m_labelValue2.cachedGameObject.SetActive( value );
		}
	}



	public void Init( ParamType e )
	{
		m_eParamType = e;
	}

	/// <summary>
	/// E.g. plus_hp 5, hp 1000 and plused_hp 1050 show +5%, or +5EX when ex is above 0, together
	/// with 1050 and 1000, and hide the plain label.
	/// </summary>
	public virtual void Refresh( UnitDataInfo p, int ex )
	{
		m_labelAdd.cachedGameObject.SetActive( true ); //Hide()を取ります

		if ( m_eParamType == ParamType.HP )
		{
			SetValue( p.plused_hp );
			SetPlus( p.plus_hp , p.hp , p.plused_hp, ex);
			SetValue2( p.hp );
			_EnableFlip = p.plus_hp >= 1;
		}
		else
		{
			SetValue( p.plused_attack );
			SetPlus( p.plus_attack, p.attack , p.plused_attack, ex );
			SetValue2( p.attack );
			_EnableFlip = p.plus_attack >= 1;
		}
	}

	void SetValue2( int value )
	{
		if( m_labelValue2 != null )
		{
			m_labelValue2.text = string.Format( "{0}", value );
		}
	}

	public void Refresh( UnitMstInfo p )
	{
		// Master data carries no bonus, so only the plain value stays visible.
		m_labelAdd.cachedGameObject.SetActive( false );

		if ( m_eParamType == ParamType.HP )
		{
			SetValue( p.hp );
		}
		else
		{
			SetValue( p.attack );
		}

		_EnableFlip = false;
	}

	public void SetValue( int value )
	{
		m_labelValue.text = value.ToString();


		// This mirror of the plain value is overwritten with the boosted value when SetPlus runs.
		if( m_labelValue1 != null )
		{
			m_labelValue1.text = value.ToString();
		}
	}

	public void SetPlus( int value, int basevalue, int upvalue , int ex)
	{
		bool b = value >= 1;
		m_labelAdd.cachedGameObject.SetActive( b ); //Hide()を取ります

		m_labelValue1.cachedGameObject.SetActive(b);
		m_labelValue2.cachedGameObject.SetActive(b);
		m_labelValue.cachedGameObject.SetActive(!b);


		if(ex>0){
			m_labelAdd.text = string.Format( "+{0}EX", value );
		}else{
			m_labelAdd.text = string.Format( "+{0}%", value );
		}
		
		m_labelValue1.text = string.Format("{0}",upvalue);
		m_labelValue2.text = string.Format("{0}",basevalue);
		
	}
}
