/*
 * Data shapes for the item shop, crystal sales and store product list, plus the shop request and
 * response bodies. The two IsSale checks compare the current Unix time from TimeUtil against an
 * inclusive start/end window. PurchaseShopInfo begins with is_loading set and is_error clear, and
 * GetProductInfo scans its list by store product id. HttpShopDataRes.GetShopProductInfo turns a
 * missing shop_info into an empty array so callers can loop over it.
 */
using MiniJSON;

/// <summary>アイテムショップ商品情報</summary>
public class ItemShopProductInfo
{
	/// <summary>SHOP_MST.id</summary>
	public int shop_mst_id = int.MinValue;

	/// <summary>商品名</summary>
	public string name;

	/// <summary>商品説明</summary>
	public string text;

	/// <summary>価格(クリスタル)</summary>
	public int purchase_money = int.MinValue;

	/// <summary>購入制限数(0:制限なし)</summary>
	public int limit_num = int.MinValue;

	/// <summary>制限種別(0:なし 3:曜日制限)</summary>
	public int limit_type = int.MinValue;

	/// <summary>販売曜日(DayOfWeek)</summary>
	public int start_wday = int.MinValue;

	/// <summary>期間限定なら1</summary>
	public int is_event = int.MinValue;

	/// <summary>販売開始日時</summary>
	public long start_date = long.MinValue;

	/// <summary>販売終了日時</summary>
	public long end_date = long.MinValue;

	/// <summary>
	/// 今が販売期間内か(両端を含む)
	/// </summary>
	public bool IsSale()
	{
		// start_date and end_date are compared directly with this value, so they must be in the
		// same Unix-time unit.
		long now = TimeUtil.GetUnixtime(TimeUtil.Now);
		// Both ends count: with start 100 and end 200, now 100 and now 200 are on sale and 201 is
		// not. If end_date keeps its long.MinValue default, the result is always false.
		return (start_date <= now && now <= end_date);
	}
}


/// <summary>クリスタル個別売り(セール)情報</summary>
public class PurchaseShopSaleInfo
{
	/// <summary>SALE_MST.id</summary>
	public int sale_mst_id = int.MinValue;

	/// <summary>ストアの商品ID</summary>
	public string product_id;

	/// <summary>増量数</summary>
	public int add_num = int.MinValue;

	/// <summary>購入制限数</summary>
	public int limit_num = int.MinValue;

	/// <summary>セール開始日時</summary>
	public long start_time = long.MinValue;

	/// <summary>セール終了日時</summary>
	public long end_time = long.MinValue;

	/// <summary>
	/// 今がセール期間内か(両端を含む)
	/// </summary>
	public bool IsSale()
	{
		// Same window check as ItemShopProductInfo.IsSale, over start_time and end_time.
		long now = TimeUtil.GetUnixtime(TimeUtil.Now);
		return (start_time <= now && now <= end_time);
	}
}


/// <summary>ストアの課金商品情報</summary>
public class PurchaseProductInfo
{
	/// <summary>ストアの商品ID</summary>
	public string product_id;

	/// <summary>価格</summary>
	public string price;

	/// <summary>クリスタル数</summary>
	public string point;

	/// <summary>商品名</summary>
	public string title;

	/// <summary>商品説明</summary>
	public string description;

	/// <summary>通貨コード</summary>
	public string currency_code;
}


/// <summary>ストアの課金商品一覧(読み込み中は is_loading が立つ)</summary>
public class PurchaseShopInfo
{
	/// <summary>読み込み中</summary>
	public bool is_loading = true;

	/// <summary>読み込み失敗</summary>
	public bool is_error = false;

	/// <summary>商品一覧</summary>
	public PurchaseProductInfo[] product_list;

	/// <summary>
	/// 商品IDで商品を探す(なければnull)
	/// </summary>
	public PurchaseProductInfo GetProductInfo(string product_id)
	{
		// A list that has not arrived gives null, the same as an id that is absent, so the result
		// alone cannot tell the two apart.
		if (product_list == null) return null;
		// Linear scan; with duplicate ids the first match in list order wins.
		foreach (PurchaseProductInfo info in product_list)
		{
			// C# string == compares by value, so a null product_id matches only a null argument.
			if (info.product_id == product_id) return info;
		}
		return null;
	}
}


/// <summary>ショップ情報取得API</summary>
public class HttpShopDataRes : WebAPIResponseBase 
{
	/// <summary>アイテムショップ商品</summary>
	public ItemShopProductInfo[] shop_info;

	/// <summary>クリスタルのセール情報</summary>
	public PurchaseShopSaleInfo[] sale_info;

	/// <summary>課金モード(1:購入可)</summary>
	public int purchase_mode = int.MinValue;

	/// <summary>
	/// アイテムショップ商品を取得(届いていなければ空にする)
	/// </summary>
	public ItemShopProductInfo[] GetShopProductInfo()
	{
		// The empty array is stored back into shop_info, so later calls return that same instance
		// instead of allocating again.
		if (shop_info == null)
		{
			shop_info = new ItemShopProductInfo[0];
		}
		return shop_info;
	}
}


/// <summary>アイテム購入API</summary>
public class HttpShopBuyReq : WebAPIRequestBase 
{
	/// <summary>SHOP_MST.id</summary>
	public int shop_mst_id = int.MinValue;

	/// <summary>購入数</summary>
	public int buy_num = int.MinValue;

}


/// <summary>アイテム購入API</summary>
public class HttpShopBuyRes : WebAPIResponseBase 
{
	/// <summary>無償魔石</summary>
	public int crystal = int.MinValue;

	/// <summary>ショップ購入履歴</summary>
	public ShopInfo[] shop_info;

	/// <summary>使用アイテム情報</summary>
	public ItemInfo[] used_item_info;

}


/// <summary>クリスタルセール情報API</summary>
public class HttpPurchaseSaleRes : WebAPIResponseBase 
{
	/// <summary>クリスタルのセール情報</summary>
	public PurchaseShopSaleInfo[] sale_info;

	/// <summary>課金モード(1:購入可)</summary>
	public int purchase_mode = int.MinValue;

}


/// <summary>個別売り購入履歴API</summary>
public class HttpPurchaseSaleInfoRes : WebAPIResponseBase 
{
	/// <summary>無償魔石</summary>
	public int crystal = int.MinValue;

	/// <summary>個別売り購入履歴</summary>
	public PurchaseSaleInfo[] sale_info;

}


/// <summary>(デバッグ)クリスタル加算API</summary>
public class HttpDebugAddCrystalReq : WebAPIRequestBase 
{
	/// <summary>加算数</summary>
	public int add_num = int.MinValue;

}


/// <summary>(デバッグ)クリスタル加算API</summary>
public class HttpDebugUpdateCrystalRes : WebAPIResponseBase 
{
}
