/// <summary>
/// User's catalog bonus entry: data id, master id and date.
/// </summary>
public class CatalogBonusUserInfo {
	// データ．
	public int catalog_bonus_data_id = int.MinValue;
	public int catalog_bonus_mst_id = int.MinValue;
	public long date = long.MinValue;
}
