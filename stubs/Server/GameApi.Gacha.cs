// Stand-in game server: the gacha (gacha/gacha_info, gacha/process) from Data/gacha.json. A draw spends its
// price (crystals, gacha points or an item such as a ticket) and adds the drawn heroes to the user's units as new
// units made from their masters (UnitFromMaster) and to the user's catalog (AddToCatalog); a draw of a gacha with
// magical points fills the user's magical gauge (up to its max, when it is full). Each gacha counts the user's
// draws in a row that missed a rare hero (SR or above; rare_miss_count, answered in each gacha_info): once the
// count reaches GachaInfo.RARE_SUPPORT_MISS_COUNT, the next draw is of the gacha's rare heroes only.

// Data/gacha.json: 1つのガチャと、その排出ユニット (unit.json の player_info, 等確率)
public class GachaMst
{
	public GachaInfo gacha_info;
	public int[] units;
}

public class GachaMstList
{
	public GachaMst[] gacha_list;
}

public partial class GameApi
{
	// 払えない時の result (クライアントは引く前に払えるか確かめるので、普通は来ない)
	public const int GachaShortage = 1;

	// ガチャの抽選 (テストは種を決めたものを渡す: StandInServer.GachaSeed)
	public Random GachaDraw = Random.Shared;

	public daUser User(int my_id)
	{
		lock (m_lock)
		{
			return m_data.FindMyId(my_id)?.user;
		}
	}

	HttpGachaTopRes GachaTop(Account account)
	{
		HttpGachaTopRes res = new HttpGachaTopRes();
		res.gacha_info = GachaInfos(account, m_data.LoadData<GachaMstList>("gacha.json"));
		return res;
	}

	// ユーザーから見たガチャ: 続けてレアを外した回数はそのユーザーのもの
	GachaInfo[] GachaInfos(Account account, GachaMstList list)
	{
		foreach (GachaMst g in list.gacha_list) g.gacha_info.rare_miss_count = account.rare_miss_count.GetValueOrDefault(g.gacha_info.gacha_mst_id);
		return list.gacha_list.Select(g => g.gacha_info).ToArray();
	}

	WebAPIResponseBase GachaProcess(Account account, HttpGachaProcessReq req)
	{
		GachaMstList list = m_data.LoadData<GachaMstList>("gacha.json");
		GachaMst gacha = list.gacha_list.FirstOrDefault(g => g.gacha_info.gacha_mst_id == req.gacha_mst_id);
		daUser user = account.user;
		int price = gacha == null ? 0 : gacha.gacha_info.purchase_item.num * req.num;
		eItemType type = gacha == null ? eItemType.Crystal : (eItemType)gacha.gacha_info.purchase_item.type;
		ItemInfo item = type == eItemType.UsedItem ? user.used_item_info?.FirstOrDefault(i => i.type == (int)type && i.value == gacha.gacha_info.purchase_item.value) : null;
		int have = type == eItemType.GachaPoint ? user.gacha_point : type == eItemType.UsedItem ? item?.num ?? 0 : user.crystal;
		if (gacha == null || req.num < 1 || req.num > gacha.gacha_info.successive_gacha_max || have < price)
		{
			WebAPIResponseBase fail = new HttpGachaProcessRes();
			fail.result = GachaShortage;
			fail.err_msg = "ガチャを引けませんでした";
			return fail;
		}

		if (type == eItemType.GachaPoint)
		{
			user.gacha_point -= price;
		}
		else if (type == eItemType.UsedItem)
		{
			item.num -= price;
		}
		else
		{
			user.crystal -= price;
		}
		GachaUserInfo gauge = user.gacha_info;
		gauge.magical_gauge = Math.Min(gauge.magical_gauge + price * gacha.gacha_info.magical_point, gauge.magical_gauge_max);
		gauge.magical_defined_flag = gauge.magical_gauge >= gauge.magical_gauge_max;

		daUnit unit_mst = (daUnit)m_data.GetMaster("unit");
		Func<int, bool> rare = id => unit_mst.player_info.First(p => p.unit_player_mst_id == id).rarity >= (int)UnitRarity.SR;
		int misses = account.rare_miss_count.GetValueOrDefault(gacha.gacha_info.gacha_mst_id);
		ResultOrbInfo[] result = new ResultOrbInfo[req.num];
		for (int i = 0; i < req.num; i++)
		{
			// レア確定: 続けて外した回数が達していればレアのユニットから (レアの無いガチャはすべてから)
			int[] units = misses >= GachaInfo.RARE_SUPPORT_MISS_COUNT && gacha.units.Any(rare) ? gacha.units.Where(rare).ToArray() : gacha.units;
			int mst_id = units[GachaDraw.Next(units.Length)];
			misses = rare(mst_id) ? 0 : misses + 1;
			// 図鑑に無かったユニットは新規入手
			bool is_new = !user.catalog_info.Contains(mst_id);
			UnitDataInfo info = AddUnit(user, mst_id);

			result[i] = new ResultOrbInfo();
			result[i].unit_player_mst_id = mst_id;
			result[i].unit_player_data_id = info.unit_player_data_id;
			result[i].is_new = is_new;
		}

		account.rare_miss_count[gacha.gacha_info.gacha_mst_id] = misses;

		HttpGachaProcessRes res = new HttpGachaProcessRes();
		res.tab_category_id = gacha.gacha_info.tab_category_id;
		res.result_orb_info = result;
		res.gacha_info = GachaInfos(account, list);
		res.mission_reward_count = user.mission_reward_count;
		res.unit_info = user.unit_info;
		res.crystal = user.crystal;
		res.gacha_point = user.gacha_point;
		res.used_item_info = user.used_item_info ?? new ItemInfo[0];
		res.user_gacha_info = user.gacha_info;
		res.catalog_info = user.catalog_info;
		res.catalog_bonus_info = user.catalog_bonus_info;
		return res;
	}

	// マスタのユニットを新しいユニット (UnitFromMaster) としてユーザーに加え、図鑑に載せる (AddToCatalog)
	UnitDataInfo AddUnit(daUser user, int mst_id)
	{
		UnitDataInfo info = UnitFromMaster(user, mst_id);
		user.unit_info = user.unit_info.Append(info).ToArray();
		AddToCatalog(user, mst_id);
		return info;
	}
}
