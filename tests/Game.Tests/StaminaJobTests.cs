using Xunit;

/// <summary>The stamina job: a quest's start with too little stamina offers the recovery, which spends a crystal (the
/// stamina filled) or the stamina item, where there is one (a full bar added), and starts the battle; without crystals
/// it offers to buy some.</summary>
public class StaminaJobTests
{
	static string Run(StandInServer server, string id, string password, int crystal, int items = 0)
	{
		daUser user = server.User(int.Parse(id));
		(user.stamina, user.stamina_updated, user.crystal) = (2, System.DateTimeOffset.UtcNow.ToUnixTimeSeconds(), crystal);
		user.used_item_info = [new ItemInfo { type = (int)eItemType.UsedItem, value = (int)eTreasureType.LIFE_RECOVERY, num = items }];
		return PlayerRun.Run(server, [.. PlayerRun.ToHome(id, password),
			"click FooterController/FieldTop OnClickFooter",
			"frames 300",
			"click InMenuObject OnClickNormalArea",
			"frames 300",
			"click AreaBtn(Clone)",
			"frames 300",
			"click m_scroll_grid/QuestBattleInfo_new(Clone)#2",
			"frames 200",
			"click StageDetailPopup(Clone)/StartButtonSingle OnClickStart",
			"frames 60",
			"screen",
			"click CommonDialog(Clone) OnClickOk",
			"frames 200",
			"screen",
			"click SystemDialog(Clone) OnClickOk",
			"frames 200",
			"screen"]).Replace("\r", "");
	}

	[Theory]
	[InlineData(0, "50 → 49", 20, 49)]
	[InlineData(1, "1 → 0", 22, 50)]
	public void TheRecoverySpendsACrystalOrTheItemAndTheBattleStarts(int items, string shown, int stamina, int crystal)
	{
		using var server = StandInServer.Start();
		string output = Run(server, "100000001", "transfer123", 50, items);
		Assert.Contains("スタミナを全回復してバトルを開始しますか？", output);
		Assert.Contains("CommonDialog(Clone)/m_param[1]/m_val: " + shown, output);
		Assert.Contains("SystemDialog(Clone)/labelMessage: スタミナが回復しました。", output);
		Assert.Contains("m_Header/PlayerStatusInfo(Clone)/m_StpText:   " + stamina, output);
		Assert.Contains("scene: Battle\n", output);
		// the server spent the crystal or the item, then the quest's 3
		daUser user = server.User(100000001);
		Assert.Equal((crystal, 0, stamina - 3), (user.crystal, user.GetItemNum((int)eTreasureType.LIFE_RECOVERY), user.stamina));
	}

	[Fact]
	public void WithoutCrystalsTheRecoveryOffersToBuySome()
	{
		using var server = StandInServer.Start();
		string output = Run(server, "100000003", "evol500pass", 0);
		Assert.Contains("クリスタルが[FFFF00]1個[-]必要です。", output);
		// its "buy" opens the crystal purchase, which lists the store's packs
		Assert.Contains("ShopPurchaseListInfo(Clone)/m_product_item_name: クリスタル 5個", output);
		Assert.DoesNotContain("scene: Battle\n", output);
		Assert.Equal((0, 2), (server.User(100000003).crystal, server.User(100000003).stamina));
	}
}
