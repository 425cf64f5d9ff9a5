using Xunit;

/// <summary>The stamina job: a quest's start with too little stamina offers the recovery, which spends a crystal,
/// fills the stamina and starts the battle; without crystals it offers to buy some.</summary>
public class StaminaJobTests
{
	static string Run(StandInServer server, string id, string password, int crystal)
	{
		daUser user = server.User(int.Parse(id));
		// no stamina item: the recovery is offered for crystals
		(user.stamina, user.stamina_updated, user.crystal, user.used_item_info) = (2, System.DateTimeOffset.UtcNow.ToUnixTimeSeconds(), crystal, new ItemInfo[0]);
		return PlayerRun.Run(server, [.. PlayerRun.ToHome(id, password),
			"click FooterController/FieldTop OnClickFooter",
			"frames 300",
			"click InMenuObject OnClickNormalArea",
			"frames 300",
			"click AreaBtn(Clone)",
			"frames 300",
			"click m_scroll_grid/QuestBattleInfo_new(Clone)",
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

	[Fact]
	public void TheRecoverySpendsACrystalAndTheBattleStarts()
	{
		using var server = StandInServer.Start();
		string output = Run(server, "100000001", "transfer123", 50);
		Assert.Contains("スタミナを全回復してバトルを開始しますか？", output);
		Assert.Contains("CommonDialog(Clone)/m_param[1]/m_val: 50 → 49", output);
		Assert.Contains("SystemDialog(Clone)/labelMessage: スタミナが回復しました。", output);
		Assert.Contains("m_Header/PlayerStatusInfo(Clone)/m_StpText:   20", output);
		Assert.Contains("scene: Battle\n", output);
		// the server spent the crystal, then the quest's 3 of the full stamina
		Assert.Equal((49, 17), (server.User(100000001).crystal, server.User(100000001).stamina));
	}

	[Fact]
	public void WithoutCrystalsTheRecoveryOffersToBuySome()
	{
		using var server = StandInServer.Start();
		string output = Run(server, "100000003", "evol500pass", 0);
		Assert.Contains("クリスタルが[FFFF00]1個[-]必要です。", output);
		// its "buy" opens the crystal purchase, which has nothing to sell here
		Assert.Contains(Message.GetMessageDesc(eMessageCode.PurchaseListError).message, output);
		Assert.DoesNotContain("scene: Battle\n", output);
		Assert.Equal((0, 2), (server.User(100000003).crystal, server.User(100000003).stamina));
	}
}
