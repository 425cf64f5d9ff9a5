/*
 * Tints a tab's background, icon and title with the on or off colour to match a checkbox on the
 * same GameObject. FixedUpdate polls the checked state and repaints only when it changes.
 */
using UnityEngine;

public class TabColorController : MonoBehaviour
{
	public UISprite m_BG;
	public UISprite m_Icon;
	public UILabel m_Titele;

	private UICheckbox m_Checkbox;
	private UIApeCheckbox m_ApeCheckbox;
	private bool m_IsChecked;

	public Color m_OnColor = Color.white;
	public Color m_OffColor = Color.gray;

	// Use this for initialization
	void Start ()
	{
		m_Checkbox = GetComponent<UICheckbox>();
		m_ApeCheckbox = GetComponent<UIApeCheckbox>();

		UpdateTab(false);
	}
	
	// Update is called once per frame
	void FixedUpdate ()
	{
		// A UICheckbox takes priority, and the UIApeCheckbox is polled only when no UICheckbox is
		// present.
		if( m_Checkbox != null )
		{
			if( m_IsChecked != m_Checkbox.isChecked )
			{
				UpdateTab( m_Checkbox.isChecked );
			}
		}
		else if( m_ApeCheckbox != null && m_IsChecked != m_ApeCheckbox.isChecked )
		{
			UpdateTab( m_ApeCheckbox.isChecked );
		}
	}

	public void UpdateTab( bool isChecked )
	{
		m_IsChecked = isChecked;
		if( isChecked )
		{
			UpdateColor( m_OnColor );
		}
		else
		{
			UpdateColor( m_OffColor );
		}
	}

	public void UpdateColor(Color col)
	{
		// Each target is optional, so unassigned sprites or labels are skipped.
		if( m_BG != null )
		{
			m_BG.color = col;
		}
		if( m_Icon != null )
		{
			m_Icon.color = col;
		}
		if( m_Titele != null )
		{
			m_Titele.color = col;
		}
	}
}
