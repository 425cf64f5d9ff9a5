/// <summary>
/// Times a sale master has been bought.
/// </summary>
public class PurchaseSaleInfo {
	public int sale_mst_id = int.MinValue;
	public int buy_cnt = int.MinValue;
}
