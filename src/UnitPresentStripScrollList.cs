/*
 * Shows catalog bonus entries in a single-column list of nine reusable strips. CreateList pairs
 * each user entry with its master record from DataManager.catalog; RefreshRealElem writes that
 * pair into the PresentDetailInfo strip for a virtual index. Clicking a strip stores the ID that
 * strip holds in _SelectedPresentID, then calls the callback from Init, so the owner reads the
 * selection inside that callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitPresentStripScrollList : BaseScrollList
{

	private System.Action m_OnClickCallback;

	private List<PresentDetailInfo> m_RealElemList;
	private List<VirtualElemInfo> m_VirtualElemList;

	public class VirtualElemInfo
	{
		public CatalogBonusUserInfo _CatalogBonusInfo;
		public CatalogBonusInfo _CatalogBonusMstInfo;
	}

	private bool m_bHistory;

	public int _SelectedPresentID
	{
		get;private set;
	}

	/// <summary>
	/// One column by nine rows of strips are reused across all entries.
	/// </summary>
	protected override int _iRealElemCol {
		get { return 1; }
	}
	protected override int _iRealElemRow {
		get { return 9; }
	}

	public void Init( System.Action callback )
	{
		m_OnClickCallback = callback;
	}

	public void CreateList( List<CatalogBonusUserInfo> list )
	{

		m_bHistory = true;

		m_VirtualElemList.Clear();

		int num = list.Count;
		for( int i=0; i<num; i++ )
		{
			var virtualElemInfo = new VirtualElemInfo();

			virtualElemInfo._CatalogBonusInfo = list[i];
			// The master record is looked up once per entry; RefreshRealElem reads its fields
			// without a null check.
			virtualElemInfo._CatalogBonusMstInfo = DataManager.catalog.Get( list[i].catalog_bonus_mst_id );

			m_VirtualElemList.Add( virtualElemInfo );
		}

		CreateStripList( num );
	}

	protected override void AwakeImpl()
	{

		m_RealElemList = new List<PresentDetailInfo>();
		m_VirtualElemList = new List<VirtualElemInfo>();

	}

	protected override GameObject CreateRealElem( int idx )
	{
		var p = PresentDetailInfo.CreateForPresent( m_uiGrid.gameObject );
		// The strip's creation index is what OnClickStrip later receives, so it must match the
		// strip's position in m_RealElemList.
		p.Init( idx, this.OnClickStrip );

		m_RealElemList.Add( p );

		return p.gameObject;

	}

	protected override string GetInstanceName( int iVirtualIdx )
	{
		// For example, index 7 becomes "PresentCtr_007".
		return string.Format( "PresentCtr_{0:D3}", iVirtualIdx );
	}

	protected override void RefreshRealElem( int iRealIdx, int iVirtualIdx )
	{

		var p = m_RealElemList[iRealIdx];

		VirtualElemInfo info = m_VirtualElemList[iVirtualIdx];
		CatalogBonusUserInfo catalogBonusInfo = info._CatalogBonusInfo;
		CatalogBonusInfo catalogBonusMstInfo = info._CatalogBonusMstInfo;

		// Placeholder entries pass a data id of 0 through to the strip.
		p.SetCatalogDetailInfo( catalogBonusInfo.catalog_bonus_data_id, catalogBonusMstInfo.unit_num, catalogBonusMstInfo.type, catalogBonusMstInfo.value, catalogBonusMstInfo.bonus_num, 0, false, this.OnClickStrip );

	}

	/// <summary>
	/// idx is a strip index, not a list entry index, so the ID comes from whatever entry that strip
	/// currently shows.
	/// </summary>
	private void OnClickStrip( int idx )
	{
		var p = m_RealElemList[idx];

		_SelectedPresentID = p._PresentID;

		if( m_OnClickCallback != null ) { 
			m_OnClickCallback();
		}
	}

}
