/*
 * Shows a lobby player's numbered name, chat bubble and drop-rate icon. The icon appears only
 * while a DropRate item effect is inside its time window.
 */
using UnityEngine;

public class LobbyPlayerInfo : MonoBehaviour
{
	[SerializeField] private UILabel m_lbPlayerName = null;

	[SerializeField, Header("Chat")] private GameObject m_objChat = null;
	[SerializeField] private UILabel m_lbComment = null;

	[SerializeField, Header("DropRate")] private TreasureIcon m_tresureIcon = null;

	public void SetPlayerName( int no, string name, bool bSelf )
	{
		// Produces text like "2P: name"; the local player's name is tinted yellow.
		m_lbPlayerName.text = no.ToString() + "P: " + name;
		if (bSelf)
		{
			m_lbPlayerName.color = new Color(1f, 1f, 0f, 1f);
		}
	}

	public void SetDisplay( bool bDisp )
	{
		// Hiding also clears the name and hides the drop-rate icon; showing leaves that icon to
		// SetItemEffect.
		if( !bDisp ) { 
			m_lbPlayerName.text = string.Empty;
			m_tresureIcon.gameObject.SetActive( bDisp );
		}
		m_lbPlayerName.gameObject.SetActive( bDisp );
		m_objChat.SetActive( bDisp );
	}

	public void SetChatText(string text)
	{
		m_lbComment.text = text;
	}

	// ドロップ率
	public void SetItemEffect( PacketLbItemEffectData[] piedList )
	{
		// The icon starts hidden, and each active DropRate entry shows it and sets its value, so
		// the last active one wins. A null list leaves it hidden.
		m_tresureIcon.gameObject.SetActive( false );
		if (piedList != null)
		{
			foreach (var item in piedList)
			{
				if (Util.IsOnTime(item.start_date, item.end_date))
				{
					switch ((eItemEffectType)item.effect_type)
					{
						case eItemEffectType.DropRate:
							this.SetDropRate(item.effect_value);
							continue;

					}
				}
				else
				{
					continue;
				}
			}
		}
	}

	private void SetDropRate( int value )
	{
		m_tresureIcon.gameObject.SetActive( true );
		m_tresureIcon.UpdateIcon(value);
	}
}
