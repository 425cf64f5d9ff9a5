using Xunit;

/// <summary>Items, gachas and a boss that the client shows from the server's data: the EX ticket item at an EX quest's
/// start without tickets, a running drop-rate item's icon in the lobby, the orb gacha's draw for memory stones, the rare
/// gacha's guarantee after its count of draws without a rare and a boss's warning before its special.</summary>
public class HeroItemsJobTests
{
	// the fifth account: its EX tickets spent today, an EX許可証 (item 8) and a 宝探しの香 (item 9, drop rate) held
	static readonly string[] ToFieldTop = [.. PlayerRun.ToHome("100000005", "random500pass"),
		"click FooterController/FieldTop OnClickFooter", "frames 300", "click InMenuObject OnClickNormalArea", "frames 300"];

	const string Rare = "InMenuObject/gachaUIMain/GachaUIViewContainer/GachaUIView_Rare/Grid/GachaUIContentRare(Clone)/";

	[Fact]
	public void TheExTicketItemGivesATicketForTheChallengeRoom()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. ToFieldTop,
			"click AreaBtn(Clone)#2", "frames 300",
			"click m_scroll_grid/QuestBattleInfo_new(Clone)", "frames 200",
			"click StageDetailPopup(Clone)/StartButtonChallengeRoomMake OnClickStart", "frames 100",
			"screen",
			"click CommonDialog(Clone) OnClickOk", "frames 100",
			"type LobbyPopup(Clone)/m_make_lobby_pass 123",
			"click LobbyPopup(Clone) MakeIdLobbyCallback", "frames 300"]).Replace("\r", "");
		// the offer: no ticket, one after the item; the one item used
		Assert.Contains("CommonDialog(Clone)/labelTitle: 試練の許可証不足", output);
		Assert.Contains("CommonDialog(Clone)/m_param[0]/m_val: 0 → 1\n", output);
		Assert.Contains("CommonDialog(Clone)/m_param[1]/m_val: 1 → 0\n", output);
		Assert.Contains("scene: BattleLobby", output);
		Assert.Contains("BattleLobby/m_stage_name: 闘神の試練", output);
		daUser user = server.User(100000005);
		Assert.Equal((1, 0), (user.ex_ticket, user.GetItemNum(8)));
	}

	[Fact]
	public void ARunningDropRateItemShowsItsIconInTheLobby()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. PlayerRun.ToHome("100000005", "random500pass"),
			"click FooterController/UserMenu OnClickFooter", "frames 200",
			"click InMenuObject/ItemCatalog OnClickButton", "frames 200",
			"click ItemListInfo(Clone)/m_useButton#2 OnClickUse", "frames 60", "screen",
			"click CommonDialog(Clone) OnClickOk", "frames 90",
			"click CommonDialog(Clone) OnClickOk", "frames 60",
			"click FooterController/FieldTop OnClickFooter", "frames 300", "click InMenuObject OnClickNormalArea", "frames 300",
			"click AreaBtn(Clone)", "frames 300",
			"click m_scroll_grid/QuestBattleInfo_new(Clone)#3", "frames 200",
			.. LobbyJobTests.MakeLobby("StartButtonRoomMake"), "frames 300",
			"press BattleLobby/m_player_list[0]/m_LobbyPlayerInfo/m_tresureIcon 0",
			"press BattleLobby/m_player_list[0]/m_LobbyPlayerInfo/m_tresureIcon/m_Texture 0",
			"screen"]).Replace("\r", "");
		Assert.Contains("CommonDialog(Clone)/labelMessage: 宝探しの香", output);
		Assert.Contains("BattleLobby/m_player_list[0]/m_LobbyPlayerInfo/m_lbPlayerName: 1P: ランダム5", output);
		// the host's drop-rate icon is up (a press on a hidden one finds no active object)
		Assert.DoesNotContain("no active object BattleLobby/m_player_list[0]/m_LobbyPlayerInfo/m_tresureIcon", output);
		// and shows the drop-rate item's image
		Assert.DoesNotContain("no active object BattleLobby/m_player_list[0]/m_LobbyPlayerInfo/m_tresureIcon/m_Texture", output);
		Assert.Contains(server.User(100000005).used_item_effect_info, e => (e.effect_type, e.effect_value) == ((int)eItemEffectType.DropRate, 200));
	}

	[Fact]
	public void TheOrbTabDrawsForTheMemoryStonesOfAnExchange()
	{
		const string List = "InMenuObject/null_HeroList/UnitHeroSelectController(Clone)/m_goNullScrollListRoot/HeroList(Clone)/";
		using var server = StandInServer.Start();
		int heroes = server.User(100000001).unit_info.Length;
		string output = PlayerRun.Run(server, [.. PlayerRun.ToHome(),
			// ミルダ and リーナ (Lv1) exchanged for 8 memory stones
			"click FooterController/UnitMenu OnClickFooter", "frames 200",
			"click InMenuObject/null_exchange/UnitExchange OnClickButton", "frames 200",
			"click " + List + "MiniIconCtr_000 OnClickIcon", "frames 10",
			"click " + List + "MiniIconCtr_001 OnClickIcon", "frames 10",
			"click InMenuObject OnClickExchange", "frames 60",
			"click HeroConfirm(Clone) OnClickYes", "frames 100",
			"click FooterController/Gacha OnClickFooter", "frames 300",
			"click InMenuObject/gachaUIMain/GachaUIViewSelector/SelectButton_Orb OnSelectButtonClick", "frames 30",
			"click GachaUIContentOrb(Clone) OnGachaButtonSingleClick", "frames 100",
			"screen",
			"click CommonDialog(Clone) OnClickOk", "frames 200",
			"click LotGachaEvent OnClickScreen", "frames 200", "click GachaEvent2 OnClickScreen", "frames 200",
			"click GetEvent2 OnClickScreen", "frames 200",
			"click OrbResultScene(Clone) OnClickClose", "frames 100"]).Replace("\r", "");
		Assert.Contains("GachaUIView_Orb/Grid/GachaUIContentOrb(Clone)/adverLabel: オーブガチャ メモリーストーンで英雄を召喚", output);
		Assert.Contains("CommonDialog(Clone)/m_param[1]/m_val: 8 → 3\n", output);
		Assert.Contains("scene: GetEvent2 (additive)\n", output);
		// 5 of the 8 stones spent for a hero: the two exchanged gone, the drawn one come
		daUser user = server.User(100000001);
		Assert.Equal(3, user.GetItemNum(4));
		Assert.Equal(heroes - 1, user.unit_info.Length);
	}

	[Fact]
	public void TheRareGuaranteeShowsAfterNineDrawsWithoutARare()
	{
		using var server = StandInServer.Start();
		// a 10-draw of the crystal gacha whose first hero is ミルダ (SR), the other nine アルス or リーナ
		server.GachaSeed = 155;
		string output = PlayerRun.Run(server, [.. PlayerRun.ToHome(),
			"click FooterController/Gacha OnClickFooter", "frames 300",
			"press " + Rare + "SRKakuteiIcon 0",
			"click GachaUIContentRare(Clone) OnGachaButtonMultiClick", "frames 100",
			"click CommonDialog(Clone) OnClickOk", "frames 200",
			"click LotGachaEvent OnClickSkip", "frames 200",
			"click OrbResultScene(Clone) OnClickClose", "frames 100",
			"screen",
			"press " + Rare + "SRKakuteiIcon 0"]).Replace("\r", "");
		int draw = output.IndexOf("scene: LotGachaEvent");
		// hidden before the draws, shown after them
		Assert.Contains("no active object " + Rare + "SRKakuteiIcon", output.Substring(0, draw));
		Assert.DoesNotContain("no active object " + Rare + "SRKakuteiIcon", output.Substring(draw));
		Assert.Equal([1003, 1001, 1001, 1002, 1001, 1001, 1002, 1001, 1001, 1002],
			server.User(100000001).unit_info.TakeLast(10).Select(u => u.unit_player_mst_id));
	}

	[Fact]
	public void TheBossWarnsOfItsSpecial()
	{
		using var server = StandInServer.Start();
		// 試練の塔 王の間: its boss キングスライム (Data/battle.json boss_type 1) takes its special のしかかり 3 s after it
		// comes (Data/reaction.json, its reaction set), after 5 s of warning
		string output = PlayerRun.Run(server, [.. QuestsJobTests.ToHome,
			.. SpecialAreaJobTests.ToSoloAreas,
			"click AreaBannerInfo(Clone) AreaBannerCallback", "frames 300",
			"click m_scroll_grid/QuestBattleInfo_new(Clone)#2", "frames 200",
			"screen",
			"click StageDetailPopup(Clone)/StartButtonSingle OnClickStart", "frames 300",
			.. Enumerable.Repeat(new[] { "frames 60", "screen" }, 6).SelectMany(s => s)]).Replace("\r", "");
		Assert.Contains("StageDetailPopup(Clone)/QuestBattleInfo_new(Clone)/m_quest_name: 試練の塔 王の間", output);
		Assert.Contains("InterfaceManager/panelIndicator/BattleBossWarning(Clone)/skillNameList: のしかかり", output);
	}
}
