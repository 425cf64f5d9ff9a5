/*
 * Draws one job filter tab and swaps its background sprite and its icon's scale and position
 * whenever its checkbox state changes.
 */
using UnityEngine;


public class UnitJobTabController : MonoBehaviour
{
    public eUnitJob       m_Job;
    public UISprite       m_BG;
    public UISprite       m_Icon;

    UICheckbox            m_Checkbox;
    bool                  m_IsChecked;
    bool                  m_IsSetTexture;

	Vector3				 m_DefaultPostion;
    
    // -------------------------------------------------------

	// Use this for initialization
	void Start ()
    {
        m_Checkbox = this.gameObject.GetComponent<UICheckbox>();

		UpdateTab( (int)m_Job, false );
	}

	void Awake () 
	{
		// Awake records the icon's layout position before Start draws the unchecked state, which
		// moves the icon to the origin.
		m_DefaultPostion = m_Icon.transform.localPosition;
		
	}

	
	// Update is called once per frame
	void Update ()
    {

	}

    void FixedUpdate()
    {
        // Polls the checkbox and redraws only on a change; UpdateTab stores the new state in
        // m_IsChecked.
        if (m_IsChecked != m_Checkbox.isChecked)
        {
            UpdateTab((int)m_Job, m_Checkbox.isChecked);
        }
    }

    public void UpdateTab( int jobType, bool isChecked )
    {
        m_IsChecked = isChecked;

        // アイコンのサイズを再統一する
        m_Icon.MakePixelPerfect();

        if( isChecked )
        {
            if( jobType == (int)eUnitJob.COMMON )
            { 
                m_BG.spriteName = "tab_all";
            }
            else
            {
                // E.g. a jobType of 3 gives the sprite tab_03.
                m_BG.spriteName = "tab_0" + jobType;
            }

			m_Icon.transform.localPosition	= m_DefaultPostion;
        }
        else
        {
            // タブが選択されてない時は、アイコンのサイズ調整
            m_BG.spriteName = "tab_off";

            // Unchecked job icons are drawn at half the scale MakePixelPerfect set above, while
            // the COMMON icon keeps that scale.
            if( jobType != (int)eUnitJob.COMMON )
			{
                Vector3 v = m_Icon.transform.localScale;
                v *= 0.5f;
                m_Icon.transform.localScale = v;
            }
			m_Icon.transform.localPosition	= new Vector3( 0.0f, 0.0f, 0.0f );
        }
    }
}
