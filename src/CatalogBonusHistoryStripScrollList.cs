/*
 * Lists catalog bonus history in a recycling strip list: CreateList pairs each user record with
 * its master record, found through catalog_bonus_mst_id, and then hands the count to
 * CreateStripList. The base list builds pooled rows through CreateRealElem and fills them through
 * RefreshRealElem, which maps a pooled row index onto a virtual entry index. AwakeImpl allocates
 * both lists, so it must run before CreateList.
 */
using System.Collections.Generic;
using UnityEngine;


public class CatalogBonusHistoryStripScrollList : BaseScrollList
{
	/// <summary>
	/// One entry per history record, holding the user record together with its master record so
	/// that a refresh needs no further lookup.
	/// </summary>
	public class VirtualElemInfo
	{
		public CatalogBonusUserInfo _CatalogBonusGameInfo;
		public CatalogBonusInfo _CatalogBonusMstInfo;
	}
	private List<PresentDetailInfo> m_RealElemList;
	private List<VirtualElemInfo> m_VirtualElemList;

	//----------------------------------------------------------------
	protected override int _iRealElemCol
	{
		// One column of nine pooled rows; these are reused as the list scrolls, while every record
		// gets its own virtual entry.
		get { return 1; }
	}

	protected override int _iRealElemRow
	{
		get { return 9; }
	}
	//----------------------------------------------------------------

	public void CreateList(List<CatalogBonusUserInfo> list)
	{
		// Clearing first makes a repeated call replace the previous entries instead of appending
		// to them.
		m_VirtualElemList.Clear();

		int nListLen = list.Count;
		for (int i = 0; i < nListLen; ++i)
		{
			VirtualElemInfo elemInfo = new VirtualElemInfo();
			elemInfo._CatalogBonusGameInfo = list[i];

			elemInfo._CatalogBonusMstInfo = DataManager.catalog.Get(list[i].catalog_bonus_mst_id);

			m_VirtualElemList.Add(elemInfo);
		}
		
		// Passes the record count, which the base list uses as the number of virtual entries; an
		// empty input gives zero.
		CreateStripList(nListLen);
	}

	//----------------------------------------------------------------
	protected override void AwakeImpl()
	{
		m_RealElemList = new List<PresentDetailInfo>();
		m_VirtualElemList = new List<VirtualElemInfo>();
	}

	protected override GameObject CreateRealElem(int idx)
	{
		// Each pooled row is added in creation order, so the pool index the base list passes to
		// RefreshRealElem indexes m_RealElemList directly.
		PresentDetailInfo ctr = PresentDetailInfo.CreateForPresent(m_uiGrid.gameObject);
		ctr.Init(idx, null);
		m_RealElemList.Add(ctr);

		//-----------------------------------
		return ctr.gameObject;
	}

	protected override string GetInstanceName(int iVirtualIdx)
	{
		// D3 pads the index to three digits, so index 7 gives PresentCtr_007.
		return string.Format("PresentCtr_{0:D3}", iVirtualIdx);
	}

	protected override void RefreshRealElem(int iRealIdx, int iVirtualIdx)
	{
		PresentDetailInfo ctr = m_RealElemList[iRealIdx];
		VirtualElemInfo elemInfo = m_VirtualElemList[iVirtualIdx];

		CatalogBonusUserInfo gameInfo = elemInfo._CatalogBonusGameInfo;
		CatalogBonusInfo cbInfo = elemInfo._CatalogBonusMstInfo;

		ctr.SetCatalogDetailInfo(gameInfo.catalog_bonus_data_id, cbInfo.unit_num, cbInfo.type, cbInfo.value, cbInfo.bonus_num, gameInfo.date, true, null);
	}
}
