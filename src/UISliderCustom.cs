/*
 * Two-state toggle driven by clicks, not drags. Each OnClick flips sliderValue between 0 and 1,
 * which may raise onValueChange, and then calls onRelease. The setter clamps to 0..1 and raises
 * onValueChange only when the stored value really changes, so setting the current value again
 * sends no event. Init clears both callbacks and resets the value and the enabled flag.
 */
using UnityEngine;

/// <summary>
/// ON/OFF 用のスライダー (0 か 1). 押すと反対側へ動いて値の変化を知らせ, 離した時に onRelease を呼ぶ.
/// _EnableSlider が false の間は動かない.
/// </summary>
public class UISliderCustom : MonoBehaviour
{
	public System.Action<float> onValueChange;
	public System.Action onRelease;

	private float m_fValue = 0f;
	private bool m_bEnable = true;

	public bool _EnableSlider
	{
		get { return m_bEnable; }
		set { m_bEnable = value; }
	}

	public float sliderValue
	{
		get { return m_fValue; }
		set {
			float v = Mathf.Clamp01( value );
			if( v == m_fValue ) {
				return;
			}
			m_fValue = v;
			if( onValueChange != null ) {
				onValueChange( m_fValue );
			}
		}
	}

	public void Init()
	{
		onValueChange = null;
		onRelease = null;
		m_fValue = 0f;
		m_bEnable = true;
	}

	void OnClick()
	{
		if( !m_bEnable ) {
			return;
		}
		// Only a value of exactly 1 goes back to 0. Any lower value set from code, such as 0.4,
		// flips to 1.
		sliderValue = (m_fValue >= 1f) ? 0f : 1f;
		if( onRelease != null ) {
			onRelease();
		}
	}
}
