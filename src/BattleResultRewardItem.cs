/*
 * Creates one box per normal reward item, then per special item, in the grid, and starts each
 * slide in turn. On each arrival it opens that box and counts it; End passes the callback on once,
 * when the count reaches the box total.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リザルトの獲得アイテム一覧。報酬(通常・特別)の宝箱を並べて順にスライドインさせ、
/// 届いた箱から開き (タップと同じく中身と数を出す)、全部届いたら終了コールバックを呼ぶ。タップで全部の演出を最後まで飛ばせる。
/// </summary>
public class BattleResultRewardItem : MonoBehaviour
{
	// 1箱ずつずらす時間(秒)
	private const float BOX_DELAY = 0.1f;
	// 1箱のスライド時間(秒)
	private const float BOX_DURATION = 0.3f;

	public UIGrid m_grid;

	private List<BattleResultRewardBox> m_box_list = new List<BattleResultRewardBox>();
	private System.Action m_callback;
	private int m_arrived = 0;
	private bool m_is_end = false;

	public static BattleResultRewardItem Create()
	{
		GameObject obj = WidgetUtil.Res.Instantiate("2D/BattleResult/Prefab/BattleResultRewardItem");
		return obj.GetComponent<BattleResultRewardItem>();
	}

	public void Initialize(HttpBattleResultRes result, System.Action callback)
	{
		m_callback = callback;

		foreach (ResultBonusItem item in result.reward_item)
		{
			m_box_list.Add(BattleResultRewardBox.CreateReward(m_grid.gameObject, item));
		}
		foreach (ResultBonusItem item in result.special_reward_item)
		{
			m_box_list.Add(BattleResultRewardBox.CreateReward(m_grid.gameObject, item));
		}
		m_grid.Reposition();

		for (int i = 0; i < m_box_list.Count; i++)
		{
			BattleResultRewardBox box = m_box_list[i];
			box.ChangeSprite();
			// Box i starts after 0.1 × i seconds: with four boxes the last starts at 0.3s and
			// lands at 0.6s. box is declared inside the loop, so each lambda keeps its own box.
			box.PlayAnimation(BOX_DELAY * i, BOX_DURATION, () => {
				box.SetAnimationFrameEnd();
				box.SetupHeroIcon();
				OnArrive();
			});
		}
	}

	private void OnArrive()
	{
		++m_arrived;
		if (m_arrived >= m_box_list.Count)
		{
			End();
		}
	}

	/// <summary>
	/// 全部の箱を開いた状態にする
	/// </summary>
	public void FinishAllAnim()
	{
		// Only puts boxes in their end frame; End is not called here.
		foreach (BattleResultRewardBox box in m_box_list)
		{
			box.SkipAnimation();
			box.SetAnimationFrameEnd();
		}
	}

	private void End()
	{
		if (m_is_end) return;
		m_is_end = true;
		if (m_callback != null)
		{
			m_callback();
		}
	}
}
