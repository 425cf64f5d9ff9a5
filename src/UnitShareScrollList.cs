/*
 * Adds a share-hero rule to the hero scroll list. After the base class refreshes an element,
 * entries for which UnitSceneUtil.IsShareHero is true are made unpressable and dimmed.
 */
using UnityEngine;

public class UnitShareScrollList : HeroScrollList
{
	#region override
	/// <summary>
  /// 更新系
  /// </summary>
	protected override void RefreshRealElem( int iRealIdx, int iVirtualIdx )
	{
		base.RefreshRealElem( iRealIdx, iVirtualIdx );

		RealElemInfo realElemInfo = m_realElemInfoList[ iRealIdx ];
		UnitDataInfo unitDataInfo = m_virtualElemInfoList[ iVirtualIdx ]._unitDataInfo;
		bool isShareHero = UnitSceneUtil.IsShareHero( unitDataInfo );

		// Both branches set the state explicitly because a real element is refreshed with
		// whichever virtual entry it is currently mapped to.
		if( isShareHero == true )
		{
			// 押せないように！
			realElemInfo._RealCtr.EnableCallback( false );

			// 色を変更した
			realElemInfo._IconColorChange.setEnable( false );
		}
		else
		{
			// 押せるように！
			realElemInfo._RealCtr.EnableCallback( true );

			// 色を戻した
			realElemInfo._IconColorChange.setEnable( true );
		}
	}
	#endregion
}
