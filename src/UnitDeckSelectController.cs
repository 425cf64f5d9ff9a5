/*
 * Deck picker created inactive from its prefab. Init sets the starting index and clears the end
 * flag, and Open shows the panel. The prev and next clicks cycle the index through the user's
 * decks with wraparound. The decide click sets the flag that IsEnd returns, after which the caller
 * reads the index and calls CloseAndDestroy.
 */
using UnityEngine;

/// <summary>
/// デッキ選択パネル. 前/次でデッキを送り, 決定で終わる (選んだデッキは _CurDeckIdx).
/// </summary>
public class UnitDeckSelectController : MonoBehaviour
{
	public UILabel m_labelDeckNo;
	public UILabel m_labelHappiness;

	public int _CurDeckIdx { get; private set; }

	private bool m_bEnd = false;

	public static UnitDeckSelectController Create()
	{
		GameObject obj = WidgetUtil.Res.Instantiate( "2D/Prefab/Unit/UnitDeckSelect" );
		UnitDeckSelectController ctrl = obj.GetComponent<UnitDeckSelectController>();
		obj.SetActive( false );
		return ctrl;
	}

	public void Init( int curDeckIdx )
	{
		_CurDeckIdx = curDeckIdx;
		m_bEnd = false;
		RefreshLabels();
	}

	public void Open()
	{
		gameObject.SetActive( true );
	}

	public bool IsEnd()
	{
		return m_bEnd;
	}

	public void CloseAndDestroy()
	{
		gameObject.SetActive( false );
		Destroy( gameObject );
	}

	void OnClickPrev()
	{
		int num = DataManager.user.deck_info.Length;
		// Adding num before subtracting keeps the operand non-negative. With 3 decks, index 0 goes
		// to (0+3-1)%3 = 2.
		_CurDeckIdx = (_CurDeckIdx + num - 1) % num;
		RefreshLabels();
	}

	void OnClickNext()
	{
		// With 3 decks, index 2 wraps to (2+1)%3 = 0.
		_CurDeckIdx = (_CurDeckIdx + 1) % DataManager.user.deck_info.Length;
		RefreshLabels();
	}

	void OnClickDecide()
	{
		m_bEnd = true;
	}

	private void RefreshLabels()
	{
		m_labelDeckNo.text = "デッキ" + (_CurDeckIdx + 1).ToString();
		// Happiness is read from the selected deck on every refresh, so it follows the index.
		m_labelHappiness.text = DataManager.user.deck_info[_CurDeckIdx].GetHappiness().ToString();
	}
}
