/*
 * Shows EX tickets as a row of ExTicketMaxNum slots, lit for as many as the user holds. Create
 * attaches the prefab on the parent's layer. CreateTicketItem builds the slots and remembers each
 * ticket object, so that UpdateExTicket can later light the first num of them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// EXクエストの許可証(チケット)の所持数表示
/// </summary>
public class TreasureQuestTicketInfo : MonoBehaviour
{
	public UIGrid m_grid;

	private List<GameObject> m_ticket_obj_list = new List<GameObject>();

	public static TreasureQuestTicketInfo Create(GameObject parent)
	{
		GameObject prefab = Resources.Load(FieldConst.TreasureQuestTicketPrefabPath) as GameObject;
		prefab = NGUITools.AddChild(parent, prefab);
		WidgetUtil.Set.Layer(prefab.transform, parent.layer);
		return prefab.GetComponent<TreasureQuestTicketInfo>();
	}

	/// <summary>
	/// 上限数ぶんのチケットを並べ、所持数だけ点灯する(ロビーからでもフィールドからでも同じ表示)
	/// </summary>
	public void CreateTicketItem(LobbyRandomManager lobby)
	{
		int ex_ticket = DataManager.user.GetExTicketInfo().m_ex_ticket;
		for (int i = 0; i < FieldConst.ExTicketMaxNum; i++)
		{
			TreasureExTicketItemInfo tck = TreasureExTicketItemInfo.Create(m_grid.gameObject);
			m_ticket_obj_list.Add(tck.Ticket);
			// Example: with a maximum of 5 and 2 held, only slots 0 and 1 are lit.
			tck.Ticket.SetActive(i < ex_ticket);
		}
		m_grid.Reposition();
	}

	/// <summary>
	/// 所持数の回復を反映する(点灯するだけで消しはしない)
	/// </summary>
	public void UpdateExTicket(int num)
	{
		for (int i = 0; i < m_ticket_obj_list.Count && i < num; i++)
		{
			m_ticket_obj_list[i].SetActive(true);
		}
	}
}
