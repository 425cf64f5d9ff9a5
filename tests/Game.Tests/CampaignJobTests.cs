using Xunit;

/// <summary>Home's campaigns and sales: the shop icon opens the item shop with its sale, the mission list's event tab and a
/// received mission's successor, the area campaign's icon and discounted stamina, the hero menu's merge campaign.</summary>
public class CampaignJobTests
{
	[Fact]
	public void HomesShopIconOpensTheItemShopWithItsSale()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. ShopJobTests.Home, "click HomeIcons(Clone)/Shop OnClickIcon", "frames 300", "screen"]);
		output = output.Replace("\r", "");
		// the products (Data/shop.json) are on sale until 2033: the icon takes the tap and the shop opens its item dialog
		Assert.DoesNotContain("disabled HomeIcons(Clone)/Shop", output);
		Assert.Contains("label InMenuObject/m_limit_label: セール終了まで、あと", output);
		Assert.Contains("ShopItemDialog(Clone)/m_list_grid/ShopItemListInfo(Clone)/m_shop_item_name: スタミナの実", output);
	}

	[Fact]
	public void TheMissionListShowsItsEventTabAndAReceivedMissionsSuccessor()
	{
		// the player's own server, whose log shows the banners loaded
		string output = PlayerRun.Run(null, [.. ShopJobTests.Home,
			"click HomeIcons(Clone) OnClickMission", "frames 200",
			"click MissionCatalogInfo(Clone) OnClickReward", "frames 100",
			"click MissionSuccessPopup(Clone) OnClickScreen", "frames 200", "screen",
			// a row's detail, then the event tab
			"click MissionCatalogInfo(Clone)#2 OnClickItem", "frames 100", "screen",
			"click MissionCatalogDialog(Clone)/m_Tab/TabList[1]", "frames 100", "screen"]);
		string[] screens = output.Replace("\r", "").Split("scene Menu\n");
		// the list opens on its normal missions: ステージを5回クリアしよう received, ステージを10回クリアしよう follows it (one of three done)
		Assert.Contains("MissionCatalogDialog(Clone)/m_NormalRoot/m_NormalGrid/MissionCatalogInfo(Clone)/m_lblTitle: ステージを10回クリアしよう\n", screens[1]);
		Assert.Contains("MissionCatalogDialog(Clone)/m_lblTotalNum: 1/3", screens[1]);
		Assert.DoesNotContain("m_EventGrid", screens[1]);
		// the row's detail stays open
		Assert.Contains("MissionCatalogDialog(Clone)/m_Detail/m_lblText: ", screens[2]);
		// the event tab (Data/mission.json's type 4) lists its missions alone, the one in progress and the one received, and its banner
		const string Event = "MissionCatalogDialog(Clone)/m_EventRoot/m_EventGrid/MissionCatalogInfo(Clone)/";
		Assert.Contains(Event + "m_lblTitle: イベント期間中にバトルを30回プレイしよう\n", screens[3]);
		Assert.Contains(Event + "m_lblProgress: 達成度：3/30\n", screens[3]);
		Assert.Contains(Event + "m_lblTitle: イベント期間中にバトルをプレイしよう\n", screens[3]);
		Assert.DoesNotContain("m_NormalGrid", screens[3]);
		Assert.Contains("no resource bundle4.6.0f1/bundle_android/Image/mission_banner.bin", output);
	}

	[Fact]
	public void TheAreaCampaignShowsItsIconAndItsQuestCostsTheDiscountedStamina()
	{
		using var server = StandInServer.Start();
		// the special areas' list, where 封印の間's banner carries the campaign's icon, then its stages
		string[] route = UserMenuJobTests.ToSealedStages;
		string output = PlayerRun.Run(server, [.. route[..^2], "press CampaignIcon(Clone)/m_icon 0", .. route[^2..],
			"click m_scroll_grid/QuestBattleInfo_new(Clone)", "frames 200", "click StageDetailPopup(Clone)/StartButtonSingle OnClickStart", "frames 200"]);
		output = output.Replace("\r", "");
		// the icon is up (a press on a hidden one finds no active object)
		Assert.DoesNotContain("no active object CampaignIcon(Clone)", output);
		// 封印の間's stamina campaign (Data/home.json: 1/2): its quest's 3 stamina cost 2 of 20
		Assert.Contains("scene: Battle", output);
		Assert.Equal(18, server.User(100000001).stamina);
	}

	[Fact]
	public void TheHeroMenuShowsItsCampaignAndAMergeAppliesIt()
	{
		const string Base = "InMenuObject/null_HeroListBase/UnitHeroSelectController(Clone)/m_goNullScrollListRoot/HeroList(Clone)/";
		const string Items = "InMenuObject/null_HeroListItem/UnitHeroSelectController(Clone)/m_goNullScrollListRoot/HeroList(Clone)/";
		using var server = StandInServer.Start();
		// the merge's draw is 29 of 100: past the great success's 15 (Data/merge.json), within the campaign's twice that
		server.MergeSeed = 3;
		string output = PlayerRun.Run(server, [.. ShopJobTests.Home,
			"click FooterController/UnitMenu OnClickFooter", "frames 200", "screen",
			// HeroesJobTests' merge: アルス with two Lv1 heroes, 100 experience
			"click InMenuObject/null_merge/UnitMerge OnClickButton", "frames 200",
			"click " + Base + "MiniIconCtr_004 OnClickIcon", "frames 100",
			"click InMenuObject/m_UnitMergeBaseHeroCtr/m_MiniIconRoot/UnitHeroMiniIcon(Clone) OnClickIcon", "frames 100",
			"click " + Items + "MiniIconCtr_000 OnClickIcon", "frames 10",
			"click " + Items + "MiniIconCtr_001 OnClickIcon", "frames 10",
			"click InMenuObject OnClickItemSelectOK", "frames 100", "screen",
			"click InMenuObject/m_UnitMergeBaseHeroCtr OnClickMerge", "frames 60",
			"click HeroConfirm(Clone) OnClickYes", "frames 300", "screen"]);
		output = output.Replace("\r", "");
		// the merge campaign (Data/home.json: great success twice as likely) on the heroes' menu and the merge
		Assert.Contains("_goCampaign/Label: キャンペーンあと", output);
		Assert.Contains("Label: 強化大成功確率\n2倍中！！", output);
		// the great success, played by the merge event: 1.5 times the experience
		string merged = output.Substring(output.IndexOf("scene: MergeEvent (additive)"));
		Assert.Contains("InMenuObject/m_labelGetEXP: +150", merged);
		Assert.DoesNotContain("xception", merged);
	}

	[Fact]
	public void TheBannersHeroComesOnAndATapOpensIt()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. ShopJobTests.Home, "frames 200", "screen", "click HomeIcons(Clone)/0", "frames 30"]);
		output = output.Replace("\r", "");
		// the banner's hero (Data/home.json: ミルダ; its most HP and attack from its master) is thrown in with its balloon
		const string Balloon = "HomeBanner(Clone)/m_BannerUnit/m_Panel/HomeUnitSimpleInfo(Clone)/";
		Assert.Contains(Balloon + "m_lbName: ミルダ\n", output);
		Assert.Contains(Balloon + "m_lbHp: 4130\n", output);
		Assert.Contains(Balloon + "m_lbAtk: 1180\n", output);
		// a tap on it opens its information again, over the mask that closes it
		const string Mask = "click InMenuObject/m_BannerRoot/HomeBanner(Clone)/m_BannerUnit/m_Mask OnClick";
		int tapped = output.LastIndexOf("scene Menu");
		Assert.DoesNotContain(Mask, output.Substring(0, tapped));
		Assert.Contains(Mask, output.Substring(tapped));
	}
}
