using MiniJSON;

/// <summary>ユニット所持枠拡張API</summary>
public class HttpIncreaseUnitMaxNumRes : WebAPIResponseBase 
{
	/// <summary>無償魔石</summary>
	public int crystal = int.MinValue;

	/// <summary>ユニット所持上限</summary>
	public int max_unit_num = int.MinValue;

}


/// <summary>図鑑ボーナス受け取りAPI</summary>
public class HttpCatalogBonusProcessReq : WebAPIRequestBase 
{
	/// <summary>図鑑ボーナスデータID</summary>
	public int catalog_bonus_data_id = int.MinValue;

}


/// <summary>図鑑ボーナス受け取りAPI</summary>
public class HttpCatalogBonusProcessRes : WebAPIResponseBase 
{
	/// <summary>受け取り結果</summary>
	public ReceiveInfo receive_info;

	/// <summary>魔法石</summary>
	public int virtual_money = int.MinValue;

	/// <summary>ガチャポイント</summary>
	public int gacha_point = int.MinValue;

	/// <summary>無償魔石</summary>
	public int crystal = int.MinValue;

	/// <summary>使用アイテム情報</summary>
	public ItemInfo[] used_item_info;

	/// <summary>ユニット情報</summary>
	public UnitDataInfo[] unit_info;

	/// <summary>図鑑ボーナス情報</summary>
	public CatalogBonusUserInfo[] catalog_bonus_info;

	/// <summary>受け取り済み図鑑ボーナス</summary>
	public CatalogBonusUserInfo[] catalog_bonus_history;

}
