// Stand-in game server: the heroes' menu (deck/update, unit/sell), on the user's own unit_info and deck_info.
public partial class GameApi
{
	// デッキ編成: クライアントが送ったデッキと最終使用デッキをそのまま持つ
	WebAPIResponseBase UpdateDeck(Account account, HttpUpdateDeckReq req)
	{
		account.user.deck_info = req.deck_info;
		account.user.last_deck_data_id = req.last_deck_data_id;

		HttpUpdateDeckRes res = new HttpUpdateDeckRes();
		res.deck_info = account.user.deck_info;
		res.last_deck_data_id = account.user.last_deck_data_id;
		return res;
	}

	// 売却: 売ったユニットは無くなり、その売値 (UnitDataInfo.price) の合計がギルに加わる
	WebAPIResponseBase SellUnits(Account account, HttpSellReq req)
	{
		long[] ids = req.sell_info?.sell_unit_player_data_ids ?? new long[0];
		UnitDataInfo[] sold = account.user.unit_info.Where(u => ids.Contains(u.unit_player_data_id)).ToArray();
		int price = sold.Sum(u => u.price);
		account.user.unit_info = account.user.unit_info.Except(sold).ToArray();
		account.user.virtual_money += price;

		HttpSellRes res = new HttpSellRes();
		res.unit_info = account.user.unit_info;
		res.virtual_money = account.user.virtual_money;
		res.sell_price = price;
		res.used_item_info = account.user.used_item_info;
		return res;
	}
}
