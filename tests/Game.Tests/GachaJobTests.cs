using Xunit;

/// <summary>The gacha job: from Home's footer, the gachas the server offers, and a draw through its event scenes;
/// the tab selector, the ticket gacha and the magical gauge that the crystal gacha fills; the ticket's hero, new to the
/// catalog, sold for its master's price and the catalog reward it earned received.</summary>
public class GachaJobTests
{
	static readonly string[] ToHome = PlayerRun.ToHome();

	// the data set's gacha heroes
	static readonly Dictionary<int, string> Names = new() { { 1001, "アルス" }, { 1002, "リーナ" }, { 1003, "ミルダ" } };

	[Fact]
	public void CrystalDrawAddsAHeroAndComesBackToTheGachas()
	{
		using var server = StandInServer.Start();
		int heroes = server.User(100000001).unit_info.Length;
		string output = PlayerRun.Run(server, [.. ToHome,
			"click FooterController/Gacha OnClickFooter",
			"frames 300",
			"screen",
			"click GachaUIContentRare(Clone) OnGachaButtonSingleClick",
			"frames 100",
			"screen",
			"click CommonDialog(Clone) OnClickOk",
			"frames 200",
			// the player taps through the machine, the orb and the hero
			"click LotGachaEvent OnClickScreen",
			"frames 200",
			"click GachaEvent2 OnClickScreen",
			"frames 200",
			"screen",
			"click GetEvent2 OnClickScreen",
			"frames 200",
			"screen",
			"click OrbResultScene(Clone) OnClickClose",
			"frames 100"]);
		output = output.Replace("\r", "");
		const string Tab = "label InMenuObject/gachaUIMain/GachaUIViewContainer/GachaUIView_";
		// the crystal gacha (5 a draw, 10 at most) and the friend-point gacha (200 a draw, the account's 200 points: one)
		Assert.Contains(Tab + "Rare/Grid/GachaUIContentRare(Clone)/buttonSingleNecessaryQuantity: ×5\n", output);
		Assert.Contains(Tab + "Rare/Grid/GachaUIContentRare(Clone)/buttonMultiButtonName: 10連ガチャ\n", output);
		Assert.Contains(Tab + "Kizuna/Grid/GachaUIContentKizuna(Clone)/buttonSingleNecessaryQuantity: ×200\n", output);
		Assert.Contains("CommonDialog(Clone)/labelMessage: クリスタルを[FFFF00]5個[-]使って\n[FFFF00]1回[-]ガチャを回します。", output);
		Assert.Contains("scene: LotGachaEvent (additive)\n", output);
		Assert.Contains("scene: GetEvent2 (additive)\n", output);
		Assert.Contains("click OrbResultScene(Clone)/m_Root/0 OnClickIcon", output);
		Assert.DoesNotContain("exception:", output.Substring(output.IndexOf("scene: Gacha (additive)")));

		// the server spent 5 crystals and added the drawn hero, which the event showed by name
		daUser user = server.User(100000001);
		Assert.Equal(45, user.crystal);
		Assert.Equal(heroes + 1, user.unit_info.Length);
		UnitDataInfo hero = user.unit_info[heroes];
		string name = Names[hero.unit_player_mst_id];
		Assert.Contains("label GetEvent2/NameLabel: " + name + "\n", output);

		// back on the gacha screen, with the header and the footer
		string last = output.Substring(output.LastIndexOf("scene Menu\n"));
		Assert.Contains(Tab + "Rare/Grid/GachaUIContentRare(Clone)/adverLabel: レアガチャ 英雄が仲間に！", last);
		Assert.Contains("click FooterController OnClickItem", last);
		Assert.DoesNotContain("OrbResultScene", last);
	}

