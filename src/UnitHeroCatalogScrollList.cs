/*
 * Builds the unit catalog grid. CreateList turns each master unit into a virtual entry marked
 * owned if its ID appears in the user's catalog_info, then creates the strips. RefreshRealElem
 * fills a reused icon for a virtual index: owned units show their catalog icon, colour and click,
 * while unowned ones show the empty catalog placeholder with clicks off. Hold input is always off.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitHeroCatalogScrollList : HeroScrollList
{

	public class VirtualElemInfo
	{
		public bool _bOwned = false;
		public bool _bEnableDetail = false;
		public int _iMstID = -1;
	}
	private List<VirtualElemInfo> m_virtualElemInfoListCatalog;

	public void CreateList( List<PlayerMstUnit> list )
	{

		m_virtualElemInfoListCatalog.Clear();

		int num = list.Count;
		int[] catalogList = DataManager.user.catalog_info;
		for( int i=0; i<num; i++ )
		{
			var virtualElemInfo = new VirtualElemInfo();

			int mstID = list[i].unit_player_mst_id;
			virtualElemInfo._iMstID = mstID;

			// A linear search of catalog_info; if it is null every unit counts as unowned and a
			// warning is logged.
			bool bOwned = false;
			if( catalogList != null ) {
				for( int j=0; j<catalogList.Length; j++ ) {
					if( catalogList[j] == mstID ) {
						bOwned = true;
						break;
					}
				}
			} else {
				Debug.LogWarning( "DataManager.user.catalog_info is null!! why?" );
			}
			virtualElemInfo._bOwned = bOwned;

			// Detail is enabled for every entry here, so for owned units clicks depend only on
			// ownership.
			virtualElemInfo._bEnableDetail = true;

			m_virtualElemInfoListCatalog.Add( virtualElemInfo );
		}

		CreateStripList( num );
	}

	protected override void AwakeImpl()
	{
		base.AwakeImpl();

		m_virtualElemInfoListCatalog = new List<VirtualElemInfo>();
	}

	protected override void RefreshRealElem( int iRealIdx, int iVirtualIdx )
	{

		UnloadAssetbundle();

		var realElemInfo = m_realElemInfoList[iRealIdx];
		var unitIconController = realElemInfo._RealCtr as UnitIconController;
		var vi = m_virtualElemInfoListCatalog[iVirtualIdx];

		// Hold is switched off before either branch runs, so no catalog icon ever opens the hold
		// detail.
		unitIconController._EnableHoldCallback = false;
		if( vi._bOwned ) {
			realElemInfo._IconColorChange.setEnable( true );

			unitIconController.RefreshCatalog( vi._iMstID );
			unitIconController.EnableCallback( vi._bEnableDetail );
		}
		else {
			realElemInfo._IconColorChange.setEnable( false );

			unitIconController.RefreshEmpty( UnitIconController.EmptyMode.Catalog );
			unitIconController.EnableCallback( false );
		}

	}

}
