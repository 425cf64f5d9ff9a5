using Xunit;

/// <summary>The heroes' menu from Home's footer: the hero list, its job tabs and a hero's detail (a long press; its
/// lock, unit/protect), changing a deck member and the deck (saved with deck/update), selling heroes (unit/sell; a hero
/// of a deck is refused), merging (unit_merg/confirm, unit_merg/merg and the MergeEvent scene), exchanging (unit/exchange) and the main
/// hero (user/set_main_unit); the shop's hero box extension (unit/increase_unit_max_num).</summary>
public class HeroesJobTests
{
	const string List = "InMenuObject/null_HeroList/UnitHeroSelectController(Clone)/m_goNullScrollListRoot/HeroList(Clone)/";
	const string Return = "click InMenuObject/null_UnitHeader/TitleBarHero(Clone) OnClickReturn";

	// from the start to Home (the data set's account), then the footer's heroes' menu
	static readonly string[] ToHeroesMenu =
	[
		.. PlayerRun.ToHome(),
		"click FooterController/UnitMenu OnClickFooter",
		"frames 200",
	];

	[Fact]
	public void HeroesAreListedADeckMemberIsChangedAndTwoHeroesAreSold()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. ToHeroesMenu,
			// the hero list: the account's five heroes, newest first
			"click InMenuObject/null_list/UnitList OnClickButton",
			"frames 200",
			"screen",
			Return,
			"frames 200",
			// the deck: the third member (ミルダ, id 3) is changed for the newest hero (ミルダ Lv1, id 5);
			// leaving the screen saves the deck
			"click InMenuObject/null_deck/UnitDeck OnClickButton",
			"frames 200",
			"click InMenuObject/m_UnitParty/null_2/0002_3 OnClickIcon",
			"frames 100",
			"click " + List + "MiniIconCtr_001 OnClickIcon",
			"frames 100",
			Return,
			"frames 200",
			"click InMenuObject/null_deck/UnitDeck OnClickButton",
			"frames 200",
			"screen",
			Return,
			"frames 200",
			// selling: ids 4 (price 50) and 3 (price 100), the second and third of the list
			"click InMenuObject/null_sell/UnitSell OnClickButton",
			"frames 200",
			"click " + List + "MiniIconCtr_001 OnClickIcon",
			"frames 10",
			"click " + List + "MiniIconCtr_002 OnClickIcon",
			"frames 10",
			"click InMenuObject OnClickSell",
			"frames 60",
			"screen",
			"click HeroConfirm(Clone) OnClickYes",
			"frames 100"]);
		output = output.Replace("\r", "");
		Assert.Contains("scene: UnitList (additive)", output);
		Assert.Contains("m_labelTotal: 5/50", output);
		Assert.Contains(List + "MiniIconCtr_004/m_CharacterName: アルス", output);

		Assert.Contains("----- updateUserDeck OK -----", output);
		Assert.Contains("m_UnitParty/null_2/0002_5/m_CharacterName: ミルダ", output);

		Assert.Contains("m_labelMessage: 2体を売却します\n売却額: 150", output);
		Assert.Contains("\"sell_unit_player_data_ids\":[4,3]", output);
		// the sold heroes are gone; the gold is the server's: the account's 1000 and the 150 of the sale
		// (the day's login bonus waits in the present box)
		Assert.Contains("m_labelTotal: 3/50", output);
		Assert.Contains("m_labelOwnMoney: 1150", output);
	}

	[Fact]
	public void TwoHeroesAreMergedIntoTheFirst()
	{
		const string Base = "InMenuObject/null_HeroListBase/UnitHeroSelectController(Clone)/m_goNullScrollListRoot/HeroList(Clone)/";
		const string Items = "InMenuObject/null_HeroListItem/UnitHeroSelectController(Clone)/m_goNullScrollListRoot/HeroList(Clone)/";
		using var server = StandInServer.Start();
		// the seed's first draw of 100 is 72: a normal success (Data/merge.json's great and super successes, at the merge campaign's twice their chances, take 0 to 39)
		server.MergeSeed = 0;
		string output = PlayerRun.Run(server, [.. ToHeroesMenu,
			"click InMenuObject/null_merge/UnitMerge OnClickButton",
			"frames 200",
			// the base: アルス (id 1, the oldest); the materials: ids 5 and 4 (Lv1 each)
			"click " + Base + "MiniIconCtr_004 OnClickIcon",
			"frames 100",
			"click InMenuObject/m_UnitMergeBaseHeroCtr/m_MiniIconRoot/UnitHeroMiniIcon(Clone) OnClickIcon",
			"frames 100",
			"click " + Items + "MiniIconCtr_000 OnClickIcon",
			"frames 10",
			"click " + Items + "MiniIconCtr_001 OnClickIcon",
			"frames 10",
			"click InMenuObject OnClickItemSelectOK",
			"frames 100",
			"click InMenuObject/m_UnitMergeBaseHeroCtr OnClickMerge",
			"frames 60",
			"screen",
			"click HeroConfirm(Clone) OnClickYes",
			"frames 300",
			"screen",
			// the result: a tap skips it, the next closes it
			"click InMenuObject OnClickSkip",
			"frames 30",
			"click InMenuObject OnClickSkip",
			"frames 100",
			Return,
			"frames 100"]);
		output = output.Replace("\r", "");
		Assert.Contains("m_labelMessage: アルスに2体を合成します\n費用: 200", output);
		Assert.Contains("scene: MergeEvent (additive)", output);
		Assert.Contains("InMenuObject/m_labelGetEXP: +100", output);
		// back on the base list: the materials are gone, the cost is paid (the account's 1000 less 200;
		// the day's login bonus waits in the present box)
		Assert.Contains("m_UnitMoneyCtr/m_labelOwnMoney: 800", output);
		Assert.Contains("m_labelTotal: 3/50", output);
	}

	// the heroes' names of the list on each screen printed, in order
	static string[][] ListedNames(string output) =>
		output.Split("scene Menu\n").Skip(1).Select(screen => System.Text.RegularExpressions.Regex.Matches(screen, "HeroList\\(Clone\\)/MiniIconCtr_\\d+/m_CharacterName: (\\S+)")
			.Select(m => m.Groups[1].Value).ToArray()).ToArray();

	[Fact]
	public void JobTabsFilterTheListAndALongPressShowsTheDetailWhoseLockKeepsTheHeroFromSale()
	{
		const string Tabs = "click InMenuObject/null_HeroList/UnitHeroSelectController(Clone)/m_unitJobSelect/";
		const string Detail = "HeroDetailWindow(Clone)";
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. ToHeroesMenu,
			"click InMenuObject/null_list/UnitList OnClickButton",
			"frames 200",
			Tabs + "Magican OnClick", "frames 30", "screen",
			Tabs + "Archer OnClick", "frames 30", "screen",
			Tabs + "All OnClick", "frames 30", "screen",
			// a long press on リーナ Lv1 (id 4): its detail; its tab of passive skills (a tap on the tab checks it and
			// sends the window OnClickTab), then the lock, which the window's close sends
			"press " + List + "MiniIconCtr_001 1",
			"frames 60",
			"click " + Detail + "/tabController/TabList[1] OnClick",
			"click " + Detail + " OnClickTab",
			"frames 30",
			"screen",
			"click " + Detail + " OnClickLockButton",
			"frames 10",
			"click " + Detail + "/m_HeaderCtr OnClickBack",
			"frames 100",
			Return,
			"frames 200",
			// selling the second and third of the list: the locked リーナ is not taken, ミルダ (id 3, price 100) is,
			// and as a hero of the first deck the server refuses her sale
			"click InMenuObject/null_sell/UnitSell OnClickButton",
			"frames 200",
			"click " + List + "MiniIconCtr_001 OnClickIcon",
			"frames 10",
			"click " + List + "MiniIconCtr_002 OnClickIcon",
			"frames 10",
			"click InMenuObject OnClickSell",
			"frames 60",
			"screen",
			"click HeroConfirm(Clone) OnClickYes",
			"frames 100"]);
		output = output.Replace("\r", "");
		string[][] names = ListedNames(output);
		Assert.Equal(["ミルダ", "ミルダ"], names[0]);
		Assert.Equal(["リーナ", "リーナ"], names[1]);
		Assert.Equal(["ミルダ", "リーナ", "ミルダ", "リーナ", "アルス"], names[2]);

		string detail = output.Split("scene Menu\n")[4];
		Assert.Contains(Detail + "/m_HeaderCtr/m_labelName: リーナ", detail);
		Assert.Contains(Detail + "/m_DetailPsvSkill/m_labelNames: ", detail);
		Assert.DoesNotContain(Detail + "/m_DetailSkillExplanation/", detail);
		Assert.DoesNotContain("exception:", output.Substring(output.IndexOf("scene: UnitList")));

		Assert.Equal(1, server.User(100000001).unit_info.First(u => u.unit_player_data_id == 4).protect);
		Assert.Contains("m_labelMessage: 1体を売却します\n売却額: 100", output);
		Assert.Contains("SystemDialog(Clone)/labelMessage: デッキに編成中のヒーローは売却できません。\n", output);
		Assert.Contains(server.User(100000001).unit_info, u => u.unit_player_data_id == 3);
	}

	[Fact]
	public void AnEmptyDeckSlotIsFilledAndASecondDeckChosenAndBothAreThereAfterANewLogin()
	{
		const string Select = "click InMenuObject/null_SelectDeck/UnitDeckSelect(Clone) ";
		using var server = StandInServer.Start();
		string first = PlayerRun.Run(server, [.. ToHeroesMenu,
			// the first deck's fourth slot (empty) gets ミルダ Lv1 (id 5, the second of the list after the remove strip)
			"click InMenuObject/null_deck/UnitDeck OnClickButton",
			"frames 200",
			"click InMenuObject/m_UnitParty/null_3/0003_0 OnClickIcon",
			"frames 100",
			"click " + List + "MiniIconCtr_001 OnClickIcon",
			"frames 100",
			// the second deck is chosen; leaving the screen saves both
			"click InMenuObject OnClickChangeDeck",
			"frames 60",
			Select + "OnClickNext",
			Select + "OnClickDecide",
			"frames 100",
			Return,
			"frames 200",
			// a data-transfer password, for the new login on another device
			"click FooterController/UserMenu OnClickFooter",
			"frames 200",
			"click InMenuObject/UserPassword OnClickButton",
			"frames 200",
			"type InMenuObject/m_password1 again123",
			"type InMenuObject/m_password2 again123",
			"click InMenuObject OnClickSetPassword",
			"frames 100"]);
		Assert.Contains("----- updateUserDeck OK -----", first);

		string second = PlayerRun.Run(server, [.. PlayerRun.ToHome("100000001", "again123"),
			"click FooterController/UnitMenu OnClickFooter",
			"frames 200",
			"click InMenuObject/null_deck/UnitDeck OnClickButton",
			"frames 200",
			"screen",
			"click InMenuObject OnClickChangeDeck",
			"frames 60",
			Select + "OnClickPrev",
			Select + "OnClickDecide",
			"frames 100",
			"screen"]).Replace("\r", "");
		string[] screens = second.Split("scene Menu\n");
		Assert.Contains("m_CurrentDeckCtr/m_labelDeckNo: デッキ2", screens[1]);
		Assert.Contains("m_UnitParty/null_1/0001_2/m_CharacterName: リーナ", screens[1]);
		Assert.Contains("m_CurrentDeckCtr/m_labelDeckNo: デッキ1", screens[2]);
		Assert.Contains("m_UnitParty/null_3/0003_5/m_CharacterName: ミルダ", screens[2]);
		daUser user = server.User(100000001);
		Assert.Equal(2, user.last_deck_data_id);
		Assert.Equal([1, 2, 3, 5, 0], user.deck_info[0].deck_unit_list.Select(d => d.unit_player_data_id));
	}

	[Fact]
	public void TheBoxIsExtendedTwoHeroesExchangedAndAMainHeroChosen()
	{
		const string Confirm = "click HeroConfirm(Clone) OnClickYes";
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. PlayerRun.ToHome(),
			// the shop's hero box: 1 crystal for 5 more
			"click FooterController/Shop OnClickFooter",
			"frames 200",
			"click DramaMessageWindow(Clone) OnClick",
			"frames 60",
			"click InMenuObject OnClickUnitExtension",
			"frames 60",
			"click InMenuObject/m_dialog_node/CommonDialog(Clone) OnClickOk",
			"frames 100",
			"screen",
			"click SystemDialog(Clone) OnClickOk",
			"frames 30",
			// the exchange lists the two heroes that have memory stones to give (ミルダ Lv1 5, リーナ Lv1 3)
			"click FooterController/UnitMenu OnClickFooter",
			"frames 200",
			"click InMenuObject/null_exchange/UnitExchange OnClickButton",
			"frames 200",
			"click " + List + "MiniIconCtr_000 OnClickIcon",
			"frames 10",
			"click " + List + "MiniIconCtr_001 OnClickIcon",
			"frames 10",
			"click InMenuObject OnClickExchange",
			"frames 60",
			"screen",
			Confirm,
			"frames 100",
			"screen",
			Return,
			"frames 200",
			// the main hero: リーナ (id 2, now the second of the list) for アルス
			"click InMenuObject/null_share/UnitShare OnClickButton",
			"frames 200",
			"click " + List + "MiniIconCtr_001 OnClickIcon",
			"frames 60",
			"screen",
			Confirm,
			"frames 100"]);
		output = output.Replace("\r", "");
		Assert.Contains("InMenuObject/m_hero_num: 5/55", output);
		Assert.Contains("InMenuObject/m_crystal_num: 49", output);
		Assert.Contains("m_UnitListMemoryStone/m_labelAddStone: ＋8", output);
		Assert.Contains("m_labelMessage: 2体を交換します", output);
		Assert.Contains("m_labelTotal: 3/55", output);
		Assert.Contains("m_labelMessage: アルス\n↓\nリーナ", output);

		daUser user = server.User(100000001);
		Assert.Equal((49, 55), (user.crystal, user.max_unit_num));
		Assert.Equal([3, 2, 1], user.unit_info.Select(u => u.unit_player_data_id).Reverse());
		Assert.Equal(8, user.used_item_info.First(i => i.value == 4).num);
		Assert.Equal(2, user.main_unit_player_data_id);
	}
}
