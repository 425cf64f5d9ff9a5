/// <summary>
/// CatalogBonusInfo is one row of the catalog bonus table. daCatalog holds that table and looks up
/// a row by catalog_bonus_mst_id with a linear scan, returning the first match or null.
/// </summary>
public class CatalogBonusInfo
{
	public int catalog_bonus_mst_id = System.Int32.MinValue;
	
	public int unit_num = System.Int32.MinValue;

	public int type = System.Int32.MinValue;
	public int value = System.Int32.MinValue;

	public int bonus_num = System.Int32.MinValue;
}

public class daCatalog : WebAPIResponseBase
{
	// ボーナステーブル
	public CatalogBonusInfo[] catalog_bonus_list;


	public CatalogBonusInfo Get(int catalog_bonus_mst_id)
	{
		foreach(CatalogBonusInfo bonusInfo in catalog_bonus_list)
		{
			if(bonusInfo.catalog_bonus_mst_id == catalog_bonus_mst_id)
			{
				return bonusInfo;
			}
		}

		return null;
	}

}
