/*
 * Fills each reused row of the hero list. Rows whose ID is a remove entry get only that ID and the
 * remove view; all other rows use the base refresh. Every row then has its callback and icon
 * colour set from IsDisActiveRemoveStrip. Non-remove rows also get a party icon when their unit is
 * in the deck at _iCurrentDeckNo.
 */
using UnityEngine;

/// <summary>
/// デッキ画面のヒーロー一覧. 今のデッキに入っているヒーローにパーティマークを付け,
/// 押せない「外す」は暗くして押せなくする.
/// </summary>
public class UnitDeckScrollList : HeroScrollList
{
	public int _iCurrentDeckNo { get; set; }

	protected override void RefreshRealElem( int iRealIdx, int iVirtualIdx )
	{
		RealElemInfo realElemInfo = m_realElemInfoList[iRealIdx];
		long id = m_virtualElemInfoList[iVirtualIdx]._unitDataInfo.unit_player_data_id;

		// 「外す」はユニットではない (マスタが無い): ラベルだけの行にして, 押すとその id が選ばれる
		if( UnitSceneUtil.IsRemoveStrip( id ) ) {
			UnloadAssetbundle();
			realElemInfo._RealCtr._HeroID = id;
			realElemInfo._RealCtr.RefreshRemove();
		} else {
			base.RefreshRealElem( iRealIdx, iVirtualIdx );
		}

		// 要素は使い回すので毎回両方の状態を設定する
		bool bEnable = !UnitSceneUtil.IsDisActiveRemoveStrip( id );
		realElemInfo._RealCtr.EnableCallback( bEnable );
		if( realElemInfo._IconColorChange != null ) {
			realElemInfo._IconColorChange.setEnable( bEnable );
		}

		if( !UnitSceneUtil.IsRemoveStrip( id ) ) {
			realElemInfo._RealCtr.SetPartyIcon( IsInCurrentDeck( id ) );
		}
	}

	private bool IsInCurrentDeck( long id )
	{
		DeckDataInfo[] decks = DataManager.user.deck_info;
		// A deck number out of range, such as -1, marks no hero as being in the party.
		if( _iCurrentDeckNo < 0 || _iCurrentDeckNo >= decks.Length ) {
			return false;
		}
		foreach( DeckUnitInfo info in decks[_iCurrentDeckNo].deck_unit_list ) {
			if( info.unit_player_data_id == id ) {
				return true;
			}
		}
		return false;
	}
}
