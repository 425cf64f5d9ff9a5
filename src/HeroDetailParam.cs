/*
 * Init chooses HP or attack and sets its sprite. Refresh then shows either the value with bonuses
 * and a bonus label for an owned unit, or the plain master value with no bonus.
 */
using UnityEngine;

/// <summary>
/// ヒーロー詳細の HP / 攻撃力表示. 装備加算があれば "+n%" (EXなら "+nEX") を添える.
/// </summary>
public class HeroDetailParam : MonoBehaviour
{
	public enum ParamType
	{
		HP,
		Atk
	}

	public UISprite m_spriteParam;
	public UILabel m_labelValue;
	public UILabel m_labelPlus;

	private ParamType m_eParamType = ParamType.HP;

	public void Init( ParamType e )
	{
		m_eParamType = e;
		if( m_spriteParam != null ) {
			m_spriteParam.spriteName = (e == ParamType.HP) ? "HP 1" : "ATK";
		}
	}

	// 所持ヒーロー
	public void Refresh( UnitDataInfo p )
	{
		if( m_eParamType == ParamType.HP ) {
			// The main label shows the value with bonuses already added; the plus amount only
			// drives the extra label.
			Set( p.plused_hp, p.plus_hp, p.is_ex() );
		} else {
			Set( p.plused_attack, p.plus_attack, p.is_ex() );
		}
	}

	// マスタのみ (加算なし)
	public void Refresh( UnitMstInfo p )
	{
		Set( (m_eParamType == ParamType.HP) ? p.hp : p.attack, 0, 0 );
	}

	private void Set( int value, int plus, int is_ex )
	{
		m_labelValue.text = value.ToString();
		if( m_labelPlus == null ) {
			return;
		}
		// A plus of 0 hides the extra label, but its text is still set.
		m_labelPlus.cachedGameObject.SetActive( plus >= 1 );
		// For example, a plus of 5 reads "+5EX" when is_ex is positive and "+5%" otherwise.
		m_labelPlus.text = (is_ex > 0) ? string.Format( "+{0}EX", plus ) : string.Format( "+{0}%", plus );
	}
}
