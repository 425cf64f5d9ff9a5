using Xunit;

/// <summary>The user menu: the footer's UserMenu, its buttons to the friend list, the profile, the options, the
/// items and the help pages.</summary>
public class UserMenuJobTests
{
	static readonly string[] ToHome = PlayerRun.ToHome();

	static readonly string[] ToFriends = ["click FooterController/UserMenu OnClickFooter", "frames 100", "click InMenuObject/FriendList OnClickButton", "frames 200"];

	// the friend list's search tab: a player ID searched, its result's application sent and its message closed
	static string[] Apply(string id) => ["click InMenuObject/m_tab_list[2]", "frames 60", "type InMenuObject/SearchInput " + id,
		"click InMenuObject OnClickSearchExecute", "frames 90", "click InMenuObject/m_NodeInfoSearch/FriendListInfo(Clone) OnClick", "frames 30",
		"click SystemDialog(Clone) OnClickOk", "frames 90", "screen", "click SystemDialog(Clone) OnClickOk", "frames 90"];

	// the user menu's transfer password, for the account's next run on another device
	static readonly string[] NewPassword = ["click FooterController/UserMenu OnClickFooter", "frames 100", "click InMenuObject/UserPassword OnClickButton",
		"frames 200", "type InMenuObject/m_password1 again123", "type InMenuObject/m_password2 again123", "click InMenuObject OnClickSetPassword", "frames 90"];

