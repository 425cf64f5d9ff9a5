using MiniJSON;

/// <summary>受け取り結果</summary>
public class ReceiveInfo
{
	/// <summary>受け取った件数</summary>
	public int receive_num = int.MinValue;
}


/// <summary>プレゼント一覧API</summary>
public class HttpPresentProcessRes : WebAPIResponseBase 
{
	/// <summary>受け取っていないプレゼント</summary>
	public PresentInfo[] present_info;

}


/// <summary>プレゼント受け取りAPI(1件 / 全部)</summary>
public class HttpPresentAcceptProcessReq : WebAPIRequestBase 
{
	/// <summary>受け取るプレゼントのデータID</summary>
	public int present_data_id = int.MinValue;

}


/// <summary>プレゼント受け取りAPI(1件 / 全部)</summary>
public class HttpPresentAcceptProcessRes : WebAPIResponseBase 
{
	/// <summary>無償魔石</summary>
	public int crystal = int.MinValue;

	/// <summary>魔法石</summary>
	public int virtual_money = int.MinValue;

	/// <summary>ガチャポイント</summary>
	public int gacha_point = int.MinValue;

	/// <summary>ユニット情報</summary>
	public UnitDataInfo[] unit_info;

	/// <summary>使用アイテム情報</summary>
	public ItemInfo[] used_item_info;

	/// <summary>受け取り履歴</summary>
	public PresentInfo[] present_history;

	/// <summary>残りのプレゼント</summary>
	public PresentInfo[] present_info;

	/// <summary>カタログ情報</summary>
	public int[] catalog_info;

	/// <summary>カタログボーナス情報</summary>
	public CatalogBonusUserInfo[] catalog_bonus_info;

	/// <summary>受け取り結果</summary>
	public ReceiveInfo receive_info;

}
