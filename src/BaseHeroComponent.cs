/*
 * Base component for a hero icon that stores its list index and hero IDs and forwards click and
 * hold input to callbacks that receive that index. Both callbacks start disabled, so nothing fires
 * until EnableCallback or EnableHoldCallback turns them on, and the UIButtonScale stays enabled
 * only while at least one of them is on. Init must run before hold input works, because it wires
 * this component's hold handler into the UIButtonHoldController. The virtual Refresh,
 * RefreshRemove, UpdateIcon and SetPartyIcon methods are empty hooks for subclasses.
 */
using UnityEngine;

public class BaseHeroComponent : MonoBehaviour
{

	public UIButtonScale m_UIBtnScale;

	public int _Index { get; private set; }

	public long _HeroID { get; set; }

	public int _HeroMstID { get; set; }

	private bool m_bEnableCallback = false;
	private bool m_bEnableHoldCallback = false;
	/// <summary>
	/// Setting either flag re-checks both, so the scale effect is on when click or hold is enabled
	/// and off only when both are off; the setter uses m_UIBtnScale without a null check.
	/// </summary>
	public bool _EnableCallback {
		get { return m_bEnableCallback; }
		set {
			m_bEnableCallback = value;

			//  CallbackがEnableでないなら拡大縮小機能もEnableにしない.
			if( _EnableCallback || _EnableHoldCallback )
				m_UIBtnScale.enabled = true;
			else
				m_UIBtnScale.enabled = false;
		}
	}
	public bool _EnableHoldCallback {
		get { return m_bEnableHoldCallback; }
		set {
			m_bEnableHoldCallback = value;

			//  CallbackがEnableでないなら拡大縮小機能もEnableにしない.
			if( _EnableCallback || _EnableHoldCallback )
				m_UIBtnScale.enabled = true;
			else
				m_UIBtnScale.enabled = false;
		}
	}
	protected System.Action<int> m_OnClickCallback;
	protected System.Action<int> m_OnHoldCallback;

	/// <summary>
	/// Requires a UIButtonHoldController on the same GameObject; the stored index is what both
	/// callbacks later receive.
	/// </summary>
	public virtual void Init( int idx, System.Action<int> click = null, System.Action<int> hold = null )
	{

		this._Index = idx;
		m_OnClickCallback = click;
		m_OnHoldCallback = hold;

		UIButtonHoldController c = GetComponent<UIButtonHoldController>();
		c.Init( this.OnHoldCallback );

	}

	public virtual void SetPartyIcon(bool b) { }

	public virtual void Refresh( UnitDataInfo p, string sortName ){}

	public virtual void RefreshRemove(){}

	public virtual void UpdateIcon(){}

	public void EnableCallback( bool b )
	{
		_EnableCallback = b;
	}

	public void EnableHoldCallback( bool b )
	{
		_EnableHoldCallback = b;
	}

	/* util */
	protected string GetMaterialName( eUnitMaterialType e )
	{
		return UnitSceneUtil.GetMaterialName( e );
	}

	/// <summary>
	/// Does nothing while clicks are disabled; when clicks are enabled but no callback was given, a
	/// different sound is played and nothing else happens.
	/// </summary>
	private void OnClickIcon()
	{
		if( _EnableCallback ) {
			if( m_OnClickCallback != null ) {
				Singleton<SoundManager>.GetInstance().PlaySE( eSound.BUTTON_3 );
				m_OnClickCallback( _Index );
			} else {
				Singleton<SoundManager>.GetInstance().PlaySE( eSound.BUTTON_7 );
			}
		}
	}

	private void OnHoldCallback()
	{
		// Hold input needs both the flag and a callback, and stays silent otherwise.
		if( _EnableHoldCallback && m_OnHoldCallback != null ) {
			Singleton<SoundManager>.GetInstance().PlaySE( eSound.UNIT_DETAIL );
			m_OnHoldCallback( _Index );
		}
	}
}
