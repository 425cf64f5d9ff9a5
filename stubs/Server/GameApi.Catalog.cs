// Stand-in game server: the hero catalog and its rewards (catalog_bonus/receive). A hero new to the user's catalog
// (a draw, an evolution) is added to it, and each reward (Data/catalog_bonus.json) whose hero count the catalog
// reaches is earned (daUser.catalog_bonus_info); an earned reward is given once: its item is added and the reward
// moves to the user's history.
public partial class GameApi
{
	// 図鑑に加える: 無かったヒーロー (新規入手) なら true. 図鑑の数が unit_num に届いた報酬で、得ても受け取ってもいない物を得る
	bool AddToCatalog(daUser user, int unit_player_mst_id)
	{
		if (user.catalog_info.Contains(unit_player_mst_id))
		{
			return false;
		}
		user.catalog_info = user.catalog_info.Append(unit_player_mst_id).ToArray();
		CatalogBonusUserInfo[] had = user.catalog_bonus_info.Concat(user.catalog_bonus_history ?? new CatalogBonusUserInfo[0]).ToArray();
		int id = had.Select(b => b.catalog_bonus_data_id).DefaultIfEmpty(0).Max();
		foreach (CatalogBonusInfo mst in ((daCatalog)m_data.GetMaster("catalog_bonus")).catalog_bonus_list)
		{
			if (mst.unit_num <= user.catalog_info.Length && !had.Any(b => b.catalog_bonus_mst_id == mst.catalog_bonus_mst_id))
			{
				CatalogBonusUserInfo earned = new CatalogBonusUserInfo { catalog_bonus_data_id = ++id, catalog_bonus_mst_id = mst.catalog_bonus_mst_id, date = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
				user.catalog_bonus_info = user.catalog_bonus_info.Append(earned).ToArray();
			}
		}
		return true;
	}

	WebAPIResponseBase ReceiveCatalogBonus(Account account, HttpCatalogBonusProcessReq req)
	{
		daUser user = account.user;
		CatalogBonusUserInfo bonus = user.catalog_bonus_info?.FirstOrDefault(b => b.catalog_bonus_data_id == req.catalog_bonus_data_id);
		HttpCatalogBonusProcessRes res = new HttpCatalogBonusProcessRes();
		if (bonus == null)
		{
			res.result = 1;
			res.err_msg = "この図鑑報酬は受け取れません。";
			return res;
		}
		CatalogBonusInfo mst = ((daCatalog)m_data.GetMaster("catalog_bonus")).Get(bonus.catalog_bonus_mst_id);
		Give(user, new ItemInfo { type = mst.type, value = mst.value, num = mst.bonus_num });
		bonus.date = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		user.catalog_bonus_info = user.catalog_bonus_info.Where(b => b != bonus).ToArray();
		user.catalog_bonus_history = (user.catalog_bonus_history ?? new CatalogBonusUserInfo[0]).Append(bonus).ToArray();

		res.receive_info = new ReceiveInfo { receive_num = 1 };
		res.virtual_money = user.virtual_money;
		res.gacha_point = user.gacha_point;
		res.crystal = user.crystal;
		res.used_item_info = user.used_item_info ?? new ItemInfo[0];
		res.unit_info = user.unit_info;
		res.catalog_bonus_info = user.catalog_bonus_info;
		res.catalog_bonus_history = user.catalog_bonus_history;
		return res;
	}
}
