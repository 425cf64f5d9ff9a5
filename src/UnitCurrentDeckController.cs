/*
 * Shows the current deck on the deck screen. Refresh writes the deck number as index plus one and
 * the happiness value. Open and Close switch the whole object on and off, and SetActiveButton
 * switches only the deck-change button.
 */
using UnityEngine;

/// <summary>
/// デッキ画面の今のデッキ: デッキ番号と幸福度, デッキ切り替えボタン.
/// </summary>
public class UnitCurrentDeckController : MonoBehaviour
{
	public UILabel m_labelDeckNo;
	public UILabel m_labelHappiness;
	public GameObject m_goButton;		// デッキ切り替えボタン

	public void Refresh( int deckIdx, int happiness )
	{
		m_labelDeckNo.text = "デッキ" + (deckIdx + 1).ToString();
		m_labelHappiness.text = happiness.ToString();
	}

	public void Open()
	{
		gameObject.SetActive( true );
	}

	public void Close()
	{
		gameObject.SetActive( false );
	}

	public void SetActiveButton( bool b )
	{
		m_goButton.SetActive( b );
	}
}
