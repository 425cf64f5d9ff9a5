/*
 * Request and response payloads for selling units, setting the main unit, updating decks and
 * locking units. Numeric fields start at their type's MinValue so that an unset value can be told
 * apart from a real zero, and array fields start out null.
 */
using MiniJSON;

/// <summary>ユニット売却情報</summary>
public class SellInfo
{
	/// <summary>
	/// Player-data ids are long, the same as unit_player_data_id elsewhere; the array stays null
	/// until a caller fills it.
	/// </summary>
	public long[] sell_unit_player_data_ids;
}
/// <summary>ユニット交換情報</summary>
public class ExchangeInfo
{
	public long[] exchange_unit_player_data_ids;
}
/// <summary>ユニット売却API</summary>
public class HttpSellReq : WebAPIRequestBase 
{
	/// <summary>
	/// Selling and exchanging share this single request, each id list wrapped in its own info
	/// object.
	/// </summary>
	public SellInfo sell_info;
	public ExchangeInfo exchange_info;
}


/// <summary>ユニット売却API</summary>
public class HttpSellRes : WebAPIResponseBase 
{
	/// <summary>使用アイテム情報</summary>
	public ItemInfo[] used_item_info;

	/// <summary>ユニット情報</summary>
	public UnitDataInfo[] unit_info;

	/// <summary>魔法石</summary>
	public int virtual_money = int.MinValue;

	/// <summary>売却金額</summary>
	public int sell_price = int.MinValue;

}


/// <summary>ユーザーメインユニット設定API</summary>
public class HttpSetMainUnitReq : WebAPIRequestBase 
{
	/// <summary>設定したいユニットのプレイヤーデータID(-1で解除)</summary>
	public long unit_player_data_id = long.MinValue;

}


/// <summary>ユーザーメインユニット設定API</summary>
public class HttpSetMainUnitRes : WebAPIResponseBase 
{
	/// <summary>メインユニットのプレイヤーデータID</summary>
	public long main_unit_player_data_id = long.MinValue;

}


/// <summary>デッキ更新API</summary>
public class HttpUpdateDeckReq : WebAPIRequestBase 
{
	/// <summary>デッキ情報</summary>
	public DeckDataInfo[] deck_info;

	/// <summary>最終使用デッキ番号</summary>
	public int last_deck_data_id = int.MinValue;

}


/// <summary>デッキ更新API</summary>
public class HttpUpdateDeckRes : WebAPIResponseBase 
{
	/// <summary>デッキ情報</summary>
	public DeckDataInfo[] deck_info;

	/// <summary>最終使用デッキ番号</summary>
	public int last_deck_data_id = int.MinValue;

}


/// <summary>ユーザーユニットロック設定API</summary>
public class HttpSetUnitLockReq : WebAPIRequestBase 
{
	/// <summary>ユニットプレイヤーデータID</summary>
	public long unit_player_data_id = long.MinValue;

	/// <summary>ユニット保護状態</summary>
	public int protect = int.MinValue;

}


/// <summary>ユーザーユニットロック設定API</summary>
public class HttpSetUnitLockRes : WebAPIResponseBase 
{
	/// <summary>ユニット保護状態</summary>
	public int protect = int.MinValue;

}
