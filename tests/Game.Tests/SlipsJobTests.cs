using System.Net;
using Xunit;

/// <summary>Slips on the jobs' way (issue 22): a login that loads the masters once, a guild with no policy that the search
/// finds, the item shop after a purchase and its close, the quest ranking's own rank, the summoners ranking's next reward
/// at the first field top, a hero present into a full hero box, the player's PATH#0.</summary>
public class SlipsJobTests
{
	const string Guild = "click Menu/m_Header/PlayerStatusInfo(Clone) OnClickGuild";

	/// <summary>Two players log in on one server, one after the other: each answer's master versions are those loaded,
	/// so no master is loaded again and the second's bundle step runs.</summary>
	[Fact]
	public void LoginsLoadTheMastersOnceAndASecondPlayersLoginThrowsNothing()
	{
		using var server = StandInServer.Start();
		foreach (string output in new[] { PlayerRun.Run(server, PlayerRun.ToHome()), PlayerRun.Run(server, PlayerRun.ToHome("100000003", "evol500pass")) })
		{
			Assert.Contains("scene: Home", output);
			Assert.DoesNotContain("Auto mst data update", output);
			Assert.DoesNotContain("Assert:", output);
			Assert.DoesNotContain("Exception", output);
		}
	}

	/// <summary>A new guild (no policy) edited in its play time only sends no policy checked (the box count, 3): the
	/// search by another player lists it beside the data set's guild, not a server error.</summary>
	[Fact]
	public void AGuildEditedWithNoPolicyCheckedIsFoundByTheSearch()
	{
		using var server = StandInServer.Start();
		PlayerRun.Run(server, [.. PlayerRun.ToHome(), Guild, "frames 200",
			"click GuildInitialMenuInfo(Clone) OnClickGuildCreate", "frames 100",
			"type GuildCreatePopUpInfo(Clone)/m_input_name テストギルド",
			"click GuildCreatePopUpInfo(Clone)/m_btn_create OnClickSendGuildCreate", "frames 100",
			"click SystemDialog(Clone) OnClickOk", "frames 300",
			"click GuildProfileInfo(Clone) OnClickGuildManage", "frames 100",
			"click GuildEditInfo(Clone)/m_playtime[0]",
			"click GuildEditInfo(Clone) OnClickOk", "frames 60", "click SystemDialog(Clone) OnClickOk", "frames 100",
			"click SystemDialog(Clone) OnClickOk", "frames 150"]);
		Assert.Equal((3, true), ((int)server.User(100000001).guild_info.guild_policy_type, server.User(100000001).guild_info.is_play_time_1));
		string search = PlayerRun.Run(server, [.. PlayerRun.ToHome("100000003", "evol500pass"), Guild, "frames 200",
			"click GuildInitialMenuInfo(Clone)/BtnSearch OnClickInitialMenu", "frames 100",
			"slide GuildSearchInfo(Clone)/m_auto_accept_toggle 0",
			"click GuildSearchInfo(Clone)/BtnSearch OnClickSearch", "frames 150"]);
		Assert.Contains("GuildSearchResultInfo(Clone)/m_grid/GuildListInfo(Clone)/m_guild_name: はじまりの騎士団", search);
		Assert.Contains("GuildSearchResultInfo(Clone)/m_grid/GuildListInfo(Clone)/m_guild_name: テストギルド", search);
	}

	/// <summary>The search's rule of a guild whose policy is none of the three (as the edit sends with no box checked): one
	/// with no policy, which no policy box leaves out, while the policy boxes leave out a guild of another policy.</summary>
	[Fact]
	public void TheSearchTakesAGuildOfNoneOfThePoliciesAsOneWithNoPolicy()
	{
		using var server = StandInServer.Start();
		var (http, token, _) = UnitRulesTests.NewUser(server);
		int id = UnitRulesTests.Post<HttpCreateGuildRes>(http, "guild/create", new HttpCreateGuildReq { guild_name = "方針なし" }, token).guild_info.guild_data_id;
		UnitRulesTests.Post<HttpUpdateGuildRes>(http, "guild/update", new HttpUpdateGuildReq { guild_data_id = id, guild_name = "方針なし", guild_comment = "", guild_policy_type = (eGuildPolicy)3 }, token);
		string[] Search(bool policy_1) => UnitRulesTests.Post<HttpGuildSearchRes>(http, "guild/search", new HttpGuildSearchReq { guild_name = "",
			is_guild_policy_type_1 = policy_1, is_guild_policy_type_2 = !policy_1 }, token).guild_list.Select(g => g.guild_name).ToArray();
		// the data set's guild is of the first policy
		Assert.Equal(new[] { "はじまりの騎士団", "方針なし" }, Search(true));
		Assert.Equal(new[] { "方針なし" }, Search(false));
	}

