/// <summary>
/// Times a shop item has been bought.
/// </summary>
public class ShopInfo {
	// データ．
	public int shop_mst_id = int.MinValue;
	public int buy_cnt = int.MinValue;
}
