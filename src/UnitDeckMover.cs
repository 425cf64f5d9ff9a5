/*
 * Moves the deck screen between two layouts using the TweenPositions held in an InitDesc. Init
 * must run first: it stores the desc, groups the scroll list with the sort panel, and parks both
 * hidden. PlayForward and PlayBack call PlayTween with opposite flags on the party group and the
 * list group. IsEnd then checks the matching end direction of each group for whichever call was
 * made last.
 */
using UnityEngine;

/// <summary>
/// デッキ画面の出し入れ: PlayForward でパーティを退けてヒーロー一覧と並び替えを出し, PlayBack で戻す.
/// パーティの Tween (UnitDeckInfo) は右から入る向きなので, 退ける時は逆再生.
/// </summary>
public class UnitDeckMover : BaseUnitMover
{
	public class InitDesc
	{
		public TweenPosition[] tweenPosPartyArr;
		public GameObject beforeHeroStrip;
		public TweenPosition tweenScrollList;
		public TweenPosition tweenSortPanel;
		public GameObject goNullList;
		public GameObject goNullParty;
	}

	private InitDesc m_Desc;
	private TweenPosition[] m_TweenListArr;
	/// <summary>
	/// Records the last Play call, so IsEnd knows which direction each group should have finished
	/// in.
	/// </summary>
	private bool m_bForward = false;

	public void Init( InitDesc desc )
	{
		m_Desc = desc;
		m_TweenListArr = new TweenPosition[] { desc.tweenScrollList, desc.tweenSortPanel };

		// 一覧は下, 並び替えは上に隠しておく
		SetTweenPosition( desc.tweenScrollList, 0f, kPosBtm );
		SetPresetSort( desc.tweenSortPanel );
		desc.beforeHeroStrip.SetActive( false );
	}

	// deckPos: 入れ替えるパーティの位置 (負なら元のヒーロー無し)
	public void PlayForward( int deckPos )
	{
		m_bForward = true;
		m_Desc.goNullList.SetActive( true );
		// The strip for the hero being replaced appears only when deckPos is zero or more.
		m_Desc.beforeHeroStrip.SetActive( deckPos >= 0 );
		PlayTween( m_Desc.tweenPosPartyArr, false );
		PlayTween( m_TweenListArr, true );
	}

	public void PlayBack()
	{
		m_bForward = false;
		m_Desc.goNullParty.SetActive( true );
		m_Desc.beforeHeroStrip.SetActive( false );
		PlayTween( m_Desc.tweenPosPartyArr, true );
		PlayTween( m_TweenListArr, false );
	}

	public bool IsEnd()
	{
		// Before Init there is nothing to wait for, so IsEnd reports the move as finished.
		if( m_Desc == null ) {
			return true;
		}
		if( m_bForward ) {
			return IsTweenEndBackward( m_Desc.tweenPosPartyArr ) && IsTweenEndForward( m_TweenListArr );
		}
		return IsTweenEndForward( m_Desc.tweenPosPartyArr ) && IsTweenEndBackward( m_TweenListArr );
	}
}
