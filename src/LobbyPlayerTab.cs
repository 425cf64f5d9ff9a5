/*
 * Controls one player tab: the name or an empty marker, a background color chosen by slot, and the
 * Ex ticket row. MakeExTicket builds the row and remembers the ticket in use, which GetUseExTicket
 * returns. SetTresureMode empties and hides the row.
 */
using UnityEngine;

public class LobbyPlayerTab : MonoBehaviour
{
	[SerializeField] private GameObject m_obj_empty = null;
	[SerializeField] private UISprite m_spr_bg = null;
	[SerializeField] private GameObject m_spr_player_no = null;
	[SerializeField] private UILabel m_name = null;

	private static readonly Color[] s_LobbyTabBgColorTable = new Color[]
	{
		new Color(0.31f, 0.31f, 0.31f, 1f),
		new Color(0.65f, 0.22f, 0.22f, 1f),
		new Color(0.09f, 0.44f, 0.78f, 1f),
		new Color(0.87f, 0.67f, 0.14f, 1f),
		new Color(0.15f, 0.4f, 0.12f, 1f),
	};

	[Header("Ex")]
	[SerializeField] private GameObject m_obj_ex = null;
	[SerializeField] private UIGrid m_grid_ticket = null;
	private TreasureExTicketItemInfo m_ticket_info = null;

	public void SetPlayerName(string name)
	{
		m_name.text = name;
		m_obj_empty.SetActive(false);
	}

	public void SetEmpty(bool bDisp)
	{
		m_obj_empty.SetActive(bDisp);
		if (bDisp) { 
			m_name.text = string.Empty;
		}
	}

	public void SetTresureMode()
	{
		Vector3 pos = m_spr_player_no.transform.localPosition;
		Vector3 scale = m_spr_player_no.transform.localScale;

		// Treasure layout moves the player-number sprite to x = -40 and scales it to 69 by 60,
		// keeping y and z.
		pos = new Vector3(-40f, pos.y, pos.z);
		scale = new Vector3(69f, 60f, scale.z);

		m_spr_player_no.transform.localPosition = pos;
		m_spr_player_no.transform.localScale = scale;

		WidgetUtil.Destroy.Children(m_grid_ticket.gameObject);

		SetExTicket(false);
	}


	public void SetExTicket(bool bDisp)
	{
		m_obj_ex.SetActive(bDisp);
	}

	public void MakeExTicket(ExTicketInfo info)
	{
		for (int i = 0; i < FieldConst.ExTicketMaxNum; i++)
		{
			TreasureExTicketItemInfo item = TreasureExTicketItemInfo.Create(m_grid_ticket.gameObject);
			item.transform.localScale = new Vector3(0.7f, 0.7f, 1f);

			// With m_ex_ticket = 3, items 0 to 2 show a ticket and item 2 is kept as the one in
			// use. With 0 nothing is kept and m_ticket_info holds its earlier value.
			if (i < info.m_ex_ticket)
			{
				item.Ticket.SetActive(true);
			}
			//現在使用途中のチケット
			if (i == (info.m_ex_ticket - 1))
			{
				m_ticket_info = item;
			}
		}
		m_grid_ticket.repositionNow = true;
	}

	public TreasureExTicketItemInfo GetUseExTicket()
	{
		return m_ticket_info;
	}

	/// <summary>
	/// SetTabActive passes the slot number when active and 0 otherwise.
	/// </summary>
	public void SetTabColor(int no)
	{
		if (s_LobbyTabBgColorTable.Length < no) { return; }
		m_spr_bg.color = s_LobbyTabBgColorTable[no];
	}
	/// <summary>
	/// While active the collider is disabled, so the selected tab cannot be pressed again.
	/// </summary>
	public void SetCollider(bool bActive)
	{
		GetComponent<UIButton>().UpdateColor(bActive, bActive);
		GetComponent<BoxCollider>().enabled = !bActive;
	}
}
