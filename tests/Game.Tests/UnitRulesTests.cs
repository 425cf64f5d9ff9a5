using System.Net;
using Xunit;

/// <summary>The server's rules under the heroes' menu, asked as the client asks them, for a new user's own heroes
/// (the screens check the same before they ask, so these answers are not reached through them).</summary>
public class UnitRulesTests
{
	internal static T Post<T>(HttpClient http, string path, WebAPIRequestBase req, string key)
	{
		var body = new FormUrlEncodedContent(new Dictionary<string, string> { { "value", req.GetSendData(key) } });
		string text = http.PostAsync(path, body).Result.Content.ReadAsStringAsync().Result;
		return (T)WebAPIDataParser.ExecParse(new HttpResponse { m_text = text, m_secret_key = key, m_status = eHttpStatus.Ok }, typeof(T));
	}

	// a new user's session: its token and its user data as the server keeps them
	internal static (HttpClient, string, daUser) NewUser(StandInServer server, string uuid = "rules-device")
	{
		var http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(server.Url) };
		string token = Post<HttpLoginRes>(http, "login/register", new HttpLoginReq { uuid = uuid }, ApePlugin.LoginInterface.HttpLoginToken).token;
		return (http, token, server.User(Post<daUser>(http, "game_data/user", new WebAPIRequestBase(), token).my_id));
	}

	[Fact]
	public void ALockedHeroIsNotSoldUntilItIsUnlocked()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = NewUser(server);
		using var _ = http;
		long id = user.unit_info[0].unit_player_data_id;
		// out of the deck (a hero of a deck is not sold either)
		user.deck_info[0].deck_unit_list[0].unit_player_data_id = 0;
		var sell = new HttpSellReq { sell_info = new SellInfo { sell_unit_player_data_ids = new[] { id } } };

		Assert.Equal(1, Post<HttpSetUnitLockRes>(http, "unit/protect", new HttpSetUnitLockReq { unit_player_data_id = id, protect = 1 }, token).protect);
		Assert.NotEqual(0, Post<HttpSellRes>(http, "unit/sell", sell, token).result);
		Assert.Contains(user.unit_info, u => u.unit_player_data_id == id);

		Assert.Equal(0, Post<HttpSetUnitLockRes>(http, "unit/protect", new HttpSetUnitLockReq { unit_player_data_id = id, protect = 0 }, token).protect);
		HttpSellRes sold = Post<HttpSellRes>(http, "unit/sell", sell, token);
		Assert.Equal(0, sold.result);
		Assert.DoesNotContain(sold.unit_info, u => u.unit_player_data_id == id);
	}

	[Fact]
	public void AHeroOfADeckIsNeitherSoldNorMergedNorExchanged()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = NewUser(server);
		using var _ = http;
		// the new user's deck holds its three heroes (ids 1 to 3); beside them a ミルダ Lv1 out of the deck, with stones to give
		user.unit_info = [.. user.unit_info, new UnitDataInfo { unit_player_data_id = 9, unit_player_mst_id = 1003, level = 1, levelup_exp = 100, price = 60, memory_stone_by_exchange = 5 }];
		long[] both = [9, 3];

		HttpSellRes sold = Post<HttpSellRes>(http, "unit/sell", new HttpSellReq { sell_info = new SellInfo { sell_unit_player_data_ids = both } }, token);
		Assert.Equal((1, "デッキに編成中のヒーローは売却できません。"), (sold.result, sold.err_msg));
		HttpUnitMergeResultRes merged = Post<HttpUnitMergeResultRes>(http, "unit_merg/merg",
			new HttpUnitMergeReq { merg_info = new MergeInfo { base_unit_player_data_id = 9, material_unit_player_data_ids = [3] } }, token);
		Assert.Equal((1, "デッキに編成中のヒーローは合成できません。"), (merged.result, merged.err_msg));
		HttpSellRes exchanged = Post<HttpSellRes>(http, "unit/exchange", new HttpSellReq { exchange_info = new ExchangeInfo { exchange_unit_player_data_ids = both } }, token);
		Assert.Equal((1, "デッキに編成中のヒーローは交換できません。"), (exchanged.result, exchanged.err_msg));

		// nothing sold, merged or exchanged
		Assert.Equal([1, 2, 3, 9], user.unit_info.Select(u => u.unit_player_data_id));
		Assert.Equal(1000, user.virtual_money);
		Assert.Empty(user.used_item_info);
	}

	[Fact]
	public void ADrawnHeroHasItsMastersValuesAndTheCatalogItBringsToAFourthHeroEarnsThatRewardOnce()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = NewUser(server);
		using var _ = http;
		// the catalog's three heroes with their reward received; a gacha ticket for the ticket gacha (ノエル)
		user.catalog_info = [1001, 1002, 1003];
		user.catalog_bonus_history = [new CatalogBonusUserInfo { catalog_bonus_data_id = 1, catalog_bonus_mst_id = 1, date = 1 }];
		user.used_item_info = [new ItemInfo { type = (int)eItemType.UsedItem, value = 5, num = 2 }];
		Func<HttpGachaProcessRes> draw = () => Post<HttpGachaProcessRes>(http, "gacha/process", new HttpGachaProcessReq { gacha_mst_id = 3, num = 1 }, token);

		HttpGachaProcessRes res = draw();
		// ノエル's master: 100 to the next level, price 30, 1 memory stone; its HP and attack
		UnitDataInfo drawn = res.unit_info.Last();
		Assert.Equal((1004, 1, 100, 30, 1, 900, 110), (drawn.unit_player_mst_id, drawn.level, drawn.levelup_exp, drawn.price, drawn.memory_stone_by_exchange, drawn.hp, drawn.attack));
		// the fourth hero earns the reward for four (catalog_bonus_mst_id 2: 30 crystals), which is received once
		Assert.Equal([1001, 1002, 1003, 1004], res.catalog_info);
		CatalogBonusUserInfo earned = Assert.Single(res.catalog_bonus_info);
		Assert.Equal((2, 2), (earned.catalog_bonus_data_id, earned.catalog_bonus_mst_id));
		Func<HttpCatalogBonusProcessRes> receive = () => Post<HttpCatalogBonusProcessRes>(http, "catalog_bonus/receive", new HttpCatalogBonusProcessReq { catalog_bonus_data_id = 2 }, token);
		Assert.Equal(30, receive().crystal);
		Assert.NotEqual(0, receive().result);

		// a second ノエル is not new, and earns nothing
		res = draw();
		Assert.False(res.result_orb_info[0].is_new);
		Assert.Empty(res.catalog_bonus_info);
		Assert.Equal(30, user.crystal);
	}

	[Fact]
	public void TheBoxGrowsByFiveForACrystalUpToItsLimit()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = NewUser(server);
		using var _ = http;
		Func<HttpIncreaseUnitMaxNumRes> extend = () => Post<HttpIncreaseUnitMaxNumRes>(http, "unit/increase_unit_max_num", new WebAPIRequestBase(), token);

		// no crystal: refused
		Assert.NotEqual(0, extend().result);
		Assert.Equal(50, user.max_unit_num);

		user.crystal = 3;
		HttpIncreaseUnitMaxNumRes res = extend();
		Assert.Equal((2, 55), (res.crystal, res.max_unit_num));

		// the data set's limit is 300: the last extension stops there, the next is refused
		user.max_unit_num = 298;
		Assert.Equal((1, 300), (extend().crystal, user.max_unit_num));
		Assert.NotEqual(0, extend().result);
		Assert.Equal(1, user.crystal);
	}

	[Fact]
	public void AMergeRaisesHappinessByOneForEachMaterialOfTheBasesSkill()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = NewUser(server);
		using var _ = http;
		// a ノエル (its skill set that of the new user's アルス, id 1) beside the リーナ (id 2, another skill set)
		user.unit_info = [.. user.unit_info, new UnitDataInfo { unit_player_data_id = 9, unit_player_mst_id = 1004, level = 1, happiness = 0, levelup_exp = 100 }];
		Func<long[], HttpUnitMergeConfirmRes> confirm = materials => Post<HttpUnitMergeConfirmRes>(http, "unit_merg/confirm",
			new HttpUnitMergeReq { merg_info = new MergeInfo { base_unit_player_data_id = 1, material_unit_player_data_ids = materials } }, token);

		Assert.Equal(0, confirm([2]).up_happiness);
		HttpUnitMergeConfirmRes res = confirm([2, 9]);
		Assert.Equal((1, 1), (res.up_happiness, res.merg_unit.happiness));
	}
}
