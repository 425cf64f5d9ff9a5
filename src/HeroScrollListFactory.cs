/*
 * Builds a hero list from the HeroList prefab, shapes its grid either as one wide strip per row or
 * as four icons per row, adds the list subclass chosen by Type, and then sets the matching pool
 * size and create mode on it.
 */
using UnityEngine;
public class HeroScrollListFactory
{
	// こいつは汎用的ではない. 必要な時に引数増やして機能追加していけば拡張可能.
	// スクロール形状を作るだけ
	public enum ElemType
	{
		Strip,
		MiniIcon,
		Custom
	}

	public enum Type
	{
		Normal,
		Deck,
		SellOrMergeBase,
		Catalog,
		Share,
	}

	public static HeroScrollList Create( Type e, ElemType e2 )
	{
		// 生成
		var cRes = WidgetUtil.Res.Instantiate( "2D/Prefab/Unit/HeroList" );

		// Strip layout uses a single column of 620x160 cells with stronger drag momentum; other
		// layouts use 140x200 cells, four per line.
		if ( e2 == ElemType.Strip )
		{
			var cGrid = cRes.GetComponentInChildren<UIGrid>();
			cGrid.transform.localPosition = new Vector3( 0f, 257f, 0f );
			cGrid.cellWidth = 620;
			cGrid.cellHeight = 160;
			cGrid.maxPerLine = 1;

			var cSprBar = cRes.GetComponentInChildren<UIDraggablePanelCustom>();
			cSprBar.momentumAmount = 160f;
		}
		else
		{
			var cGrid = cRes.GetComponentInChildren<UIGrid>();
			cGrid.transform.localPosition = new Vector3( -210f, 216f, 0f );
			cGrid.cellWidth = 140;
			cGrid.cellHeight = 200;
			cGrid.maxPerLine = 4;

			var cSprBar = cRes.GetComponentInChildren<UIDraggablePanelCustom>();
			cSprBar.momentumAmount = 80f;
		}

		// 追加
		HeroScrollList cComp = null;
		// Each Type adds a different HeroScrollList subclass to the prefab root.
		if ( e == Type.Normal ) cComp = cRes.AddComponent<HeroScrollList>();
		else if ( e == Type.Deck ) cComp = cRes.AddComponent<UnitDeckScrollList>();
		else if ( e == Type.SellOrMergeBase ) cComp = cRes.AddComponent<HeroMultiSelectScrollList>();
		else if ( e == Type.Catalog ) cComp = cRes.AddComponent<UnitHeroCatalogScrollList>();
		else if ( e == Type.Share ) cComp = cRes.AddComponent<UnitShareScrollList>();

		// Pools are 11 rows by 1 column for strips, and 9 rows by 4 columns, 36 controls, for
		// icons; ElemType.Custom takes the icon branch too.
		if( e2 == ElemType.Strip )
		{
			cComp.InitRealElemRowCol( 11, 1 );
			cComp._CreateMode = HeroScrollList.CreateMode.Strip;
		}
		else
		{
			cComp.InitRealElemRowCol( 9, 4 );
			cComp._CreateMode = HeroScrollList.CreateMode.MiniIcon;
		}

		return cComp;
	}
}