	[Fact]
	public void ATicketDrawOnItsTabAndACrystalDrawThroughTheMagicalGauge()
	{
		const string Tab = "click InMenuObject/gachaUIMain/GachaUIViewSelector/SelectButton_";
		string[] draw = ["click CommonDialog(Clone) OnClickOk", "frames 200",
			"click LotGachaEvent OnClickScreen", "frames 200", "click GachaEvent2 OnClickScreen", "frames 200",
			"click GetEvent2 OnClickScreen", "frames 200"];
		string[] close = ["click OrbResultScene(Clone) OnClickClose", "frames 100"];
		using var server = StandInServer.Start();
		int heroes = server.User(100000001).unit_info.Length;
		string output = PlayerRun.Run(server, [.. ToHome,
			"click FooterController/Gacha OnClickFooter",
			"frames 300",
			Tab + "Ticket OnSelectButtonClick",
			"frames 30",
			"click GachaUIContentTicket(Clone) OnGachaButtonSingleClick",
			"frames 100",
			"screen",
			.. draw,
			// a long press on the drawn hero shows its detail
			"press OrbResultScene(Clone)/m_Root/0 1",
			"frames 60",
			"screen",
			"click HeroDetailWindow(Clone)/m_HeaderCtr OnClickBack",
			"frames 60",
			.. close,
			"screen",
			// the crystal gacha: the gauge's animation (its events) comes before the draw's scenes
			Tab + "Rare OnSelectButtonClick",
			"frames 30",
			"click GachaUIContentRare(Clone) OnGachaButtonSingleClick",
			"frames 100",
			.. draw,
			.. close,
			// the ticket's ノエル (id 6, the second newest) sold, then the catalog's reward for four heroes received
			"click FooterController/UnitMenu OnClickFooter",
			"frames 200",
			"click InMenuObject/null_sell/UnitSell OnClickButton",
			"frames 200",
			"click InMenuObject/null_HeroList/UnitHeroSelectController(Clone)/m_goNullScrollListRoot/HeroList(Clone)/MiniIconCtr_001 OnClickIcon",
			"frames 10",
			"click InMenuObject OnClickSell",
			"frames 60",
			"screen",
			"click HeroConfirm(Clone) OnClickYes",
			"frames 100",
			"click InMenuObject/null_UnitHeader/TitleBarHero(Clone) OnClickReturn",
			"frames 200",
			"click InMenuObject/null_list/UnitCatalog OnClickButton",
			"frames 200",
			"click InMenuObject OnClickChangeCatalog",
			"frames 60",
			"screen",
			"click InMenuObject/m_UnitCatalogBonusCtr/m_PresentStripScrollList/m_uiGrid/PresentCtr_001/OKButton OnClickGet",
			"frames 60",
			"click CommonDialog(Clone) OnClickOk",
			"frames 90"]);
		output = output.Replace("\r", "");
		Assert.Contains("FooterController/m_marquee: ガチャチケットを使って回せるガチャです。", output);
		Assert.Contains("GachaUIView_Ticket/Grid/GachaUIContentTicket(Clone)/ticketQuantity/Quantity: 2\n", output);
		// after the draw, the one ticket left
		Assert.Contains("GachaUIView_Ticket/Grid/GachaUIContentTicket(Clone)/ticketQuantity/Quantity: 1\n", output);
		Assert.Contains("CommonDialog(Clone)/labelMessage: ガチャチケット[FFFF00]1枚[-]使って", output);
		Assert.Contains("gachaUIMain/magicalMeterMain/magicalMeter/migicalValueMaxLabel: /100", output);
		Assert.Equal(2, output.Split("scene: GetEvent2 (additive)").Length - 1);
		Assert.DoesNotContain("exception:", output.Substring(output.IndexOf("scene: Gacha (additive)")));

		// a ticket and 5 crystals spent, two heroes drawn; the crystal draw's 5 × 2 points on the account's 40
		daUser user = server.User(100000001);
		Assert.Equal(1, user.used_item_info.First(i => i.value == 5).num);
		Assert.Contains("label HeroDetailWindow(Clone)/m_HeaderCtr/m_labelName: ノエル\n", output);
		Assert.Equal(50, user.gacha_info.magical_gauge);

		// ノエル sold for her master's price (30): the account's 1000 gold and the 30 (the day's login bonus waits in the present box);
		// the catalog's fourth hero earned the reward for four (30 crystals), received beside the one for three
		Assert.Contains("m_labelMessage: 1体を売却します\n売却額: 30\n", output);
		Assert.Equal(1030, user.virtual_money);
		Assert.Equal(heroes + 1, user.unit_info.Length);
		Assert.DoesNotContain(user.unit_info, u => u.unit_player_mst_id == 1004);
		Assert.Contains("InMenuObject/m_labelTotal: 図鑑総数：4/7\n", output);
		Assert.Contains("m_uiGrid/PresentCtr_001/m_item_name: 4体収集報酬\n", output);
		Assert.Equal(45 + 30, user.crystal);
		Assert.Equal([1], user.catalog_bonus_info.Select(b => b.catalog_bonus_mst_id));
	}
}