	/// <summary>The item shop: a purchase rebuilds the list (the limited 経験値の書 sold out, the crystals left), a second
	/// from it, then × is the item shop's end: the shop shows the crystals left and no crystal store opens.</summary>
	[Fact]
	public void TheItemShopBuysTwiceFromItsRebuiltListAndItsCloseOpensNoCrystalStore()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. PlayerRun.ToHome(),
			"click FooterController/Shop OnClickFooter", "frames 300",
			"click DramaMessageWindow(Clone) OnClick", "frames 100",
			"click InMenuObject OnClickShopItem", "frames 100",
			"click ShopItemListInfo(Clone)#2 ShopItemCallback", "frames 60",
			"click CommonDialog(Clone) OnClickOk", "frames 100",
			"click CommonDialog(Clone) OnClickOk", "frames 100", "screen",
			"click ShopItemListInfo(Clone) ShopItemCallback", "frames 60",
			"click CommonDialog(Clone) OnClickOk", "frames 100",
			"click CommonDialog(Clone) OnClickOk", "frames 100",
			"click ShopItemDialog(Clone) OnClickClose", "frames 100"]).Replace("\r", "");
		string[] screens = output.Split("\nscene Menu\n");
		// the rebuilt list: the crystals after the first purchase, its 経験値の書 (one a person) sold out, no more left
		Assert.Contains("ShopItemDialog(Clone)/m_crystal_label: 40", screens[1]);
		Assert.Contains("ShopItemListInfo(Clone)/m_shop_item_name: 経験値の書", screens[1]);
		Assert.DoesNotContain("m_can_buy_cnt_label: 残り 1個！", screens[1]);
		// × after the second: the shop with the crystals left, no item dialog, no crystal store
		Assert.Contains("label InMenuObject/m_crystal_num: 35", screens[2]);
		Assert.DoesNotContain("ShopItemDialog(Clone)", screens[2]);
		Assert.DoesNotContain("ShopPurchaseDialog(Clone)", output);
		Assert.Equal(35, server.User(100000001).crystal);
	}

	/// <summary>The quest ranking's label beside the global list gives the account's own place in it: 100000001's
	/// 120.75 s is third of all (second among its friends).</summary>
	[Fact]
	public void TheQuestRankingShowsTheAccountsOwnRankAmongAll()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. QuestsJobTests.ToStageList,
			"click m_scroll_grid/QuestBattleInfo_new(Clone)#2", "frames 200",
			"click StageDetailPopup(Clone)/m_select_deck OnClickRanking", "frames 200"]).Replace("\r", "");
		const string popup = "label InMenuObject/m_panel_dialog/FieldRankingPopUp(Clone)/";
		Assert.Contains(popup + "m_grid_global/FieldRankingListInfo(Clone)/m_time_ranking: 3位\n" + popup + "m_grid_global/FieldRankingListInfo(Clone)/m_time_score: 02:00.75", output);
		Assert.Contains(popup + "m_lb_my_time_rank: 3位", output);
	}

	/// <summary>The account's first field top after login shows the summoners ranking's next reward (250 of its 500
	/// points to go), from game_data/user.</summary>
	[Fact]
	public void TheFirstFieldTopShowsTheSummonersRankingsNextReward()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. PlayerRun.ToHome(), "click FooterController/FieldTop OnClickFooter", "frames 300"]);
		Assert.Contains("m_SummonersRankingNextRewardLabel: 次の報酬まであと[ffff00]250pt[-]", output);
		Assert.Equal(2, server.User(100000001).summoners_ranking_reward_count);
	}

	/// <summary>100000005's hero box is full: its hero present, received alone or with the rest, shows the box's limit
	/// dialog (the offer to extend it) and is not given. A PATH#0 is reported, not clicked.</summary>
	[Fact]
	public void AHeroPresentIntoAFullHeroBoxShowsTheBoxsLimit()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. PlayerRun.ToHome("100000005", "random500pass"),
			"click HomeIcons(Clone) OnClickPresent", "frames 200",
			"click PresentPanel(Clone)#0 PresentSelectCallback",
			"click PresentPanel(Clone)#-1 PresentSelectCallback",
			"click PresentPanel(Clone) PresentSelectCallback", "frames 60", "screen",
			"click CommonDialog(Clone) OnClickCancel", "frames 60",
			"click PresentRoot(Clone) OnClickProcessAll", "frames 60", "screen"]).Replace("\r", "");
		Assert.Contains("no active object PresentPanel(Clone)#0", output);
		Assert.Contains("no active object PresentPanel(Clone)#-1", output);
		// the dialog after the row's receive, and again after the receive of all
		Assert.All(output.Split("\nscene Menu\n").Skip(1), screen => Assert.Contains("CommonDialog(Clone)/labelTitle: ヒーロー枠拡張", screen));
		Assert.Equal(5, server.User(100000005).unit_info.Length);
	}

	/// <summary>The server's rule of a hero present into a full box, as the client's (PresentHeroLimit.IsOverUnit): one
	/// alone or among all is refused while the box is full, given once it is extended.</summary>
	[Fact]
	public void AHeroPresentIsRefusedWhileTheHeroBoxIsFull()
	{
		using var server = StandInServer.Start();
		using var http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(server.Url) };
		string key = ApePlugin.LoginInterface.HttpLoginToken;
		UnitRulesTests.Post<HttpUserDataTransitionRes>(http, "data_shift/do_data_shift", new HttpDataMigrationReq { my_id = "100000005", password = "random500pass", uuid = "rules-device" }, key);
		string token = UnitRulesTests.Post<HttpLoginRes>(http, "login/register", new HttpLoginReq { uuid = "rules-device" }, key).token;
		foreach (var (path, req) in new (string, WebAPIRequestBase)[] { ("present/process", new HttpPresentAcceptProcessReq { present_data_id = 1 }), ("present/process_all", new WebAPIRequestBase()) })
		{
			HttpPresentAcceptProcessRes refused = UnitRulesTests.Post<HttpPresentAcceptProcessRes>(http, path, req, token);
			Assert.Equal((1, "ヒーローボックスがいっぱいです。"), (refused.result, refused.err_msg));
		}
		UnitRulesTests.Post<HttpIncreaseUnitMaxNumRes>(http, "unit/increase_unit_max_num", new WebAPIRequestBase(), token);
		HttpPresentAcceptProcessRes res = UnitRulesTests.Post<HttpPresentAcceptProcessRes>(http, "present/process", new HttpPresentAcceptProcessReq { present_data_id = 1 }, token);
		Assert.Equal((0, 6), (res.result, res.unit_info.Length));
	}
}
