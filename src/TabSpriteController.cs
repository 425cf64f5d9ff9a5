/*
 * Keeps a tab's background sprite and label colours in step with a UICheckbox or UIApeCheckbox on
 * the same GameObject. FixedUpdate compares each checkbox's state against the cached m_IsChecked
 * and calls UpdateTab, which swaps the background sprite name and recolours the label and its
 * effect. SetDisableTab greys the tab and makes every later UpdateTab return early, which freezes
 * the tab's look.
 */
using UnityEngine;

public class TabSpriteController : MonoBehaviour
{
	[SerializeField]
	private UISprite m_BG;
	[SerializeField]
	private UILabel m_Text;

	private UICheckbox m_Checkbox;
	private UIApeCheckbox m_ApeCheckbox;

	// Tabのタイプ
	public int TabType;
  
	// 選択しているか
	private bool m_IsChecked;
	#region アクティブか出ない場合のカラー
	// ChildTweet用
	private readonly Color m_ActiveColor = new Color(70.0f / 255f, 50.0f / 255f, 0.0f, 1.0f);
	private readonly Color m_DiactiveColor = Color.white;
	private readonly Color m_ActiveShadowColor = Color.white;
	/// <summary>
	/// The alpha works out to 0.0274509817 × 10 ≈ 0.2745.
	/// </summary>
	private readonly Color m_DiactiveShadowColor = new Color(0.0f, 0.0f, 0.0f, 0.0274509817f * 10.0f);

	// SetableDisable用
	private bool m_bEnable = true;
	private readonly Color m_EnableBgColor = new Color(105.0f / 255f, 105.0f / 255f, 105.0f / 255f, 1.0f);
	private readonly Color m_EnableTextColor = new Color(100.0f / 255f, 100.0f / 255f, 100.0f / 255f, 1.0f);
	#endregion

	#region SpriteName
    [SerializeField] private string m_OnCmnSpriteName = "common_tab_on";
	[SerializeField] private string m_OffCmnSpriteName = "common_tab_off";
	
	/// <summary>
	/// For UIApeCheckbox tabs, Awake and Start replace the off name with whatever sprite m_BG
	/// starts with.
	/// </summary>
	private string m_OnUnitSpriteName = "unit_tab_00";
	private string m_OffUnitSpriteName = "unit_tab_00";
	
	#endregion

	#region アクセサー
	public UICheckbox GetCheckBox()
	{
		return m_Checkbox;
	}
	public UIApeCheckbox GetApeCheckBox()
	{
		return m_ApeCheckbox;
	}
#endregion

	// Use this for initialization
	void Awake()
	{
		m_Checkbox = this.gameObject.GetComponent<UICheckbox>();
		m_ApeCheckbox = this.gameObject.GetComponent<UIApeCheckbox>();
		if(m_BG != null && m_ApeCheckbox)
		{
			m_OffUnitSpriteName = string.Copy(m_BG.spriteName);
		}
	}
	// Use this for initialization
	void Start ()
	{
		m_Checkbox = this.gameObject.GetComponent<UICheckbox>();
		m_ApeCheckbox = this.gameObject.GetComponent<UIApeCheckbox>();
		if(m_BG != null && m_ApeCheckbox)
		{
			m_OffUnitSpriteName = string.Copy(m_BG.spriteName);
		}

		UpdateTab( false );
	}
	
	// Update is called once per frame
	void FixedUpdate ()
	{
		// Both checkboxes are polled. When both exist and disagree, the UIApeCheckbox check runs
		// second, so its state is the one left applied.
		if( m_Checkbox && m_IsChecked != m_Checkbox.isChecked )
		{
			UpdateTab( m_Checkbox.isChecked );
		} 
		if( m_ApeCheckbox && m_IsChecked != m_ApeCheckbox.isChecked )
		{
			UpdateTab( m_ApeCheckbox.isChecked );
		}
	}

	// アイコンとラベルの色更新
	private void UpdateTab(bool isChecked)
	{
		// After SetDisableTab, m_IsChecked stops updating, so FixedUpdate keeps seeing a
		// difference but nothing is redrawn.
		if(!m_bEnable)
		{
			return;
		}
		m_IsChecked = isChecked;
		UpdateSprite(isChecked);
		UpdateLabel(isChecked);
	}
	// 背景Sprite変更
	private void UpdateSprite(bool bEnable)
	{
		if( m_BG == null ) return;
		// With both checkboxes present, the unit sprite names are assigned second and so win.
		if(m_Checkbox)
		{
			// Spriteの差し替え 生産の背景スプライトの色を変更
			m_BG.spriteName = bEnable ? m_OnCmnSpriteName : m_OffCmnSpriteName;
		}
		if(m_ApeCheckbox)
		{
			// Spriteの差し替え ユニットの背景スプライトの色を変更
			m_BG.spriteName = bEnable ? m_OnUnitSpriteName : m_OffUnitSpriteName;
		}
	}
	// ラベルの色変更
	private void UpdateLabel(bool bEnable)
	{
		if(m_Text != null)
		{
			m_Text.color = bEnable ? m_ActiveColor : m_DiactiveColor;
			m_Text.effectColor = bEnable ? m_ActiveShadowColor : m_DiactiveShadowColor;
		}
	}

	// 押されているか
	public bool IsChecked()
	{
		bool isChecked = false;

		// Uses the same precedence as FixedUpdate: the UIApeCheckbox value overrides the
		// UICheckbox value, and with neither checkbox the tab reports unchecked.
		if(m_Checkbox)
		{
			isChecked = m_Checkbox.isChecked;
		}
		if(m_ApeCheckbox)
		{
			isChecked = m_ApeCheckbox.isChecked;
		}
		return isChecked;
	}

	// タブボタンを押させなくする
	public void SetDisableTab()
	{
		m_bEnable = false;
		if( m_BG != null )
		{
			if(m_Checkbox)
			{
				m_BG.color = m_EnableBgColor;
			}
			if(m_ApeCheckbox)
			{
				m_BG.color = m_EnableBgColor;
			}
		}
		if( m_Text != null )
		{
			m_Text.color = m_EnableTextColor;
		}
	}
}