	[Fact]
	public void UserMenuOpensTheFriendListWithItsPointBonusTheProfileAndTheOptions()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. ToHome,
			"press FooterController/m_spriteBadgeFriend 0",
			.. ToFriends,
			"screen",
			// the friend's points have reached the campaign's first reward: received into the present box
			"click InMenuObject/m_Grid/FriendListInfo(Clone)/m_point_root/FriendPointInfo(Clone) OnClickFriendPointDetail", "frames 60",
			"click FriendPointRewardDialog(Clone) OnClickRewardGetBtn", "frames 90", "screen", "click SystemDialog(Clone) OnClickOk", "frames 90",
			"click FooterController/UserMenu OnClickFooter",
			"frames 100",
			"click InMenuObject/Profile OnClickButton",
			"frames 200",
			"screen",
			"click FooterController/UserMenu OnClickFooter",
			"frames 100",
			"click InMenuObject/Option OnClickButton",
			"frames 200",
			"screen"]);
		Assert.Contains("scene: UserMenu (additive)\nscene: FriendList (additive)", output.Replace("\r", ""));
		// the data set's friend, with the number of friends over the user's limit
		Assert.Contains("label InMenuObject/m_friendNum: 1/20", output);
		Assert.Contains("FriendListInfo(Clone)/m_name: チュートリアル中", output);
		Assert.Contains("FriendListInfo(Clone)/m_level: 2", output);
		// on its third lap, past the campaign's two rewards, it has reached the first again: the footer's badge is up
		Assert.DoesNotContain("no active object FooterController/m_spriteBadgeFriend", output);
		Assert.Contains("FriendPointRewardDialog(Clone)/m_CurrentRewardLabel: [15B008]クリスタル×5", output);
		Assert.Contains("SystemDialog(Clone)/labelMessage: " + Message.GetMessageDesc(eMessageCode.GetFriendPointBonus).message, output);
		// the friend points' reward in the present box, after the data set's four and the day's login bonus and its campaign's
		Assert.Equal(7, server.User(100000001).present_num);
		Assert.Equal(0, server.Friends(100000001).friend_list[0].friend_point);
		// the profile of the account itself
		Assert.Contains("scene: Profile (additive)", output);
		Assert.Contains("ProfileInfo(Clone)/m_name: テストユーザー", output);
		Assert.Contains("ProfileInfo(Clone)/m_my_id: 100000001", output);
		// the options' volume sliders show the sound manager's volumes
		Assert.Contains("scene: Option (additive)", output);
		Assert.Contains("OptionInfo(Clone)/m_sld_bgm/label: 5\n", output.Replace("\r", ""));
		Assert.DoesNotContain("at OptionInfo.", output);
	}

	[Fact]
	public void AFriendIsFoundAppliedToAcceptedAndDissolved()
	{
		using var server = StandInServer.Start();
		// the first account: an unknown ID, then the third account's, applied to
		string first = PlayerRun.Run(server, [.. ToHome, .. ToFriends,
			"click InMenuObject/m_tab_list[2]", "frames 60", "type InMenuObject/SearchInput 100000009", "click InMenuObject OnClickSearchExecute", "frames 90",
			"screen", "click SystemDialog(Clone) OnClickOk", "frames 30",
			.. Apply("100000003"), .. NewPassword]);
		Assert.Contains("SystemDialog(Clone)/labelMessage: 該当するプレイヤーが見つかりませんでした。", first);
		Assert.Contains("m_NodeInfoSearch/FriendListInfo(Clone)/m_name: 進化ユーザー", first);
		Assert.Contains("SystemDialog(Clone)/labelMessage: フレンド申請をしました。", first);

		// the third account sees the application (the footer's badge, then its second tab) and accepts it
		string third = PlayerRun.Run(server, [.. PlayerRun.ToHome("100000003", "evol500pass"), "press FooterController/m_spriteBadgeFriend 0", .. ToFriends,
			"click InMenuObject/m_tab_list[1]", "frames 90", "screen",
			"click InMenuObject/m_Grid/FriendListInfo(Clone) OnClickAccept", "frames 30", "click SystemDialog(Clone) OnClickOk", "frames 90",
			"click SystemDialog(Clone) OnClickOk", "frames 90", "click InMenuObject/m_tab_list[0]", "frames 90", "screen"]);
		Assert.DoesNotContain("no active object FooterController/m_spriteBadgeFriend", third);
		Assert.Contains("m_Grid/FriendListInfo(Clone)/m_name: テストユーザー", third);
		Assert.Contains("label InMenuObject/m_friendNum: 1/20", third);

		// the first account, on another device, has both friends and dissolves the new one
		string again = PlayerRun.Run(server, [.. PlayerRun.ToHome("100000001", "again123"), .. ToFriends, "screen",
			"click InMenuObject/m_Grid/FriendListInfo(Clone)#2 OnClick", "frames 30", "click SystemDialog(Clone) OnClickOk", "frames 90",
			"click SystemDialog(Clone) OnClickOk", "frames 90", "screen"]);
		Assert.Contains("label InMenuObject/m_friendNum: 2/20", again);
		Assert.Contains("m_Grid/FriendListInfo(Clone)/m_name: 進化ユーザー", again);
		Assert.Contains("label InMenuObject/m_friendNum: 1/20", again.Substring(again.LastIndexOf("scene Menu")));
		Assert.DoesNotContain("進化ユーザー", again.Substring(again.LastIndexOf("scene Menu")));
		Assert.Empty(server.Friends(100000003).friend_list);
	}

	[Fact]
	public void OwnIdIsRefusedAndApplicationsBothWaysMakeFriends()
	{
		using var server = StandInServer.Start();
		string first = PlayerRun.Run(server, [.. ToHome, .. ToFriends,
			"click InMenuObject/m_tab_list[2]", "frames 60", "type InMenuObject/SearchInput 100000001", "click InMenuObject OnClickSearchExecute", "frames 90",
			"screen", "click SystemDialog(Clone) OnClickOk", "frames 30", .. Apply("100000003")]);
		Assert.Contains("SystemDialog(Clone)/labelMessage: " + Message.GetMessageDesc(eMessageCode.InputMyIDError).message, first);
		Assert.Single(server.Friends(100000003).friend_applied_list);

		// the third account applies back instead of accepting: both are friends, no application is left
		string third = PlayerRun.Run(server, [.. PlayerRun.ToHome("100000003", "evol500pass"), .. ToFriends, .. Apply("100000001"), .. ToFriends, "screen"]);
		Assert.Contains("label InMenuObject/m_friendNum: 1/20", third.Substring(third.LastIndexOf("scene Menu")));
		Assert.Equal("進化ユーザー", Assert.Single(server.Friends(100000001).friend_list, f => f.uid == 3).name);
		Assert.Empty(server.Friends(100000001).friend_applied_list);
		Assert.Empty(server.Friends(100000003).friend_applied_list);
	}

	[Fact]
	public void AStaminaItemIsUsedAndOneMoreBoughtFromTheItemList()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. ToHome,
			"click FooterController/UserMenu OnClickFooter", "frames 100", "click InMenuObject/ItemCatalog OnClickButton", "frames 200",
			"click ItemListInfo(Clone)/m_useButton OnClickUse", "frames 60", "click CommonDialog(Clone) OnClickOk", "frames 90", "screen",
			"click CommonDialog(Clone) OnClickOk", "frames 60",
			// the list's shop dialog: one bought (its list built again), then × closes it and the list shows the new count
			"click ItemCatalog(Clone) OnClickBuyItem", "frames 100", "click ShopItemListInfo(Clone) ShopItemCallback", "frames 60",
			"click CommonDialog(Clone) OnClickOk", "frames 100", "click CommonDialog(Clone) OnClickOk", "frames 100",
			"click ShopItemDialog(Clone) OnClickClose", "frames 100", "screen",
			"click FooterController/Home OnClickFooter", "frames 200"]);
		string[] screens = output.Replace("\r", "").Split("scene Menu");
		// two スタミナの実: one used (a full bar on top of the full stamina), one bought back
		const string stamina = "m_item_name: スタミナの実\n[^\n]*m_item_text[^\n]*\n[^\n]*m_item_num: ";
		Assert.Matches(stamina + "1\n", screens[1]);
		Assert.Matches(stamina + "2\n", screens[2]);
		Assert.Contains("PlayerStatusInfo(Clone)/m_StpText:   40", screens[3]);
		Assert.Equal(2, server.User(100000001).used_item_info[0].num);
	}

	[Fact]
	public void AProfileAndMainHeroAreSavedAndShownToAnotherAccount()
	{
		using var server = StandInServer.Start();
		string[] toProfile = ["click FooterController/UserMenu OnClickFooter", "frames 100", "click InMenuObject/Profile OnClickButton", "frames 200"];
		string first = PlayerRun.Run(server, [.. ToHome, .. toProfile,
			"type ProfileInfo(Clone)/m_input_comment よろしく！", "click ProfileInfo(Clone)/m_play_time_2 OnClickPlayTime",
			"click ProfileInfo(Clone) OnClickEmblem", "frames 30", "screen",
			"click ProfileInfo(Clone)/m_emblem_list/2 OnClick", "frames 5", "click ProfileInfo(Clone) OnClickSave", "frames 30",
			.. toProfile, "screen",
			// the share screen's main hero: the third of the list
			"click FooterController/UnitMenu OnClickFooter", "frames 100", "click InMenuObject/null_list/UnitShare OnClickButton", "frames 200",
			"click HeroList(Clone)/MiniIconCtr_002 OnClickIcon", "frames 60", "click HeroConfirm(Clone) OnClickYes", "frames 60",
			.. ToFriends, .. Apply("100000003")]);
		// the emblems that the account has: the first one and フレンドの輪
		Assert.Contains("ProfileInfo(Clone)/m_emblem_list/1/m_emblem_name: 駆け出し召喚士", first);
		Assert.Contains("ProfileInfo(Clone)/m_emblem_list/2/m_emblem_name: フレンドの輪", first);
		string again = first.Substring(first.LastIndexOf("scene: Profile"));
		Assert.Contains("ProfileInfo(Clone)/m_comment: よろしく！", again);
		Assert.Contains("ProfileInfo(Clone)/m_emblem_root/UserEmblem(Clone)/m_emblem_name: フレンドの輪", again);
		daUser user = server.User(100000001);
		Assert.Equal((false, true, false), (user.play_time_1, user.play_time_2, user.play_time_3));
		UnitDataInfo main = user.unit_info.Single(u => u.unit_player_data_id == user.main_unit_player_data_id);
		Assert.NotEqual(1, main.unit_player_data_id);

		// the third account sees them on the application's row
		string third = PlayerRun.Run(server, [.. PlayerRun.ToHome("100000003", "evol500pass"), .. ToFriends, "click InMenuObject/m_tab_list[1]", "frames 90", "screen"]);
		Assert.Contains("m_Grid/FriendListInfo(Clone)/m_comment: よろしく！", third);
		Assert.Contains("m_Grid/FriendListInfo(Clone)/m_emblem_root/UserEmblem(Clone)/m_emblem_name: フレンドの輪", third);
		Assert.Contains("m_Grid/FriendListInfo(Clone)/m_UnitRoot/UnitHeroMiniIcon(Clone)/m_Level: Lv." + main.level, third);
	}

	[Fact]
	public void OptionsKeepTheBgmVolumeAndSendThePushSettingAndHelpShowsItsPage()
	{
		using var server = StandInServer.Start();
		string[] toOptions = ["click FooterController/UserMenu OnClickFooter", "frames 100", "click InMenuObject/Option OnClickButton", "frames 200"];
		string output = PlayerRun.Run(server, [.. ToHome, .. toOptions,
			"slide OptionInfo(Clone)/m_sld_bgm/slider 0", "slide OptionInfo(Clone)/m_sld_push_info 0", "frames 10",
			.. toOptions, "screen",
			"click FooterController/UserMenu OnClickFooter", "frames 100", "click InMenuObject/Help OnClickButton", "frames 100"]);
		Assert.Contains("OptionInfo(Clone)/m_sld_bgm/label: 0", output.Substring(output.LastIndexOf("scene: Option")));
		Assert.False(server.User(100000001).user_setting.is_push_info);
		Assert.True(server.User(100000001).user_setting.is_push_stamina);
		Assert.Contains("scene: Help (additive)\nweb view: " + server.Url + "/" + GlobalDefine.WebviewHelpURL, output.Replace("\r", ""));
	}

	[Fact]
	public void TheCatalogBonusIsReceivedOnce()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. ToHome,
			"click FooterController/UnitMenu OnClickFooter", "frames 100", "click InMenuObject/null_list/UnitCatalog OnClickButton", "frames 200",
			"click InMenuObject OnClickChangeCatalog", "frames 60", "screen",
			"click InMenuObject/m_UnitCatalogBonusCtr/m_PresentStripScrollList/m_uiGrid/PresentCtr_000/OKButton OnClickGet", "frames 60",
			"click CommonDialog(Clone) OnClickOk", "frames 90", "screen", "click InMenuObject/m_UnitCatalogBonusCtr/Tab/Log", "frames 30", "screen"]);
		string[] screens = output.Split("scene Menu");
		// the data set's two rewards: three heroes (earned, 10 crystals), four heroes (not yet)
		Assert.Contains("m_PresentStripScrollList/m_uiGrid/PresentCtr_000/m_item_name: 3体収集報酬", screens[1]);
		Assert.Contains("m_PresentStripScrollList/m_uiGrid/PresentCtr_001/m_item_name: 4体収集報酬", screens[1]);
		Assert.Contains("m_PresentStripScrollList/m_uiGrid/PresentCtr_000/m_item_name: 4体収集報酬", screens[2]);
		Assert.DoesNotContain("3体収集報酬", screens[2]);
		Assert.Contains("m_HistoryStripScrollList/m_uiGrid/PresentCtr_000/m_item_name: 3体収集報酬", screens[3]);
		daUser user = server.User(100000001);
		Assert.Equal(60, user.crystal);
		Assert.Empty(user.catalog_bonus_info);
	}

	[Fact]
	public void HomesBannerOpensItsPage()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. ToHome, "click HomeBanner(Clone)/0 OnClick", "frames 60"]);
		// the data set's one banner (Data/home.json), its page in the web view
		Assert.Contains("OnClickBanner:0\nweb view: " + server.Url + "/information/event", output.Replace("\r", ""));
	}

	// the special area's locked 封印の間, opened with the account's key (its dialog shown), then its stages
	internal static readonly string[] ToSealedStages = [.. ToHome,
		"click FooterController/FieldTop OnClickFooter", "frames 200", "click InMenuObject OnClickSpecialArea", "frames 60",
		"click InMenuObject/PanelPopup/BattleModePopupInfo(Clone)/Solo OnClickBattleMode", "frames 300",
		"click AreaBannerInfo(Clone)#2 AreaBannerCallback", "frames 60", "click CommonDialog(Clone) OnClickOk", "frames 90", "screen",
		"click CommonDialog(Clone) OnClickOk", "frames 60", "click AreaBannerInfo(Clone)#2 AreaBannerCallback", "frames 200"];

	[Fact]
	public void TheAreaKeyOpensTheLockedSpecialArea()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. ToSealedStages,
			// its first quest, 封印の間 一階 (one slime, which walks into the goal), to its result and back
			"click m_scroll_grid/QuestBattleInfo_new(Clone)", "frames 200", "click StageDetailPopup(Clone)/StartButtonSingle OnClickStart", "frames 1800",
			"click BattleResult/btnTouchScreen OnClickReturn", "frames 300", "click BattleResult/btnTouchScreen OnClickReturn", "frames 300"]);
		output = output.Replace("\r", "");
		// 封印の間 takes one 封印の鍵, the first account's one: open for the key's hour, then its stages
		Assert.Contains("AreaBannerInfo(Clone)/m_lock_item_possesion: 0", output);
		Assert.Contains("AreaBannerInfo(Clone)/m_lock_limit_date: エリア開放中！残り [E9C812]あと1時間0分[-]", output);
		Assert.Contains("CommonDialog(Clone)/labelMessage: 封印の間", output);
		Assert.Contains("scene: FieldStage (additive)", output);
		// the key opened its first quest (its record, no clears): the first clear's result (BattleResult's clear info from
		// before the battle) has the stage list play the first-clear animation, whose reward box holds the menu's mask on
		// while its step sets it (FieldStage.UpdateStageAnim, Menu's warning), as 草原の入口's does
		string back = output.Substring(output.IndexOf("scene: BattleResult\n"));
		Assert.Contains("scene: FieldStage (additive)\n", back);
		Assert.Contains("warning: SetEnableMask:すでにEnable状態だけど大丈夫？", back.Substring(back.IndexOf("scene: FieldStage (additive)\n")));
		Assert.Equal(0, server.User(100000001).used_item_info.Single(i => i.value == 6).num);
	}
}
