/*
 * Sizes a button's background and label by button type and swaps the background sprite and label
 * colour when the UIButton is enabled or disabled. Awake applies the size, and Start derives the
 * disabled sprite name from the enabled one. Update checks isEnabled every frame and calls
 * SetEnable when it changes.
 */
using UnityEngine;

public class UIEnableButton : MonoBehaviour
{
	//! @brief ボタンの種類
	public enum eButtonType
	{
		Large = 0,
		Middle,
		Small
	}

	public class ButtonCommonParam
	{
		public eButtonType type;
		public Vector3 button_scale;
		public int text_scale;
	}

	// @brief ボタンの種類ごとのスケールパラメータ
	public ButtonCommonParam[] buttonParamList = new ButtonCommonParam[]
	{
		new ButtonCommonParam(){ button_scale = new Vector3(242, 76, 0), text_scale = 40},
		new ButtonCommonParam(){ type = eButtonType.Middle, button_scale = new Vector3(176, 60, 0), text_scale = 35},
		new ButtonCommonParam(){ type = eButtonType.Small, button_scale = new Vector3(172, 54, 0), text_scale = 35}
    };

    readonly Color TextShadowColor = new Color(0, 0, 0, 0.27450982f);
    readonly Color TextDisableColor = new Color(1, 1, 1, 0.7058824f);

	//! @brePrefabの中のスプライトリソース名を設定する
	private const string m_spriteName = "nom56";
	private string[] m_spriteNameType = new string[] {"nom56_bt", "pnom56_bt", "pnom56s_bt"};
    private string m_spriteName0 = "_noactive";
    
    //! @brief ボタンの種類
	public eButtonType type;
	public bool IgnoreScale = false;

	private string m_DisableBgName;
	private string m_EableBgName;

    private UIButton m_Button;
    private bool m_bEnable = false;
    private UISprite m_BackGround;
    private UILabel m_Text;
	
	private void Awake()
	{
		// The list is indexed by the enum value, so its order must follow eButtonType (Large 0,
		// Middle 1, Small 2); the first entry leaves type at its default, Large.
		ButtonCommonParam param = buttonParamList[(int)type];

		m_Button = GetComponent<UIButton>();
		// With a white disabled colour, the disabled look comes from the sprite and text colour
		// set in SetEnable rather than from a button tint.
		m_Button.disabledColor = Color.white;

		// Background
        m_BackGround = m_Button.GetComponentInChildren< UISprite >();
		if ( m_BackGround && !IgnoreScale )
		{
			m_BackGround.transform.localScale = param.button_scale;
		}
        
        m_Text = m_Button.GetComponentInChildren<UILabel>();
        if ( m_Text )
		{
			// Uniform label scale; Middle, for example, gives 35 on every axis.
			m_Text.transform.localScale = Vector3.one * (float)param.text_scale;
            m_Text.effectColor = TextShadowColor;
        }
	}

    void Start()
    {
		m_EableBgName = string.Copy( m_BackGround.spriteName );
		// The first prefix in m_spriteNameType that the current sprite name starts with, followed
		// by m_spriteName0, gives the disabled sprite name; with no match, the disabled name stays
		// unset.
		foreach (string name in m_spriteNameType)
		{
			if (m_EableBgName.StartsWith( name ))
			{
				//! 参照するスプライト名を作る							
				m_DisableBgName = name + m_spriteName0;

				break;
			}
		}
        
        
        // The cached flag and the look are both set from the current state, so Update starts with
        // no pending change.
        m_bEnable = m_Button.isEnabled;
        SetEnable( m_Button.isEnabled );
        
    }
    
    
    void Update()
    {
        // 情報が異なっていたら反映する
        if ( m_bEnable != m_Button.isEnabled ) {
            SetEnable( m_Button.isEnabled );
            m_bEnable = m_Button.isEnabled;
        }
    }
    
    void SetEnable( bool bEnable )
    {
		if (bEnable)
		{
			m_BackGround.spriteName = m_EableBgName;
			m_Text.color = Color.white;
		}
		else
		{
			m_BackGround.spriteName = m_DisableBgName;
			m_Text.color = TextDisableColor;
		}
    }
}
