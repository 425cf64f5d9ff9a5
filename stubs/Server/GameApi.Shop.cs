// Stand-in game server: the shop. The item shop's products and what each one gives come from Data/shop.json;
// a purchase spends the user's crystals, gives the product's item and counts it in the user's shop history; the sale list
// (after a store purchase, which does not complete here) is the user's crystals and sale purchases.
using MiniJSON;

public partial class GameApi
{
	// 商品が与えるアイテム (Data/shop.json の shop_item: サーバーだけが知る)
	class ShopItem
	{
		public int shop_mst_id;
		public ItemInfo item;
	}

	// ショップの商品一覧とクリスタルのセール情報
	WebAPIResponseBase ShopData()
	{
		return m_data.LoadData<HttpShopDataRes>("shop.json");
	}

	// クリスタルのセール情報と課金モード (ショップ情報と同じもの)
	WebAPIResponseBase SaleData()
	{
		return m_data.LoadData<HttpPurchaseSaleRes>("shop.json");
	}

	// 課金の後: 今のクリスタル数と個別売り (セール) の購入回数
	WebAPIResponseBase SaleList(Account account)
	{
		HttpPurchaseSaleInfoRes res = new HttpPurchaseSaleInfoRes();
		res.crystal = account.user.crystal;
		res.sale_info = account.user.sale_info ?? new PurchaseSaleInfo[0];
		return res;
	}

	// クリスタルで商品を買う: buy_num 個分の価格を引き、アイテムを付け、購入回数を数える
	WebAPIResponseBase ShopBuy(Account account, HttpShopBuyReq req)
	{
		daUser user = account.user;
		ItemShopProductInfo product = ShopData() is HttpShopDataRes shop ? Array.Find(shop.shop_info, p => p.shop_mst_id == req.shop_mst_id) : null;
		int price = product == null ? 0 : product.purchase_money * req.buy_num;
		// 回数制限 (limit_type > 0) のある商品は limit_num 個まで
		bool over = product != null && product.limit_type > 0 && user.GetNumBuyShopItem(product.shop_mst_id) + req.buy_num > product.limit_num;
		if (product == null || req.buy_num <= 0 || user.crystal < price || over)
		{
			WebAPIResponseBase fail = new HttpShopBuyRes();
			fail.result = 1;
			fail.err_msg = over ? "購入回数の上限に達しています。" : "この商品は購入できません。";
			return fail;
		}

		user.crystal -= price;
		ShopItem given = ShopItems().Find(s => s.shop_mst_id == req.shop_mst_id);
		for (int i = 0; given != null && i < req.buy_num; i++)
		{
			Give(user, given.item);
		}
		List<ShopInfo> history = new List<ShopInfo>(user.shop_info ?? new ShopInfo[0]);
		ShopInfo bought = history.Find(h => h.shop_mst_id == req.shop_mst_id);
		if (bought == null)
		{
			bought = new ShopInfo { shop_mst_id = req.shop_mst_id, buy_cnt = 0 };
			history.Add(bought);
		}
		bought.buy_cnt += req.buy_num;
		user.shop_info = history.ToArray();

		HttpShopBuyRes res = new HttpShopBuyRes();
		res.crystal = user.crystal;
		res.shop_info = user.shop_info;
		res.used_item_info = user.used_item_info ?? new ItemInfo[0];
		return res;
	}

	// 報酬を付ける (プレゼント・ミッション・ログインボーナス・ランキングなどすべての報酬): ゴールド・クリスタル・ガチャポイントは
	// ユーザーの値に、消費アイテムは所持数 (used_item_info) に足し、ユニットはマスタの値 (報酬のプラス値と親愛度付き) で num 体をユニットに、称号は持っている称号に加える
	void Give(daUser user, ItemInfo item)
	{
		switch ((eItemType)item.type)
		{
		case eItemType.VirtualMoney:
			user.virtual_money += item.num;
			break;
		case eItemType.Crystal:
			user.crystal += item.num;
			break;
		case eItemType.GachaPoint:
			user.gacha_point += item.num;
			break;
		case eItemType.Unit:
			for (int i = 0; i < item.num; i++)
			{
				UnitDataInfo unit = AddUnit(user, item.value);
				unit.plus_attack = item.plus_attack;
				unit.plus_hp = item.plus_hp;
				unit.happiness = item.happiness;
			}
			break;
		case eItemType.Emblem:
			Emblems(user).Add(new EmblemMstInfo { emblem_mst_id = item.value });
			break;
		case eItemType.UsedItem:
			List<ItemInfo> items = new List<ItemInfo>(user.used_item_info ?? new ItemInfo[0]);
			ItemInfo have = items.Find(i => i.type == item.type && i.value == item.value);
			if (have == null)
			{
				have = new ItemInfo { type = item.type, value = item.value };
				items.Add(have);
			}
			have.num += item.num;
			user.used_item_info = items.ToArray();
			break;
		}
	}

	List<ShopItem> ShopItems()
	{
		List<ShopItem> items = new List<ShopItem>();
		Dictionary<string, object> data = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "shop.json")));
		foreach (object o in (List<object>)data["shop_item"])
		{
			ShopItem item = new ShopItem();
			Json.ToObject(item, o);
			items.Add(item);
		}
		return items;
	}
}
