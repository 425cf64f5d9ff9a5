/*
 * Animates the rank exp bar after a battle. Call PreInit while user data still holds the old
 * values, then Initialize. Update finishes once the bar stops; on a rank gain it instead holds
 * state 1 while the level-up panel is shown, found among the parent's children even if inactive,
 * and the panel's close callback replays the bar from 0 to the new exp.
 */
using UnityEngine;

/// <summary>
/// リザルトのランク経験値パネル。バトル前の経験値からバトル後の値までバーを伸ばし、
/// ランクが上がったら満タンにしてからランクアップのパネルを出し、新しいランクの値を表示する。タップで最後まで飛ばす。
/// </summary>
public class BattleResultBattlePt : MonoBehaviour
{
	// バーが伸びる時間(秒)
	private const float COUNTUP_DURATION = 1.0f;

	public UILabel m_rank;
	public BattleResultRankExpBar m_exp_bar;

	private HttpBattleResultRes m_result;
	private int m_pre_level;
	private int m_pre_exp;
	private int m_pre_levelup_exp;
	private bool m_is_run = false;
	private bool m_is_end = false;
	// ランクアップの表示: 0 まだ, 1 パネル表示中(新しいランクのバーはその後), 2 済み
	private int m_levelup_state = 0;

	/// <summary>演出が終わったか</summary>
	public bool _IsEnd { get { return m_is_end; } }

	/// <summary>
	/// バトル前の値を覚えて表示する(ユーザーデータが結果で上書きされる前に呼ぶ)
	/// </summary>
	public void PreInit(HttpBattleResultRes result)
	{
		m_result = result;
		m_pre_level = DataManager.user.level;
		m_pre_exp = DataManager.user.exp;
		m_pre_levelup_exp = DataManager.user.levelup_exp;

		m_rank.text = m_pre_level.ToString();
		m_exp_bar.Refresh(m_pre_exp, m_pre_levelup_exp);
	}

	/// <summary>
	/// 伸ばす演出を始める
	/// </summary>
	public void Initialize(HttpBattleResultRes result)
	{
		m_result = result;
		m_is_end = false;
		m_is_run = true;
		// Rank 3 to 4 first fills the old bar to its levelup_exp; with no rank change the bar runs
		// straight to the new exp.
		bool is_levelup = (result.level > m_pre_level);
		m_exp_bar.PlayCountup(is_levelup ? m_pre_levelup_exp : result.exp, COUNTUP_DURATION);
	}

	/// <summary>
	/// タップされたら最後の値にする
	/// </summary>
	public void OnClickScreen()
	{
		if (!m_is_run) return;
		Finish();
		// Duration 0 jumps the bar; since m_is_run is now false, Update no longer opens the
		// level-up panel.
		m_exp_bar.PlayCountup(m_result.exp, 0.0f);
	}

	void Update()
	{
		if (!m_is_run || !m_exp_bar._IsEnd || m_levelup_state == 1) return;
		if (m_result.level > m_pre_level && m_levelup_state == 0)
		{
			// 満タンになったらランクアップのパネル(リザルトの levelUpPanel)を出し、閉じたら新しいランクのバーを伸ばす
			m_levelup_state = 1;
			BattleResultLevelUp levelup = transform.parent.GetComponentInChildren<BattleResultLevelUp>(true);
			levelup.gameObject.SetActive(true);
			levelup.Initialize(m_result, () =>
			{
				m_levelup_state = 2;
				m_exp_bar.Refresh(0, m_result.levelup_exp);
				m_exp_bar.PlayCountup(m_result.exp, COUNTUP_DURATION);
			});
			return;
		}
		Finish();
	}

	private void Finish()
	{
		m_is_run = false;
		m_is_end = true;
		m_rank.text = m_result.level.ToString();
		m_exp_bar.Refresh(m_result.exp, m_result.levelup_exp);
	}
}
