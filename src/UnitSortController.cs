/*
 * Sort and filter panel created inactive from its prefab, with the hero filter enabled by default.
 * Init stores the apply and cancel callbacks and the starting choices. It maps a Max filter or
 * sort to All or New. Each button click moves one choice to the next value in a cycle and rewrites
 * all the labels. Apply and cancel only call back, so the caller reads the properties and then
 * calls CloseAndDestroy. Reposition applies _EnableFilterHero and _BgHeight, so set both before
 * calling it.
 */
using UnityEngine;

/// <summary>
/// ユニット一覧の並び替え・絞り込みパネル. ボタンを押す毎に表示形式・種類・マナ・並び順を次へ送り,
/// 適用/キャンセルで呼び出し元へ知らせる. 選んだ値は閉じる前に呼び出し側が読み出す.
/// </summary>
public class UnitSortController : MonoBehaviour
{
	public enum FilterHero
	{
		All,
		Hero,
		Item,
		/// <summary>
		/// Max counts the choices and is not one itself. It bounds the cycle in OnClickFilterHero,
		/// and Init turns it into All.
		/// </summary>
		Max
	}

	// UnitSceneUtil の並び名テーブルと同じ順
	public enum Sort
	{
		New,
		Old,
		RareHigh,
		RareLow,
		LvHigh,
		LvLow,
		HPHigh,
		AttackHigh,
		Happiness,
		Party,
		/// <summary>
		/// Max only counts the modes for the cycle in OnClickSort. Init turns it into New.
		/// </summary>
		Max
	}

	public enum ViewMode
	{
		Strip,
		MiniIcon,
	}

	// マナ絞り込みの上限 (0 は すべて)
	private const int kMaxFilterMana = 9;

	public UISprite m_spriteBg;
	public GameObject m_goFilterHero;
	public UILabel m_labelViewMode;
	public UILabel m_labelFilterHero;
	public UILabel m_labelFilterMana;
	public UILabel m_labelSort;

	private System.Action m_OnApply;
	private System.Action m_OnCancel;

	public ViewMode _ViewMode { get; private set; }
	public FilterHero _FilterHero { get; private set; }
	public int _FilterMana { get; private set; }
	public Sort _SortMode { get; private set; }

	public bool _EnableFilterHero { get; set; }
	public int _BgHeight { get; set; }

	public static UnitSortController Create()
	{
		GameObject obj = WidgetUtil.Res.Instantiate( "2D/Prefab/Unit/UnitSort" );
		UnitSortController ctrl = obj.GetComponent<UnitSortController>();
		ctrl._EnableFilterHero = true;
		obj.SetActive( false );
		return ctrl;
	}

	public void Init( System.Action onApply, System.Action onCancel, ViewMode viewMode, FilterHero filterHero, int filterMana, Sort sort )
	{
		m_OnApply = onApply;
		m_OnCancel = onCancel;
		_ViewMode = viewMode;
		_FilterHero = (filterHero == FilterHero.Max) ? FilterHero.All : filterHero;
		_FilterMana = filterMana;
		_SortMode = (sort == Sort.Max) ? Sort.New : sort;
		RefreshLabels();
	}

	// 種類の絞り込みの有無と背景の高さを反映する
	public void Reposition()
	{
		m_goFilterHero.SetActive( _EnableFilterHero );
		Vector3 scale = m_spriteBg.cachedTransform.localScale;
		// Only the Y scale changes, and _BgHeight is used as that scale value directly.
		m_spriteBg.cachedTransform.localScale = new Vector3( scale.x, _BgHeight, scale.z );
	}

	public void Open()
	{
		gameObject.SetActive( true );
	}

	public void CloseAndDestroy()
	{
		gameObject.SetActive( false );
		Destroy( gameObject );
	}

	void OnClickViewMode()
	{
		_ViewMode = (_ViewMode == ViewMode.Strip) ? ViewMode.MiniIcon : ViewMode.Strip;
		RefreshLabels();
	}

	void OnClickFilterHero()
	{
		// Steps All, Hero, Item, then back to All. Max never appears.
		_FilterHero = (FilterHero)(((int)_FilterHero + 1) % (int)FilterHero.Max);
		RefreshLabels();
	}

	void OnClickFilterMana()
	{
		// Cycles through 0..9: after 9 comes 0, which the label shows as All.
		_FilterMana = (_FilterMana + 1) % (kMaxFilterMana + 1);
		RefreshLabels();
	}

	void OnClickSort()
	{
		// After Party, the last real mode, the next click wraps to New.
		_SortMode = (Sort)(((int)_SortMode + 1) % (int)Sort.Max);
		RefreshLabels();
	}

	void OnClickApply()
	{
		if( m_OnApply != null ) {
			m_OnApply();
		}
	}

	void OnClickCancel()
	{
		if( m_OnCancel != null ) {
			m_OnCancel();
		}
	}

	private void RefreshLabels()
	{
		m_labelViewMode.text = _ViewMode.ToString();
		m_labelFilterHero.text = _FilterHero.ToString();
		m_labelFilterMana.text = (_FilterMana == 0) ? "All" : _FilterMana.ToString();
		m_labelSort.text = UnitSceneUtil.getSortDispName( UnitSceneUtil.GetSortDefineName( _SortMode ) );
	}
}
