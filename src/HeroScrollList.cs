/*
 * Shows a scrollable hero list by keeping two lists: one virtual entry per hero data item, holding
 * its selection number, and a fixed pool of real on-screen controls sized by the row and column
 * settings. CreateList fills the virtual list and passes the count to CreateStripList. The
 * overridden hooks build each pooled control according to CreateMode, and they redraw a pool slot
 * from a virtual entry after unloading hero resources. Selection numbers live on the virtual
 * entries and are mirrored to whichever real control currently shows that hero. Clicks and holds
 * on a control record its hero ids and then run the callbacks given to Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroScrollList : BaseScrollList
{
	public enum CreateMode
	{
		Strip,
		MiniIcon,
		Custom
	}

	private const int UNLOAD_ASSETBUNDLE_CRITERIA = 30;

	/// <summary>
	/// Components taken from one pooled control once, in CreateRealElem, so selection and refresh
	/// calls can reach them without looking them up again.
	/// </summary>
	public class RealElemInfo
	{
		public BaseHeroComponent _RealCtr;
		public UnitSelectIconController _SelectIconCtr;
		public UnitIconColorChange _IconColorChange;
	}

	public class VirtualElemInfo
	{
		public UnitDataInfo _unitDataInfo;
		/// <summary>
		/// 0 means unselected; any other value is the number last passed to Select.
		/// </summary>
		public int _iSelectNumber;
	}

	/// <summary>
	/// OnClickStrip and OnHoldStrip index this list with the idx each control was initialised with,
	/// so entry order must match creation order starting at 0.
	/// </summary>
	protected List<RealElemInfo> m_realElemInfoList;
	protected List<VirtualElemInfo> m_virtualElemInfoList;

	private System.Action m_OnClickCallback;
	private System.Action m_OnHoldCallback;

	/// <summary>
	/// Set only by a click or a hold; Select and UnSelect leave it unchanged.
	/// </summary>
	public long _SelectedHeroID
	{
		get;
		private set;
	}

	public int _SelectedMstHeroID
	{
		get;
		private set;
	}

	public string _CurSortName
	{
		protected get;
		set;
	}

	/// <summary>
	/// Defaults of 9 rows by 1 column; the factory replaces them with 11x1 or 9x4.
	/// </summary>
	private int m_iRealElemRow = 9;
	protected override int _iRealElemRow
	{
		get
		{
			return m_iRealElemRow;
		}
	}

	private int m_iRealElemCol = 1;
	protected override int _iRealElemCol
	{
		get
		{
			return m_iRealElemCol;
		}
	}

	public HeroResourceManager _HeroResMgr
	{
		protected get;
		set;
	}

	public CreateMode _CreateMode
	{
		protected get;
		set;
	}

	public System.Func<BaseHeroComponent> _CreateFunc
	{
		private get;
		set;
	}

	public void InitRealElemRowCol( int row, int col )
	{
		m_iRealElemRow = row;
		m_iRealElemCol = col;
	}

	/// <summary>
	/// Resets both lists, so heroes scrolled out of view also come back unselected.
	/// </summary>
	public void UnSelectAll()
	{
		if ( m_virtualElemInfoList == null ) return;

		var iElmMax = m_virtualElemInfoList.Count;
		for( var i = 0; i < iElmMax; i++ )
		{
			m_virtualElemInfoList[i]._iSelectNumber = 0;
		}

		foreach ( var c in m_realElemInfoList )
		{
			c._SelectIconCtr.UnSelect();
		}
	}

	public void UnSelect( long id )
	{
		SetSelectNum( id, 0 );
	}

	public void Select( long id, int num )
	{
		SetSelectNum( id, num );
	}

	/// <summary>
	/// Finds the hero by unit_player_data_id, e.g. Select(42, 3) stores 3 on hero 42's entry and,
	/// if a pooled control shows hero 42, updates its icon; if no control shows it, only the entry
	/// changes.
	/// </summary>
	private void SetSelectNum( long id, int num )
	{
		var VirtualInfo = m_virtualElemInfoList.Find( p => { return p._unitDataInfo.unit_player_data_id == id; } );
		if ( VirtualInfo != null )
		{
			VirtualInfo._iSelectNumber = num;

			var RealInfo = m_realElemInfoList.Find( p => { return p._RealCtr._HeroID == id; } );
			if ( RealInfo != null )
			{
				RealInfo._SelectIconCtr.setState( num );
			}
		}
		else
		{
			// An unknown id changes nothing and only logs a warning.
			Debug.LogWarning( "a strip can't be found! id=" + id );
		}
	}

	public void SetOptionFlgs( bool isPartySelect )
	{
	}

	public void Init( System.Action callback, System.Action holdCallback, bool isPartySelect )
	{
		// Either callback may be null; the click and hold handlers check before calling.
		m_OnClickCallback = callback;
		m_OnHoldCallback = holdCallback;
	}

	/// <summary>
	/// Rebuilds every entry with selection 0 and in the order of the given list; AwakeImpl must
	/// already have created the list.
	/// </summary>
	public void CreateList( List<UnitDataInfo> list )
	{
		m_virtualElemInfoList.Clear();

		var iElmMax = list.Count;
		for ( var i=0; i<iElmMax; i++ )
		{
			var info = new VirtualElemInfo();
			info._iSelectNumber = 0;
			info._unitDataInfo = list[i];
			m_virtualElemInfoList.Add( info );
		}

		CreateStripList( iElmMax );
	}

	public void RefreshSelectedElem()
	{
		// Only the control showing the last clicked or held hero is redrawn; nothing happens if
		// that hero is off screen.
		RefreshRealElem( _SelectedHeroID );
	}

	protected virtual void RefreshRealElem( long id )
	{
		var RealInfo = m_realElemInfoList.Find( p => { return p._RealCtr._HeroID == id; } );
		if ( RealInfo != null )
		{
			RealInfo._RealCtr.UpdateIcon();
		}
	}

	protected override void AwakeImpl()
	{
		m_realElemInfoList = new List<RealElemInfo>();
		m_virtualElemInfoList = new List<VirtualElemInfo>();
	}

	/// <summary>
	/// Strip mode makes a deck icon scaled for the scroll view, MiniIcon a unit icon; every other
	/// mode calls _CreateFunc, which must then be set.
	/// </summary>
	protected override GameObject CreateRealElem( int idx )
	{
		BaseHeroComponent cCreate = null;

		if ( _CreateMode == CreateMode.Strip )
		{
			cCreate = UnitDeckIconController.Create();
			((UnitDeckIconController)cCreate).SetScaleForScrollView();
		}
		else if ( _CreateMode == CreateMode.MiniIcon )
		{
			cCreate = UnitIconController.Create();
		}
		else
		{
			cCreate = _CreateFunc();
		}

		// A resource controller on the new control, if present, shares this list's resource
		// manager.
		var res = cCreate.GetComponent<HeroResourceController>();
		if ( res != null )
		{
			res._HeroResMgr = _HeroResMgr;
		}

		// idx given here comes back to OnClickStrip and OnHoldStrip to find this control's
		// RealElemInfo.
		cCreate.Init( idx, OnClickStrip, OnHoldStrip );

		var info = new RealElemInfo();
		info._RealCtr = cCreate;
		info._IconColorChange = cCreate.GetComponent<UnitIconColorChange>();
		info._SelectIconCtr = cCreate.GetComponent<UnitSelectIconController>();
		m_realElemInfoList.Add( info );

		return cCreate.gameObject;
	}

	/// <summary>
	/// E.g. slot 2 showing data index 15 redraws m_realElemInfoList[2] with the 16th hero and the
	/// current sort name.
	/// </summary>
	protected override void RefreshRealElem( int iRealIdx, int iVirtualIdx )
	{
		UnloadAssetbundle();

		var cReal = m_realElemInfoList[iRealIdx]._RealCtr;
		var cVirtual= m_virtualElemInfoList[iVirtualIdx];
		cReal.Refresh( cVirtual._unitDataInfo, _CurSortName );
	}

	protected void UnloadAssetbundle()
	{
		if ( _HeroResMgr != null )
		{
			_HeroResMgr.UnloadResouces( UNLOAD_ASSETBUNDLE_CRITERIA, false );
		}
	}

	protected override string GetInstanceName( int idx )
	{
		// Zero-padded to three digits, e.g. index 7 gives MiniIconCtr_007.
		return string.Format( "MiniIconCtr_{0:D3}", idx );
	}

	protected void OnClickStrip( int idx )
	{
		// Ids are recorded before the callback runs, so the callback can read _SelectedHeroID and
		// _SelectedMstHeroID.
		var info = m_realElemInfoList[idx]._RealCtr;
		_SelectedHeroID = info._HeroID;
		_SelectedMstHeroID = info._HeroMstID;

		if ( DLEF.Unit ) Debug.Log( "ScrollList selectedHeroID=" + _SelectedHeroID );

		if ( m_OnClickCallback != null )
		{
			m_OnClickCallback();
		}
	}
	
	protected void OnHoldStrip( int idx )
	{
		var info = m_realElemInfoList[idx]._RealCtr;
		_SelectedHeroID = info._HeroID;
		_SelectedMstHeroID = info._HeroMstID;

		if ( DLEF.Unit ) Debug.Log( "長押しいい idx=" + idx );

		if ( m_OnHoldCallback != null )
		{
			m_OnHoldCallback();
		}
	}
}
