/*
 * Sets the bar to exp divided by levelup_exp and shows the exp still needed. Each refresh hides
 * the after-merge bar until SetBarAfter is given a non-negative rate.
 */
using UnityEngine;

/// <summary>
/// 経験値バーと次のレベルまでの経験値. 合成画面では合成後のバーも出す.
/// </summary>
public class HeroDetailExp : MonoBehaviour
{
	public UISlider m_slider;
	public UISlider m_sliderAfter;
	public UILabel m_labelNext;

	public void Refresh( UnitDataInfo p )
	{
		// A levelup_exp of 0 shows a full bar; otherwise, for example, 30 of 120 gives 0.25.
		float rate = (p.levelup_exp != 0) ? (float)p.exp / (float)p.levelup_exp : 1f;
		m_slider.sliderValue = Mathf.Clamp01( rate );
		if( m_labelNext != null ) {
			m_labelNext.text = (p.levelup_exp - p.exp).ToString();
		}
		SetBarAfter( -1f );
	}

	// 持っていない (カタログ)
	public void RefreshBlank()
	{
		m_slider.sliderValue = 0f;
		if( m_labelNext != null ) {
			m_labelNext.text = "----";
		}
		SetBarAfter( -1f );
	}

	// 合成後: 負の値で隠す, 1以上は満タン
	public void SetBarAfter( float rate )
	{
		if( m_sliderAfter == null ) {
			return;
		}
		// A negative rate hides the bar; 0 shows it empty.
		m_sliderAfter.gameObject.SetActive( rate >= 0f );
		if( rate >= 0f ) {
			m_sliderAfter.sliderValue = Mathf.Clamp01( rate );
		}
	}
}
