/*
 * After the base refresh, a reused element's selection icon is set from the selection number
 * stored on the virtual element it now shows.
 */
using UnityEngine;

/// <summary>
/// 複数選択 (売却・合成素材) の一覧. 要素を使い回す時に選択番号を付け直す.
/// </summary>
public class HeroMultiSelectScrollList : HeroScrollList
{
	protected override void RefreshRealElem( int iRealIdx, int iVirtualIdx )
	{
		base.RefreshRealElem( iRealIdx, iVirtualIdx );

		RealElemInfo realElemInfo = m_realElemInfoList[iRealIdx];
		// Elements without a selection icon are left unchanged.
		if( realElemInfo._SelectIconCtr != null ) {
			realElemInfo._SelectIconCtr.setState( m_virtualElemInfoList[iVirtualIdx]._iSelectNumber );
		}
	}
}
