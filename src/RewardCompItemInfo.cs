/*
 * Fills one reward slot with the item's result-screen icon and its quantity, written as "×"
 * followed by the count.
 */
using UnityEngine;

/// <summary>
/// 報酬アイテム1つの表示(アイコンと個数)
/// </summary>
public class RewardCompItemInfo : MonoBehaviour
{
	public ItemIconController m_item_icon;
	public UILabel m_num;

	/// <summary>
	/// 結果画面用に報酬を表示する
	/// </summary>
	public void SetDataResult(ItemInfo item)
	{
		m_item_icon.UpdateIconQuestComp(item);
		m_num.text = "×" + item.num.ToString();
	}
}
