/*
 * Fills one label per bonus percentage and a total, plays the attached Animation, and when it
 * stops reports the total once through the callback and sets _IsEnd.
 */
using UnityEngine;

/// <summary>
/// リザルトのボーナス倍率パネル。各ボーナス(%)と合計を表示し、出現アニメーションが終わったら
/// 合計をコールバックで返す。
/// </summary>
public class BattleResultBonusRate : MonoBehaviour
{
	public UILabel[] m_rate_labels;
	public UILabel m_total_rate;

	private Animation m_anim;
	private System.Action<int> m_callback;
	private int m_total;
	private bool m_is_run = false;
	private bool m_is_end = false;

	/// <summary>演出が終わったか</summary>
	public bool _IsEnd { get { return m_is_end; } }

	public void Initialize(HttpBattleResultRes result, System.Action<int> callback)
	{
		m_callback = callback;
		m_total = 0;
		for (int i = 0; i < m_rate_labels.Length; i++)
		{
			// Labels past the rate count are hidden, yet every rate counts toward the total: 3
			// labels and rates 10, 20 show two labels and 30%.
			bool exist = (i < result.bonus_rate.Length);
			m_rate_labels[i].gameObject.SetActive(exist);
			if (exist)
			{
				m_rate_labels[i].text = "+" + result.bonus_rate[i] + "%";
			}
		}
		foreach (int rate in result.bonus_rate)
		{
			m_total += rate;
		}
		m_total_rate.text = m_total + "%";

		m_anim = GetComponent<Animation>();
		m_anim.Play();
		m_is_end = false;
		m_is_run = true;
	}

	void Update()
	{
		if (m_is_run && !m_anim.isPlaying)
		{
			m_is_run = false;
			m_is_end = true;
			if (m_callback != null)
			{
				m_callback(m_total);
			}
		}
	}
}
