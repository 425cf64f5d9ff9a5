// Stand-in game server: the hero catalog's rewards (catalog_bonus/receive). A reward that the user has earned
// (daUser.catalog_bonus_info) is given once: its item (Data/catalog_bonus.json) is added and the reward moves to
// the user's history.
public partial class GameApi
{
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
