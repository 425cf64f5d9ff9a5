/*
 * Shows one lobby player's deck at a time. Arrays indexed directly by player number hold each
 * player's icon parent and happiness label. SetPlayerDeck fills in the total, SetDisplayPlayerDeck
 * shows or hides both objects together, and DisablePlayerDeck clears and hides them.
 */
using UnityEngine;

/// <summary>
/// ロビーで選んだプレイヤーのデッキ表示。プレイヤー番号(1～4)ごとにユニットアイコンの置き場と
/// デッキの幸福度合計を持ち、タブで選ばれたプレイヤーの分だけ表示する。
/// </summary>
public class LobbyDeckInfo : MonoBehaviour
{
	/// <summary>プレイヤー番号ごとのユニットアイコンの親</summary>
	public GameObject[] m_unit_node = new GameObject[5];

	/// <summary>プレイヤー番号ごとの幸福度合計</summary>
	public UILabel[] m_happiness = new UILabel[5];

	/// <summary>
	/// デッキができた(幸福度合計を設定)
	/// </summary>
	public void SetPlayerDeck(int user_no, int happiness)
	{
		m_happiness[user_no].text = happiness.ToString();
	}

	/// <summary>
	/// このプレイヤーのデッキを表示/非表示
	/// </summary>
	public void SetDisplayPlayerDeck(int user_no, bool b_active)
	{
		m_unit_node[user_no].SetActive(b_active);
		m_happiness[user_no].gameObject.SetActive(b_active);
	}

	/// <summary>
	/// プレイヤーが抜けた(アイコンを消して隠す)
	/// </summary>
	public void DisablePlayerDeck(int user_no)
	{
		// Icons are destroyed, not just hidden, so the next player in this slot starts with an
		// empty node.
		WidgetUtil.Destroy.Children(m_unit_node[user_no]);
		m_happiness[user_no].text = string.Empty;
		SetDisplayPlayerDeck(user_no, false);
	}
}
