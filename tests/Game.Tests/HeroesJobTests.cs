using Xunit;

/// <summary>The heroes' menu from Home's footer: the hero list, changing a deck member (saved with deck/update),
/// selling heroes (unit/sell) and merging (unit_merg/confirm, unit_merg/merg and the MergeEvent scene).</summary>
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
		// the sold heroes are gone; the gold is the server's: the account's 1000, the day's login bonus
		// of 1000 and the 150 of the sale
		Assert.Contains("m_labelTotal: 3/50", output);
		Assert.Contains("m_labelOwnMoney: 2150", output);
	}

	[Fact]
	public void ALongPressOnAHeroOpensItsDetail()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. ToHeroesMenu,
			"click InMenuObject/null_list/UnitList OnClickButton",
			"frames 200",
			"press " + List + "MiniIconCtr_000 1",
			"frames 30",
			"screen"]);
		Assert.Contains("HeroDetailWindow(Clone)/m_HeaderCtr/m_labelName: ミルダ", output);
	}

	[Fact]
	public void TwoHeroesAreMergedIntoTheFirst()
	{
		const string Base = "InMenuObject/null_HeroListBase/UnitHeroSelectController(Clone)/m_goNullScrollListRoot/HeroList(Clone)/";
		const string Items = "InMenuObject/null_HeroListItem/UnitHeroSelectController(Clone)/m_goNullScrollListRoot/HeroList(Clone)/";
		using var server = StandInServer.Start();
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
		// back on the base list: the materials are gone, the cost is paid (the account's 1000, the
		// day's login bonus of 1000, less 200)
		Assert.Contains("m_UnitMoneyCtr/m_labelOwnMoney: 1800", output);
		Assert.Contains("m_labelTotal: 3/50", output);
	}
}
