/*
 * Shows a long virtual list through a fixed pool of _iRealElemRow × _iRealElemCol real elements
 * that are reused as the user drags. CreateStripList sizes the draggable panel to fit every
 * virtual row, then creates or reuses pooled elements, lays them out through the grid and moves
 * the panel back to its start. Each frame, Update reads the world height of the anchor row and
 * calls ReplaceTexture to move one row from one edge of the pool to the other. m_TopMostRowIdx and
 * m_BtmMostRowIdx hold the window of virtual rows on show. Subclasses supply the pool size and the
 * code that creates, names and refreshes elements.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class BaseScrollList : MonoBehaviour {
	abstract protected int _iRealElemRow { get; }
	abstract protected int _iRealElemCol { get; }

	const float UIROOT_SCALE = 0.001760563f;

	[SerializeField]
	public UIGrid	m_uiGrid;
	int				m_VirtualElemTotal;


	UIDraggablePanel m_uiDraggablePanel;

	/// <summary>
	/// Pool of real elements stored row by row, so a real index is row * _iRealElemCol + column.
	/// Entries are only added, never removed; surplus entries are hidden instead.
	/// </summary>
	List<RealElem>	m_RealElemList;

	/// <summary>
	/// First and last virtual rows currently mapped onto the pool. They always differ by
	/// _iRealElemRow - 1 and move together.
	/// </summary>
	int				m_TopMostRowIdx;
	int				m_BtmMostRowIdx;
	/// <summary>
	/// Real row whose world y Update compares with the borders. Its value wraps modulo
	/// _iRealElemRow as rows are recycled.
	/// </summary>
	int				m_iAnchorRowIdx;
	float			m_borderTop;
	float			m_borderBtm;
	
	abstract protected string GetInstanceName(int iVirtualIdx);
	abstract protected GameObject CreateRealElem(int idx);
	abstract protected void RefreshRealElem(int iRealIdx, int iVirtualIdx);
	abstract protected void AwakeImpl();
	
	

	protected void CreateStripList(int nVirtualElemTotal){
		UIDraggablePanelCustom uiDraggablePanel = m_uiDraggablePanel as UIDraggablePanelCustom;

		if( uiDraggablePanel != null ){
			UIDraggablePanelCustom.InitDesc desc = new UIDraggablePanelCustom.InitDesc();
			// Rounds up to whole rows. For example, 10 entries in 3 columns give (9 / 3) + 1 = 4
			// rows, so the scroll height is 4 cell heights.
			int nVirtualRow = ((nVirtualElemTotal-1) / _iRealElemCol) + 1;

			desc.m_RealScrollHeight = nVirtualRow * m_uiGrid.cellHeight;
			uiDraggablePanel.Refresh(desc);
		}
		else{
			Debug.LogWarning("Use UIDraggablePanelCustom instead of UIDraggablePanel");
		}

		
		// 前準備
		if( m_uiGrid.arrangement == UIGrid.Arrangement.Horizontal ) {
			// A horizontal grid wraps after one row's worth of columns; any other arrangement
			// wraps after one column's worth of rows.
			m_uiGrid.maxPerLine = _iRealElemCol;
		}
		else {
			m_uiGrid.maxPerLine = _iRealElemRow;
		}

		int realElemTotal = _iRealElemCol * _iRealElemRow;

		
		// 初期化
		m_TopMostRowIdx = 0;
		m_BtmMostRowIdx = _iRealElemRow-1;

		m_iAnchorRowIdx = 0;
		// Indexes below this count already hold elements from an earlier call, so those are reused
		// rather than created.
		int iCurListTotal = m_RealElemList.Count;
		m_VirtualElemTotal = nVirtualElemTotal;

		// Shows as many elements as there are virtual entries, but never more than the pool holds.
		int iMax = realElemTotal;
		if( iMax > nVirtualElemTotal ){
			iMax = nVirtualElemTotal;
		}

		
		
		
		// すべて表示
		for( int i=0 ; i<iMax ; ++i ){
			if( i >= iCurListTotal ){
				// リストにまだ作っていないので作る
				GameObject go = CreateRealElem(i);

				go.name = GetInstanceName(i);

				RealElem elem = new RealElem(go, go.transform);

				// Assigning a parent keeps the world transform, which changes localScale. The
				// scale from creation is saved here and restored after the parent is set.
				Vector3 scale = elem._cachedTransform.localScale;

				elem._cachedTransform.parent = m_uiGrid.transform;
				elem._cachedTransform.localPosition = Vector3.zero;
				elem._cachedTransform.localScale = scale;

				RefreshRealElem(i,i);

				m_RealElemList.Add(elem);
			}
			else{
				RealElem elem = m_RealElemList[i];

				elem._cachedGameObject.SetActive(true);

				elem._cachedGameObject.name = GetInstanceName(i);
				RefreshRealElem(i,i);
			}
		}
		
		// Pool entries beyond what this list needs stay in the list but are hidden, so a later,
		// longer list can reuse them.
		for( int i=iCurListTotal-1 ; i>=iMax ; --i ){
			RealElem elem = m_RealElemList[i];
			elem._cachedGameObject.SetActive(false);
		}


		m_uiGrid.Reposition();
		
		

		// 仮想要素が実体要素より多いならスクロールすると思われるので位置を設定する
		if( m_VirtualElemTotal > realElemTotal ){	// Totalが並びの数を超えた時
			// With 5 real rows the anchor starts at row 2, the middle one. Scrolling is only
			// handled when the virtual list is larger than the pool.
			m_iAnchorRowIdx = (_iRealElemRow-1) / 2;	// 中心付近に基準を設けてみる
		}
		

		ResetListPositon();
	}


	

	/// <summary>
	/// Moves the panel by the negative of its local position, which returns it to the origin. The
	/// spring is disabled first so it does not pull the panel back.
	/// </summary>
	void ResetListPositon()
	{
		m_uiDraggablePanel.DisableSpring();
		var panelPos = m_uiDraggablePanel.transform.localPosition;
		panelPos *= -1;
		m_uiDraggablePanel.MoveRelative(panelPos);
		m_uiDraggablePanel.repositionClipping = true;
	}
	
	void Awake()
	{
		// The borders are world y values of ±150 × UIROOT_SCALE. When the anchor row crosses
		// either border, a row is recycled.
		m_borderTop = UIROOT_SCALE * 150f;
		m_borderBtm = -UIROOT_SCALE * 150f;

		m_RealElemList = new List<RealElem>();

		if( m_uiGrid == null ){
			m_uiGrid = GetComponentInChildren<UIGrid>();
		}

		m_uiDraggablePanel = GetComponentInChildren<UIDraggablePanel>();

		// Called last so that subclasses find the grid, the panel and the empty pool already set
		// up.
		AwakeImpl();
	}

	void Update(){
		// 仮想要素の最上段もしくは最下段の座標によって表示を切り替える
		int realElemTotal = _iRealElemCol * _iRealElemRow;

		if( m_VirtualElemTotal > realElemTotal ){	// Totalが並びの数を超えた時なら対象
			// The first element of the anchor row stands in for the height of the whole row.
			RealElem elem = m_RealElemList[m_iAnchorRowIdx*_iRealElemCol];

			float posAnchor = elem._cachedTransform.position.y;				// NOTE: この辺は別にクラスにするべきか迷う所。

			// (m_VirtualElemTotal - 1) / _iRealElemCol is the last virtual row. For example, 20
			// entries in 3 columns give row 6, so downward recycling stops once m_BtmMostRowIdx
			// reaches 6. At most one row is recycled per frame.
			if( m_BtmMostRowIdx < (m_VirtualElemTotal-1) / _iRealElemCol && posAnchor > m_borderTop ) {		// 下にまだスクロールできるか & 上部境界を突破した時
				m_TopMostRowIdx ++;
				m_BtmMostRowIdx ++;

				ReplaceTexture(1);
			}
			else if( m_TopMostRowIdx > 0                   && posAnchor < m_borderBtm ) {	// 上にまだスクロールできるか & 下部境界を突破した時
				m_TopMostRowIdx --;
				m_BtmMostRowIdx --;

				ReplaceTexture(-1);
			}
		}
	}

	/// <summary>
	/// Expects Update to have shifted the window already, because the virtual head row is read from
	/// m_BtmMostRowIdx or m_TopMostRowIdx. Only _iRealElemCol elements are repositioned and
	/// refreshed.
	/// </summary>
	void ReplaceTexture(int direction){
		int iRealElemHead = 0;
		int iVirtualElemHead = 0;

		int iCurListTotal = m_RealElemList.Count;

		
		// 持っている要素数が並んでいれる数より大きい場合は体裁がなるのでづらしを行う
		{
			int iCenter = (_iRealElemRow-1) / 2;
			RealElem rElem = null;

			// Example with 5 rows, 3 columns and anchor 2, so center is 2. The head is (15 + 0) %
			// 15 = 0, which is real row 0. That row goes one cell below index (2 + 2) * 3 % 15 =
			// 12, which is real row 4, and the anchor becomes 3. Adding iCurListTotal keeps the
			// modulo from going negative.
			if( direction > 0 ) {		// えだり目線で下へとスクロール
				// えだりが上から下へと持って行く
				iRealElemHead = (iCurListTotal + ((m_iAnchorRowIdx - iCenter) * _iRealElemCol)) % iCurListTotal;
				iVirtualElemHead = m_BtmMostRowIdx * _iRealElemCol;


				// 本来の場所を元に算出
				int anchorOriginalIdx = ((m_iAnchorRowIdx+iCenter) * _iRealElemCol) % iCurListTotal;
				RealElem repRElem     = m_RealElemList[anchorOriginalIdx];

				float posY            = repRElem._cachedTransform.localPosition.y;
				posY -= m_uiGrid.cellHeight;


				for( int i=0 ; i<_iRealElemCol ; ++i){
					rElem = m_RealElemList[iRealElemHead + i];
					Vector3 pos = rElem._cachedTransform.localPosition;

					pos.y = posY;

					rElem._cachedTransform.localPosition = pos;
				}

				m_iAnchorRowIdx = (m_iAnchorRowIdx + 1) % _iRealElemRow;
			}
			else{	// えだり目線で上へとスクロール
				iRealElemHead = ((m_iAnchorRowIdx + iCenter) * _iRealElemCol) % iCurListTotal;
				iVirtualElemHead = m_TopMostRowIdx * _iRealElemCol;

				// 本来の場所を元に算出
				int anchorOriginalIdx = (iCurListTotal + ((m_iAnchorRowIdx - iCenter) * _iRealElemCol)) % iCurListTotal;
				RealElem repRElem     = m_RealElemList[anchorOriginalIdx];

				float posY            = repRElem._cachedTransform.localPosition.y;
				posY += m_uiGrid.cellHeight;


				for( int i=0 ; i<_iRealElemCol ; ++i){
					rElem = m_RealElemList[iRealElemHead + i];
					Vector3 pos = rElem._cachedTransform.localPosition;

					pos.y = posY;

					rElem._cachedTransform.localPosition = pos;
				}


				// Adding _iRealElemRow keeps the result non-negative, so anchor 0 wraps to
				// _iRealElemRow - 1.
				m_iAnchorRowIdx = (_iRealElemRow+(m_iAnchorRowIdx-1)) % _iRealElemRow;
			}
		}


		// firstIdx,lastIdx を「仮想テキスト」のインデックスに基づいて振りなおす
		for( int i=0 ; i<_iRealElemCol ; ++i ){
			int rIdx = iRealElemHead + i;
			int vIdx = iVirtualElemHead + i;

			RealElem elem = m_RealElemList[rIdx];


			// Columns past the end of a last, partly filled virtual row are hidden.
			if( vIdx < m_VirtualElemTotal ){
				elem._cachedGameObject.SetActive(true);
				elem._cachedGameObject.name = GetInstanceName(vIdx);	// 行いたくないが読み込み負荷軽減のため上に行った
				RefreshRealElem(rIdx,vIdx);
			}
			else{
				elem._cachedGameObject.SetActive(false);
			}
		}
	}

	

	#region RealElem
	
	
	/// <summary>
	/// Pairs a pooled GameObject with its Transform so that per-frame code does not have to look
	/// the transform up again.
	/// </summary>
	class RealElem {
		public RealElem(GameObject go, Transform tr)
		{
			_cachedGameObject	= go;
			_cachedTransform	= tr;
		}
		
		public GameObject									_cachedGameObject;
		public Transform									_cachedTransform;
	}

	#endregion
}
