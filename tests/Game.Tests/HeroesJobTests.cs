using Xunit;

/// <summary>The heroes' menu from Home's footer: the hero list, changing a deck member (saved with deck/update)
/// and selling heroes (unit/sell).</summary>
public class HeroesJobTests
{
	const string List = "InMenuObject/null_HeroList/UnitHeroSelectController(Clone)/m_goNullScrollListRoot/HeroList(Clone)/";
	const string Return = "click InMenuObject/null_UnitHeader/TitleBarHero(Clone) OnClickReturn";

	[Fact]
	public void HeroesAreListedADeckMemberIsChangedAndTwoHeroesAreSold()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server,
			"frames 100",
			"click Title OnClickDataTransition",
			"frames 60",
			"type DataTransition/m_id 100000001",
			"type DataTransition/m_password transfer123",
			"click DataTransition OnClickStart",
			"frames 300",
			"click SystemDialog(Clone) OnClickOk",
			"frames 100",
			"click Title OnClickLogin",
			"frames 1500",
			"click LoginBonusDialog2(Clone) OnClickClose",
			"frames 100",
			"click WebViewDialog(Clone) OnClickClose",
			"frames 60",
			"click FooterController/UnitMenu OnClickFooter",
			"frames 200",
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
			"frames 100");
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
}
