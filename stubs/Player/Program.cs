// The start: stands in for the host program (the Unity player). It starts the stand-in server unless
// --server is given, points the game at it, registers the scene table, loads the first scene and runs
// frames, reading typed commands from standard input in place of the touch screen.
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program
{
	// Scene name -> root script, then the scripts of the scene's other objects, for the scenes of SceneDefine.
	static readonly (string scene, string script)[] SceneTable =
	{
		(SceneDefine.SceneAppInit, "AppInit"),
		(SceneDefine.SceneLogo, "Logo"),
		(SceneDefine.SceneTitle, "Title"),
		(SceneDefine.SceneDataTransition, "DataTransition"),
		(SceneDefine.SceneOpening, "Opening"),
		(SceneDefine.SceneMenu, "Menu FooterController"),
		(SceneDefine.SceneHome, "HomeController"),
		(SceneDefine.SceneUnitCatalog, "UnitCatalogSceneController"),
		(SceneDefine.SceneUnitDeck, "UnitDeckSceneController"),
		(SceneDefine.SceneUnitList, "UnitListSceneController"),
		(SceneDefine.SceneUnitMenu, "UnitMenuSceneController"),
		(SceneDefine.SceneUnitMerge, "UnitMergeSceneController"),
		(SceneDefine.SceneUnitMergeEvent, "MergeEvent"),
		(SceneDefine.SceneUnitEvol, "UnitEvoSceneController"),
		(SceneDefine.SceneUnitEvolEvent, "EvolEvent"),
		(SceneDefine.SceneUnitShare, "UnitShareSceneController"),
		(SceneDefine.SceneUnitSell, "UnitSellSceneController"),
		(SceneDefine.SceneUnitExchange, "UnitExchangeSceneController"),
		(SceneDefine.SceneUserMenu, "UnitMenu"),
		(SceneDefine.SceneUserPassword, "DataPassword"),
		(SceneDefine.SceneFriend, "Friend"),
		(SceneDefine.SceneOption, "Option"),
		(SceneDefine.SceneShop, "Shop"),
		(SceneDefine.SceneProfile, "Profile"),
		(SceneDefine.SceneItemCatalog, "ItemCatalogScene"),
		(SceneDefine.SceneHelp, "WebviewScene"),
		(SceneDefine.SceneCredit, "WebviewScene"),
		(SceneDefine.SceneSupport, "WebviewScene"),
		(SceneDefine.SceneGacha, "GachaSceneController"),
		(SceneDefine.SceneGachaLot, "LotGachaEventScence"),
		(SceneDefine.SceneGachaEvent2, "GachaEventScence"),
		(SceneDefine.SceneGachaGetEvent2, "GetEventScence"),
		(SceneDefine.SceneFieldTop, "FieldTop"),
		(SceneDefine.SceneFieldArea, "FieldArea"),
		(SceneDefine.SceneFieldSpArea, "FieldSpArea"),
		(SceneDefine.SceneFieldStage, "FieldStage"),
		(SceneDefine.SceneBattleLobby, "LobbyManager"),
		(SceneDefine.SceneBattleRandomLobby, "LobbyRandomManager"),
		(SceneDefine.SceneBattle, "BattleManager InterfaceManager PlayerManager EnemyManager CpuManager StageManager BattlePacketManager EffectManager CameraManager"),
		(SceneDefine.SceneBattleResult, "BattleResult"),
		(SceneDefine.SceneTreasureBoxEvent, "TreasureBoxEvent"),
		(SceneDefine.SceneGuildTop, "GuildTop"),
	};

	// Scenes that the code loads itself with Application.LoadLevelAdditive over a menu scene, not through SceneLoader.
	static readonly string[] EventScenes = { SceneDefine.SceneGachaLot, SceneDefine.SceneGachaEvent2, SceneDefine.SceneGachaGetEvent2 };

	// Prefab path -> the script it holds, where the code counts on the script without asking for it.
	static readonly (string path, Type script)[] PrefabTable =
	{
		("2D/Prefab/PlayerStatusInfo", typeof(HeaderController)),
		// a gacha tab's entries: GachaUIView.AttachGachaUIContent asks for the abstract GachaUIContent
		("2D/Prefab/Gacha/GachaUIContentRare", typeof(GachaUIContentRare)),
		("2D/Prefab/Gacha/GachaUIContentKizuna", typeof(GachaUIContentKizuna)),
		("2D/Prefab/Gacha/GachaUIContentTicket", typeof(GachaUIContentTicket)),
		("2D/Prefab/Gacha/GachaUIContentOrb", typeof(GachaUIContentOrb)),	// the tutorial gacha's third offer (GachaTutorial.GetTutorialGachaInfo)
		// Option.Start adds the panel and leaves the work to its OptionInfo.Start
		("2D/Prefab/UserMenu/OptionInfo", typeof(OptionInfo)),
		// the stage-clear cut-in, added with no script asked of it; it ends the battle when shown (BattleManager.InitResult)
		("2D/Battle/Prefab/BattleStageClear", typeof(PanelStageClear)),
		// the multiplayer battle's players' view, added with no script asked of it; it starts the battle (BattleManager.ReadyBattle's UserView step)
		("2D/Battle/Prefab/BattleUserView", typeof(BattleUserView)),
	};

	// Prefab path -> its script, layer and box collider (in its own units), where the code casts rays for it; its top
	// object holds nothing else, so that a probing GetComponent finds nothing there.
	static readonly (string path, Type script, string layer, Vector3 size)[] ColliderTable =
	{
		// a hero's slot, 128 wide (PanelSlotInfo.Initialize): InputController.UpdateStandby casts camera2D's ray on "GUI" for it
		("2D/Battle/Prefab/BattleSlot", typeof(PanelSlotInfo), "GUI", new Vector3(128f, 128f, 1f)),
		// a flag: DragMarker.UpdateTarget casts along +z on "Default" for it, and asks it for a UnitController too
		("Stage/Prefabs/FlagObject", typeof(FlagController), "Default", new Vector3(1.5f, 1.5f, 1f)),
	};

	// Scene script -> the layer of its object and of what it holds, where the code casts rays on it.
	static readonly (Type script, string layer)[] LayerTable =
	{
		// the battle's screen: its hero slots (NGUITools.AddChild puts them on panelUnitBase's layer) take camera2D's
		// "GUI" ray (InputController.UpdateStandby)
		(typeof(InterfaceManager), "GUI"),
	};

	// Script's camera field -> the field whose object holds it (null: its own), its orthographic size (0: the code
	// sets it) and the layers it shows, where the code counts on them.
	static readonly (Type script, string field, string on, float size, string[] layers)[] CameraTable =
	{
		// CameraManager scrolls cameraObj (Awake: camTransform) and sizes cameraMain: the battle's view of the "Default" layer
		(typeof(CameraManager), "cameraMain", "cameraObj", 0f, new[] { "Default" }),
		// the GUI camera shows NGUI's pixels, half the screen's 1136 (DragMarker and InputController.DragScroll read the marker's pixels)
		(typeof(CameraManager), "camera2D", null, 568f, new[] { "GUI" }),
		// the front cameras' layers (DragUnit's model on "Front3D", CameraManager.GUIToFront3D)
		(typeof(CameraManager), "cameraFront3D", null, 0f, new[] { "Front3D" }),
		(typeof(CameraManager), "cameraFront2D", null, 0f, new[] { "Front2D" }),
	};

	// Script -> an object that its prefab holds inside it (its path) and that object's script, where the code
	// counts on them without a field naming them.
	static readonly (Type script, string child, Type part)[] PartsTable =
	{
		// the hero strip's deck picture and its overlay: UnitDeckIconController.Awake takes them as
		// GetComponentsInChildren<UITexture>(true)[0] and [1] (HeroResourceController loads DeckName and DeckBName)
		(typeof(UnitDeckIconController), "Character/Deck", typeof(UITexture)),
		(typeof(UnitDeckIconController), "Character/DeckB", typeof(UITexture)),
		// the gacha tabs, GachaUIMain.Start: Find("GachaUIViewContainer/GachaUIView_" + tab).GetComponent<GachaUIView>()
		(typeof(GachaUIMain), "GachaUIViewContainer/GachaUIView_Rare", typeof(GachaUIViewRare)),
		(typeof(GachaUIMain), "GachaUIViewContainer/GachaUIView_Kizuna", typeof(GachaUIViewKizuna)),
		(typeof(GachaUIMain), "GachaUIViewContainer/GachaUIView_Orb", typeof(GachaUIViewOrb)),
		(typeof(GachaUIMain), "GachaUIViewContainer/GachaUIView_Ticket", typeof(GachaUIViewTicket)),
		// the catalog bonus's two tabs, UnitCatalogBonusController.Awake: GetComponentsInChildren<UICheckbox>, in its Mode's order
		(typeof(UnitCatalogBonusController), "Tab/Bonus", typeof(UICheckbox)), (typeof(UnitCatalogBonusController), "Tab/Log", typeof(UICheckbox)),
		// the tab selector: its buttons, named SelectButton_ and the tab (GachaUIViewSelector.GetGachaName), tell GachaUIMain
		// (its gachaUIMain, the script above it) which tab to show
		(typeof(GachaUIMain), "GachaUIViewSelector", typeof(GachaUIViewSelector)),
		// where the deck screen puts its deck selection: UnitDeckSceneController.State_ChangeDeck_Enter finds it by GameObject.Find("null_SelectDeck")
		(typeof(UnitDeckSceneController), "null_SelectDeck", typeof(Transform)),
		// the merge and evolve screens' sliding panels: their movers look them up by name among the scene's
		// TweenPositions (UnitMergeMover.s_TweenPosNameArr, UnitEvoMover.s_TweenPosNameArr)
		(typeof(UnitMergeMover), "null_Lv", typeof(TweenPosition)), (typeof(UnitMergeMover), "null_exp", typeof(TweenPosition)),
		(typeof(UnitMergeMover), "null_ParamBase", typeof(TweenPosition)), (typeof(UnitMergeMover), "null_ParamOther", typeof(TweenPosition)),
		(typeof(UnitMergeMover), "null_Skill", typeof(TweenPosition)), (typeof(UnitMergeMover), "null_character", typeof(TweenPosition)),
		(typeof(UnitMergeMover), "null_Happiness", typeof(TweenPosition)), (typeof(UnitMergeMover), "null_other", typeof(TweenPosition)),
		(typeof(UnitMergeMover), "null_heroItemOther", typeof(TweenPosition)), (typeof(UnitMergeMover), "null_arousal", typeof(TweenPosition)),
		(typeof(UnitEvoMover), "null_stripBefore", typeof(TweenPosition)), (typeof(UnitEvoMover), "null_stripAfter", typeof(TweenPosition)),
		(typeof(UnitEvoMover), "null_character", typeof(TweenPosition)), (typeof(UnitEvoMover), "null_other", typeof(TweenPosition)),
		// the result's roulette miss: BattleResult.InitBonusItemFail takes uiRoot.GetComponentsInChildren<BattleResultRouletteFailItem>(true)[0]
		(typeof(BattleResult), "uiRoot/BonusItemFail", typeof(BattleResultRouletteFailItem)),
		// the mission list's grids lie in their tabs' roots, which MissionCatalogDialog.SetActiveTab shows one at a time
		(typeof(MissionCatalogDialog), "m_NormalRoot/m_NormalGrid", typeof(Transform)), (typeof(MissionCatalogDialog), "m_EventRoot/m_EventGrid", typeof(Transform)),
	};

	// Script -> a script that its prefab object does not hold, where the code probes for it and counts on finding none.
	static readonly (Type script, Type absent)[] AbsentTable =
	{
		// a tab of a TabController (the hero detail's, the ranking list's) is a UICheckbox, as TabController.Reset and
		// SetEnableTab count on: TabSpriteController.Awake probes for both kinds, and a UIApeCheckbox there would probe
		// in turn for a HeroBtnSpriteChange whose _Mode no code sets (HeroBtnSpriteChange.Refresh)
		(typeof(TabSpriteController), typeof(UIApeCheckbox)),
	};

	// Script field -> the size of the array that its prefab gives it, where the code counts on the size.
	static readonly (Type script, string field, int size)[] ArrayTable =
	{
		// one collider per unit position of Home
		(typeof(HomeMenuController), "m_CharacterColli", (int)HomeController.eUnit.Max),
		// the magical gauge's three digits, MagicalMeter.ShowMagicalNumber (digit_count = 3)
		(typeof(MagicalMeter), "numbers", 3),
		// the common dialog's two parameter strips, CommonDialog.Initialize (m_param[0], m_param[1])
		(typeof(CommonDialog), "m_param", 2),
		// the friend list's three tabs, in Friend.eTabType's order (Friend.OnClickActivateTab)
		(typeof(Friend), "m_tab_list", 3),
		// a tab set: the summoners ranking list has its open and closed rankings' tabs (RankingListTabType)
		(typeof(TabController), "TabList", 2),
		// one background per name of Opening.m_bg_name_list (Opening.cs:176..260 use indices 0..3)
		(typeof(Opening), "m_bg_list", 4),
		// a quest's time ranking's two tabs, global and friends (FieldRankingPopUpInfo.eRankingTabType: tab i is Min + i)
		(typeof(FieldRankingPopUpInfo), "m_tab_list", 2),
		// the shop's three top buttons, in Shop.eTopButton's order (crystal, item, hero box)
		(typeof(Shop), "m_top_buttons", 3),
		// the battle's three treasure icons (PanelBattleInfo.Awake)
		(typeof(PanelBattleInfo), "objTreasure", 3),
		// the battle's mana icons, one to eight (PanelBattleInfo.GetManaPosition)
		(typeof(PanelBattleInfo), "transManaNull", 8),
		// a direction marker's three icons: unit, boss, goal (StatusDirection.Initialize)
		(typeof(StatusDirection), "objPositionIcon", 3),
		(typeof(StatusDirection), "transPositionDir", 3),
		// the three set voice messages (InterfaceManager.RefreshVoiceList)
		(typeof(InterfaceManager), "transVoiceList", 3),
		// a unit cut-in's two texts: the comment and the player's name (CutInUnit.setInfoType)
		(typeof(CutInUnit), "lbText", 2),
		// its seven rarity stars, hidden from the hero's star count on (CutInUnit.setUnitInfo)
		(typeof(CutInUnit), "objRarityStar", 7),
		// the lose panel's four players' places, infos and their texts and marks (PanelStageLose.InitParam, InitUnit)
		(typeof(PanelStageLose), "transMultiUnit", 4),
		(typeof(PanelStageLose), "objMultiInfo", 4),
		(typeof(PanelStageLose), "lblMultiInfo", 4),
		(typeof(PanelStageLose), "sprMultiInfo", 4),
		// the stage clear's two rankings: attack and support (PanelSectionResult.eResultType)
		(typeof(PanelStageClear), "resultData", 2),
		// the evolution's pictures, before and after: UnitEvolutionInfo.Refresh and RefreshAfterHero use [1], the after one
		(typeof(UnitEvolutionInfo), "m_BaseIcon", 2),
		(typeof(UnitEvolutionInfo), "m_BaseIconRoot", 2),
		// the evolution event's picture and its two model places (EvolEvent.Awake: m_Texture[0], setUnitModel(0) and (1))
		(typeof(EvolEvent), "m_Texture", 1),
		(typeof(EvolEvent), "m_CharacterRoot", 2),
		(typeof(EvolEvent), "m_CharacterAnim", 2),
		// the hero detail's lock buttons and their roots, one per UnitDetailWindowController.eRootType (CharOnly, CharDetail)
		(typeof(UnitDetailWindowController), "m_LockButton", 2),
		(typeof(UnitDetailWindowController), "m_LockButtonRoot", 2),
		// its pictures' two places, the detail's and the event's (UnitDetailWindowController.InitResources), a picture each
		(typeof(UnitDetailWindowController), "m_UnitTextureRoot", 2),
		(typeof(UnitDetailWindowController), "m_UnitTexture", 2),
		// a lobby's four places, one per room_user_no (LobbyManager.Awake: m_player_list[i].Init(i + 1, ..); LobbyRandomManager.Start the same, and it starts when all four are in)
		(typeof(LobbyManager), "m_player_list", 4),
		(typeof(LobbyRandomManager), "m_player_list", 4),
		// the battle's status panel: a colour and a name per player of the room (PanelUserStatus.UpdateUserStatus)
		(typeof(PanelUserStatus), "sprUser", 4),
		(typeof(PanelUserStatus), "lblName", 4),
		// the players' view's four entries, one per player of the room (BattleUserView.Start)
		(typeof(BattleUserView), "m_user_list", 4),
		// the guild search's and edit's three play times and three policies (GuildSearchInfo.OnClickSearch, GuildEditInfo.GuildEditProcess read [0]..[2])
		(typeof(GuildSearchInfo), "m_playtime", 3), (typeof(GuildSearchInfo), "m_guild_policy", 3),
		(typeof(GuildEditInfo), "m_playtime", 3), (typeof(GuildEditInfo), "m_guild_policy", 3),
		// the guild's two request lists' tabs: requests and invitations (GuildJoinedEditPopUpInfo.eGuildTabType,
		// GuildMemberJoinedEditPopUpInfo.eGuildMemberJoinedTabType)
		(typeof(GuildJoinedEditPopUpInfo), "m_tab_list", 2),
		(typeof(GuildMemberJoinedEditPopUpInfo), "m_tab_list", 2),
		// the present box's two tabs, the box and its history (PresentController.ePresentTab)
		(typeof(PresentController), "m_PresentTabList", 2),
		// the merge event's three outcomes, by merg_result_id (UnitMergeEventController.OnActiveResultEffect), and its skill
		// level-ups, from level 2 to the skills' highest, 5 (OnActiveSkillLvUp: m_SkillLvUpArr[skill_level - 2]; OnActiveSkillEmblem)
		(typeof(UnitMergeEventController), "m_SuccessArr", 3),
		(typeof(UnitMergeEventController), "m_SkillLvUpArr", 4),
		(typeof(UnitMergeEventController), "m_SkillAwakeEmblemArr", 4),
	};

	// Script field on the object at "Parent/Name" -> the size of its array there, where that prefab's size is not the script's usual one.
	static readonly (Type script, string field, string path, int size)[] PathArrayTable =
	{
		// the summoners ranking detail's three tabs (RankingDetailView, PopupTabType)
		(typeof(TabController), "TabList", "RankingDetailPopup(Clone)/tabController", 3),
	};

	// the summoners ranking list's two tabs (RankingListView.TabController) and its detail's three (RankingDetailView.tabController; the
	// hero detail's two tabs are named alike)
	static readonly string[] RankingTabs = ["TabController/TabList[0]", "TabController/TabList[1]", .. Enumerable.Range(0, 3).Select(i => "tabController/TabList[" + i + "]")];

	// Script field -> the names of its array's elements (or of its object), where the code reads them.
	static readonly (Type script, string field, string[] names)[] ArrayNamesTable =
	{
		// the footer's entries are named after the scenes they open, in TutorialFooterBtnController.FooterType's order
		(typeof(FooterController), "m_FooterMenu", new[] { SceneDefine.SceneHome, SceneDefine.SceneFieldTop, SceneDefine.SceneUnitMenu, SceneDefine.SceneGacha, SceneDefine.SceneShop, SceneDefine.SceneUserMenu }),
		// the user menu's buttons are named after the scenes they open (UnitMenu.OnClickButton changes to sender.name)
		(typeof(UnitMenu), "m_Button", new[] { SceneDefine.SceneFriend, SceneDefine.SceneProfile, SceneDefine.SceneOption,
			SceneDefine.SceneItemCatalog, SceneDefine.SceneUserPassword, SceneDefine.SceneHelp, SceneDefine.SceneCredit, SceneDefine.SceneSupport }),
		// the stage detail's start buttons, in StageDetailInfo.eButtonType's order: OnClickStart tells them by name
		(typeof(StageDetailInfo), "m_buttons", new[] { "StartButtonSingle", "StartButtonMulti", "StartButtonRoomMake", "StartButtonIdLobbyEnter", "StartButtonChallengeRoomMake", "StartButtonChallengeRandom" }),
		// Home's shop icon is named after the scene it opens (HomeMenuController.OnClickIcon changes to sender.name)
		(typeof(HomeMenuController), "m_objShop", new[] { SceneDefine.SceneShop }),
	};

	// Script -> its serialized fields that the scene leaves unset, where the code fills them at run time or counts on their being unset.
	static readonly (Type script, string[] fields)[] UnsetFieldsTable =
	{
		// the guild screen's panels and popups: each one's Create sets its field of GuildTop, and GuildTop.InitSetting
		// creates the top display only while m_guild_top_disp is unset
		(typeof(GuildTop), new[] { "m_guild_top_disp", "m_profile", "m_initial_menu", "m_create_pop", "m_edit", "m_master_change", "m_member_manage",
			"m_guild_menu", "m_member_list", "m_scout", "m_confirm_pop", "m_join_invitaion_edit", "m_member_join_invitaion_edit", "m_search", "m_search_result", "m_friend_profile" }),
		// a unit's slot, gauges, flag and the units it heals, targets and throws: set by PlayerManager, UnitController.Initialize and its states
		(typeof(UnitController), new[] { "mySlot", "healUnit", "targetUnit", "throwingUnit", "gauge", "gaugeSlot", "curFlag" }),
		// Home's banner: HomeController.Start sets it to the HomeBanner it creates (HomeBannerController.Create)
		(typeof(HomeController), new[] { "m_BannerController" }),
		// the mission list's chosen row: MissionCatalogDialog.DispDetail sets it to the row that a click opens
		(typeof(MissionCatalogDialog), new[] { "m_MissionInfo" }),
		// the unit set on a flag (FlagController.Initialize clears it; PlayerManager sets it)
		(typeof(FlagController), new[] { "controller" }),
		// the stage detail's screen: the one that opens it sets its field (FieldStage, FieldTop, Friend, GuildMemberListInfo), and
		// StageDetailSelectDeck.GetRanking puts the ranking popup on the panel of the last one set
		(typeof(StageDetailInfo), new[] { "m_field_stage", "m_field_top", "m_friend", "m_guild" }),
		// a friend row's screen: Friend and GuildMemberListInfo set the one that made it
		(typeof(FriendListInfo), new[] { "m_friend", "m_guild" }),
		// a checkbox's radio group: a checkbox is a radio button (that a click does not uncheck, UICheckbox.isChecked) only
		// where its prefab gives the group, as the rows of the tabs below do; the guild search's and edit's play times uncheck
		(typeof(UICheckbox), new[] { "radioButtonRoot" }),
		// a tween's receiver: the code that plays a tween sets it (UITweener.Begin clears it); a placeholder receiver would be a
		// child of the tweened object, and FieldStage builds a mode's stage grid, which slides in by its tween, only while it has none
		(typeof(UITweener), new[] { "eventReceiver" }),
	};

	// Script field on the object at "Parent/Name" -> the value its prefab gives it, where the code counts on the value.
	static readonly (Type script, string field, string path, object value)[] FieldValueTable =
	[
		// the summoners ranking list's tabs, in RankingListView's TabController: open rankings first, then the closed ones
		(typeof(TabSpriteController), "TabType", "TabController/TabList[0]", (int)RENLELIA.Sequence.SummonersRanking.RankingListTabType.Open),
		(typeof(TabSpriteController), "TabType", "TabController/TabList[1]", (int)RENLELIA.Sequence.SummonersRanking.RankingListTabType.Close),
		// the ranking detail's tabs, in PopupTabType's order, the users' tab checked first (RankingDetailController.setup opens it)
		.. Enumerable.Range(0, 3).SelectMany(i => new (Type, string, string, object)[] {
			(typeof(TabSpriteController), "TabType", "tabController/TabList[" + i + "]", i),
			(typeof(UICheckbox), "startsChecked", "tabController/TabList[" + i + "]", i == (int)RENLELIA.Sequence.SummonersRanking.PopupTabType.User) }),
		// the summoners ranking's tabs are a radio group under their tab controller, whose FixedUpdate follows the checked one; a
		// change tells the popup's OnClickActivateTab (RankingListController, RankingDetailController), which reads its ActiveTab
		.. RankingTabs.SelectMany(tab => new (Type, string, string, object)[] {
			(typeof(UICheckbox), "radioButtonRoot", tab, (Func<Component, object>)(c => c.transform.parent)),
			(typeof(UICheckbox), "eventReceiver", tab, (Func<Component, object>)(c => c.transform.parent.parent.gameObject)),
			(typeof(UICheckbox), "functionName", tab, "OnClickActivateTab") }),
		// a quest's time ranking's tabs are a radio group that tells FieldRankingPopUpInfo.OnClickActivateTab of a change; the global
		// one starts checked (FieldRankingPopUpInfo.Create loads it)
		.. new[] { 0, 1 }.SelectMany(i => new (Type, string, string, object)[] {
			(typeof(UICheckbox), "radioButtonRoot", "FieldRankingPopUp(Clone)/m_tab_list[" + i + "]", (Func<Component, object>)(c => c.transform.parent)),
			(typeof(UICheckbox), "eventReceiver", "FieldRankingPopUp(Clone)/m_tab_list[" + i + "]", (Func<Component, object>)(c => c.transform.parent.gameObject)),
			(typeof(UICheckbox), "functionName", "FieldRankingPopUp(Clone)/m_tab_list[" + i + "]", "OnClickActivateTab"),
			(typeof(UICheckbox), "startsChecked", "FieldRankingPopUp(Clone)/m_tab_list[" + i + "]", i == 0) }),
		// the friend list's tabs (Friend.m_tab_list: the list, the applications, the search) are a radio group that
		// tells Friend.OnClickActivateTab of a change; the list's starts checked
		.. new[] { 0, 1, 2 }.SelectMany(i => new (Type, string, string, object)[] {
			(typeof(UICheckbox), "radioButtonRoot", "InMenuObject/m_tab_list[" + i + "]", (Func<Component, object>)(c => c.transform.parent)),
			(typeof(UICheckbox), "eventReceiver", "InMenuObject/m_tab_list[" + i + "]", (Func<Component, object>)(c => c.transform.parent.gameObject)),
			(typeof(UICheckbox), "functionName", "InMenuObject/m_tab_list[" + i + "]", "OnClickActivateTab"),
			(typeof(UICheckbox), "startsChecked", "InMenuObject/m_tab_list[" + i + "]", i == 0) }),
		// the catalog bonus's tabs are a radio group that tells UnitCatalogBonusController.OnClickActivateBonusTab of a change
		.. new[] { "Tab/Bonus", "Tab/Log" }.SelectMany(path => new (Type, string, string, object)[] {
			(typeof(UICheckbox), "radioButtonRoot", path, (Func<Component, object>)(c => c.transform.parent)),
			(typeof(UICheckbox), "eventReceiver", path, (Func<Component, object>)(c => c.transform.parent.parent.gameObject)),
			(typeof(UICheckbox), "functionName", path, "OnClickActivateBonusTab"),
			(typeof(UICheckbox), "startsChecked", path, path == "Tab/Bonus") }),
		// the present box's tabs are a radio group that tells PresentController.OnClickActivateBonusTab of a change; the box's starts checked
		.. new[] { 0, 1 }.SelectMany(i => new (Type, string, string, object)[] {
			(typeof(UICheckbox), "radioButtonRoot", "PresentRoot(Clone)/m_PresentTabList[" + i + "]", (Func<Component, object>)(c => c.transform.parent)),
			(typeof(UICheckbox), "eventReceiver", "PresentRoot(Clone)/m_PresentTabList[" + i + "]", (Func<Component, object>)(c => c.transform.parent.gameObject)),
			(typeof(UICheckbox), "functionName", "PresentRoot(Clone)/m_PresentTabList[" + i + "]", "OnClickActivateBonusTab"),
			(typeof(UICheckbox), "startsChecked", "PresentRoot(Clone)/m_PresentTabList[" + i + "]", i == 0) }),
		// the mission list's tabs (MissionCatalogDialog.eMissionTab: normal, event) are a radio group under their tab controller,
		// whose FixedUpdate follows the checked one and whose index MissionCatalogDialog.Update reads; the normal one starts checked
		.. new[] { 0, 1 }.SelectMany(i => new (Type, string, string, object)[] {
			(typeof(UICheckbox), "radioButtonRoot", "m_Tab/TabList[" + i + "]", (Func<Component, object>)(c => c.transform.parent)),
			(typeof(UICheckbox), "startsChecked", "m_Tab/TabList[" + i + "]", i == 0) }),
		// the ranking list's second tab starts unchecked: TabController.FixedUpdate moves to the first checked tab
		(typeof(UICheckbox), "startsChecked", "TabController/TabList[1]", false),
		// the guild's request lists' tabs (GuildJoinedEditPopUpInfo: requests, invitations; GuildMemberJoinedEditPopUpInfo:
		// invitations, requests) are radio groups that tell their OnClickActivateTab of a change; the first starts checked
		.. new[] { "GuildJoinedEditPopUpInfo(Clone)", "GuildMemberJoinedEditPopUpInfo(Clone)" }.SelectMany(popup => new[] { 0, 1 }.SelectMany(i => new (Type, string, string, object)[] {
			(typeof(UICheckbox), "radioButtonRoot", popup + "/m_tab_list[" + i + "]", (Func<Component, object>)(c => c.transform.parent)),
			(typeof(UICheckbox), "eventReceiver", popup + "/m_tab_list[" + i + "]", (Func<Component, object>)(c => c.transform.parent.gameObject)),
			(typeof(UICheckbox), "functionName", popup + "/m_tab_list[" + i + "]", "OnClickActivateTab"),
			(typeof(UICheckbox), "startsChecked", popup + "/m_tab_list[" + i + "]", i == 0) })),
		// the guild edit's policies are a radio group that starts unchecked: GuildEditInfo.Setting checks only the
		// guild's own one, GetCheckRadioBtn reads the first checked
		.. new[] { 0, 1, 2 }.SelectMany(i => new (Type, string, string, object)[] {
			(typeof(UICheckbox), "radioButtonRoot", "GuildEditInfo(Clone)/m_guild_policy[" + i + "]", (Func<Component, object>)(c => c.transform.parent)),
			(typeof(UICheckbox), "startsChecked", "GuildEditInfo(Clone)/m_guild_policy[" + i + "]", false) }),
		// the banner hero's collider (HomeBannerUnit.Init aims its message at the HomeBannerUnit) tells OnClickLeftUnit of a tap
		(typeof(UIButtonMessage), "functionName", "HomeIcons(Clone)/m_CharacterColli[" + (int)HomeController.eUnit.LeftUnit + "]", "OnClickLeftUnit"),
		// the length limits of the inputs whose checks read maxChars: a player ID has 9 digits (DataTransition.checkNumber,
		// Friend.checkNumber, GuildScoutInfo, LobbyPopUpInfo.checkNumber), a lobby pass 3 (InputUtil.SupplyNumberLength(.., 3)),
		// a guild name up to 10 characters (GuildCreatePopUpInfo.CheckText; the stand-in's own number)
		(typeof(UIInput), "maxChars", "DataTransition/m_id", 9),
		(typeof(UIInput), "maxChars", "InMenuObject/SearchInput", 9),
		(typeof(UIInput), "maxChars", "GuildScoutInfo(Clone)/m_input_uid", 9),
		(typeof(UIInput), "maxChars", "LobbyPopup(Clone)/m_join_lobby_myid", 9),
		(typeof(UIInput), "maxChars", "LobbyPopup(Clone)/m_join_lobby_pass", 3),
		(typeof(UIInput), "maxChars", "LobbyPopup(Clone)/m_make_lobby_pass", 3),
		(typeof(UIInput), "maxChars", "GuildCreatePopUpInfo(Clone)/m_input_name", 10),
		// the job tabs (UnitJobSelect.s_NameArr) are one radio group: their prefab leaves radioButtonRoot to the
		// `option` of UIApeCheckbox.Awake, which makes it the tabs' parent (UIApeCheckbox.Set unchecks the others)
		.. new[] { "All", "Knight", "Fighter", "Magican", "Archer", "Healer" }.SelectMany(tab => new (Type, string, string, object)[]
			{ (typeof(UIApeCheckbox), "option", "m_unitJobSelect/" + tab, true), (typeof(UIApeCheckbox), "radioButtonRoot", "m_unitJobSelect/" + tab, null) }),
	];

	// Script field -> its object, held inactive by the scene or prefab, where the code shows it itself.
	static readonly (Type script, string field)[] InactiveTable =
	{
		// the result's level-up panel: BattleResultBattlePt shows it (BattleResultLevelUp.Initialize) when the rank goes up
		(typeof(BattleResult), "levelUpPanel"),
	};

	// Script field (null: the tween on the script's own object) -> the method of the script that the tween's
	// OnFinished calls, as the prefab wires it.
	static readonly (Type script, string field, string method)[] TweenTable =
	{
		// "Expected to be wired as the tweener's OnFinished" (MessageWindowController.OnTweenEnd)
		(typeof(MessageWindowController), "m_uiTweener", "OnTweenEnd"),
		// "Expected to be wired as the TweenPosition finish callback" (PictureController.OnTweenPosEnd)
		(typeof(PictureController), null, "OnTweenPosEnd"),
		// the login bonus's opening scale tween shows its campaign panel when it ends (LoginBonusDialog2.OnTweenEndScale)
		(typeof(LoginBonusDialog2), "m_twScale", "OnTweenEndScale"),
	};

	// Script field (a plain class's member after a dot; null: the script's own object) -> the message that the
	// prefab has its UISlider send to the script when the value changes, or its UIButtonMessage send on a press.
	static readonly (Type script, string field, string method)[] MessageTable =
	{
		// the options' volume and push sliders (OptionInfo.OnReleaseBgm .. OnSlidePushStamina have no caller in the code)
		(typeof(OptionInfo), "m_sld_bgm.slider", "OnReleaseBgm"),
		(typeof(OptionInfo), "m_sld_se.slider", "OnReleaseSe"),
		(typeof(OptionInfo), "m_sld_cv.slider", "OnReleaseCv"),
		(typeof(OptionInfo), "m_sld_push_info", "OnSlidePushInfo"),
		(typeof(OptionInfo), "m_sld_push_stamina", "OnSlidePushStamina"),
		// the guild search's and edit's auto-accept switch (GuildSearchInfo.OnSlideAutoAccept, GuildEditInfo.OnSlideAutoAccept have no caller in the code)
		(typeof(GuildSearchInfo), "m_auto_accept_toggle", "OnSlideAutoAccept"),
		(typeof(GuildEditInfo), "m_auto_accept_toggle", "OnSlideAutoAccept"),
		// a hero icon's press starts its hold (UIButtonHoldController.OnPressIcon has no caller in the code)
		(typeof(UIButtonHoldController), null, "OnPressIcon"),
	};

	// Script field -> the member of the object in it that the prefab points at another field's object.
	static readonly (Type script, string field, string member, string source)[] LinkTable =
	{
		// the lobby ID popup's inputs show their text on the labels that LobbyPopUpInfo.checkNumber and SearchIdLobbyCallback read
		(typeof(LobbyPopUpInfo), "m_join_lobby_myid", "label", "m_join_enter_my_id"),
		(typeof(LobbyPopUpInfo), "m_join_lobby_pass", "label", "m_join_enter_pass"),
		// the lobby's chat input shows its text on the label that LobbyManager.OnClickChatEnter sends and UpdateChatText counts
		(typeof(LobbyManager), "m_input", "label", "lblChatText"),
	};

	// Animation clip -> its length in seconds, where the code waits for a scene's animation to end or to play (the clips
	// are not here; the lengths are the stand-in's own).
	static readonly (string clip, float seconds)[] ClipTable =
	{
		// the opening's three parts (Opening.State_0..2 move on when each ends; a click skips the last two)
		("Tutorial_Op1", 10f),
		("Tutorial_Op2", 10f),
		("Tutorial_Op3", 10f),
		// a hero's coming into the battle (CutInUnit.Update ends its cut-in when the clip ends, or sooner for the next one)
		("BattleCutInUnit02", 1.5f),
		// a hero's ready motion (Data/unit.json's motion 1, the bundle Motion/root_ready): Home's banner hero, thrown in, shows
		// its balloon once the motion plays (HomeBannerUnit.UpdateAction waits for it; HomeThrow plays it once, the battle loops it)
		("root_ready", 1f),
	};

	// Animator trigger -> the animation events of the clip it starts (seconds, method, argument), where the code
	// waits for them (the clips are not here; the times are the stand-in's own).
	static readonly (string trigger, (float, string, string)[] events)[] AnimatorEventTable =
	{
		// the magical gauge: MagicalMeter.StartGaugeAnime sets "GaugeAni" and waits in OnAniComplete for the
		// clip's start ("firstSE"), its gauge part ("gaugeAni": the bar fills) and its end ("end": the draw goes on)
		("GaugeAni", new[] { (0f, "OnAniComplete", "firstSE"), (0.5f, "OnAniComplete", "gaugeAni"), (3f, "OnAniComplete", "end") }),
	};

	public static int Main(string[] args)
	{
		string server = null;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--server") server = args[i + 1];
		}
		StandInServer host = null;
		if (server == null)
		{
			host = StandInServer.Start();
			server = host.Url;
		}
		Boot(server);
		Run(Console.In, Console.Out);
		host?.Dispose();
		return 0;
	}

	/// <summary>Points the game at the server, registers the scene table and loads the first scene.</summary>
	public static void Boot(string server)
	{
		WebAPIConfig.ChangeWebAccess(server);
		ResourceConfig.ChangeResourceAccess(server);
		WebAPIConfig.ChangeRedirectAccess(server);
		Assembly game = typeof(SceneDefine).Assembly;
		foreach (var (scene, scripts) in SceneTable)
		{
			Type[] types = scripts.Split(' ').Select(game.GetType).ToArray();
			// a scene that loads inside Menu has the root object that SceneLoader looks for to unload it; the
			// gacha's event scenes, which the code loads over it itself, are named after themselves
			// (GachaSceneController.UpdateLotGachaEvent finds "LotGachaEvent", UpdateGetEvent "GetEvent2")
			string root = SceneDefine.IsMenuScene(scene) && !EventScenes.Contains(scene) ? SceneDefine.InnerSceneMenuRoot : scene;
			if (types[0] != null) Host.RegisterScene(scene, root, types[0], types.Skip(1).ToArray());
		}
		foreach (var (path, script) in PrefabTable) Host.RegisterPrefab(path, script);
		foreach (var (path, script, layer, size) in ColliderTable) { Host.RegisterPrefab(path, script); Host.RegisterCollider(path, layer, size); }
		foreach (var (script, field) in InactiveTable) Host.RegisterInactive(script, field);
		foreach (var (script, layer) in LayerTable) Host.RegisterLayer(script, layer);
		foreach (var (script, field, on, size, layers) in CameraTable) Host.RegisterCamera(script, field, on, size, layers);
		foreach (var (script, child, part) in PartsTable) Host.RegisterPart(script, child, part);
		foreach (var (script, absent) in AbsentTable) Host.RegisterAbsent(script, absent);
		foreach (var (script, field, size) in ArrayTable) Host.RegisterArraySize(script, field, size);
		foreach (var (script, field, path, size) in PathArrayTable) Host.RegisterArraySize(script, field, size, path);
		foreach (var (script, field, names) in ArrayNamesTable) Host.RegisterArrayNames(script, field, names);
		foreach (var (script, fields) in UnsetFieldsTable) Host.RegisterUnsetFields(script, fields);
		foreach (var (script, field, path, value) in FieldValueTable) Host.RegisterFieldValue(script, field, path, value);
		foreach (var (script, field, member, source) in LinkTable) Host.RegisterLink(script, field, member, source);
		foreach (var (clip, seconds) in ClipTable) Host.RegisterClipLength(clip, seconds);
		foreach (var (trigger, events) in AnimatorEventTable) Host.RegisterAnimatorEvents(trigger, events);
		Application.LoadLevel(SceneDefine.SceneAppInit);
	}

	/// <summary>Reads the typed commands one a line; prints the screen when the input ends.</summary>
	public static void Run(TextReader input, TextWriter output)
	{
		Host.Output = line => output.WriteLine(line);
		string line;
		while ((line = input.ReadLine()) != null)
		{
			if (!Command(line.Trim(), output)) return;
		}
		output.Write(Screen());
	}

	/// <summary>Runs one command; false on quit.</summary>
	public static bool Command(string line, TextWriter output)
	{
		string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		switch (words[0])
		{
		case "quit":
			return false;
		case "frames":
			for (int i = int.Parse(words[1]); i > 0; i--) Frame();
			break;
		case "wait":
			// Counted in frames of the fixed step, so that a paused game (timeScale 0) still comes back.
			for (int i = (int)(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture) * 30); i > 0; i--) Frame();
			break;
		case "click":
			{
				string method = words.Length > 2 ? words[2] : "OnClick";
				// PATH#N: the Nth of the objects at PATH (a list's entries share one name), in the order they were made
				GameObject[] targets = words[1].LastIndexOf('#') > 0 ? new[] { Nth(words[1]) }.Where(go => go != null).ToArray() : FindAll(words[1]);
				// a scene's button that no script field names (UnitMenuSceneController.OnClickButton reads the
				// sender's name): the placeholder standing for the scene gives it as a blank child
				if (targets.Length == 0 && BlankChild(words[1]) is GameObject blank) targets = new[] { blank };
				if (targets.Length == 0) { output.WriteLine("no active object " + words[1]); break; }
				// of objects of the same name, the one whose own script takes the click
				GameObject target = targets.FirstOrDefault(go => Handles(go, method)) ?? targets[0];
				if (Disabled(target, words[1], output)) break;
				Click(target, method);
				Frame();
			}
			break;
		case "type":
			{
				GameObject target = Find(words[1]);
				UIInput input = target != null ? target.GetComponent<UIInput>() : null;
				if (input == null) { output.WriteLine("no input " + words[1]); break; }
				// as a finger types: the input selected, what it holds deleted and the text typed (its length limit
				// applies, its label shows it), a frame with the input selected, then Enter, which submits and deselects
				target.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
				target.SendMessage("OnInput", new string('\b', input.text.Length) + (words.Length > 2 ? words[2] : ""), SendMessageOptions.DontRequireReceiver);
				Frame();
				target.SendMessage("OnInput", "\n", SendMessageOptions.DontRequireReceiver);
				Frame();
			}
			break;
		case "press":
			{
				GameObject target = Find(words[1]);
				if (target == null) { output.WriteLine("no active object " + words[1]); break; }
				if (Disabled(target, words[1], output)) break;
				// a long press: the finger on the object, held for S seconds of game time, then lifted
				UICamera.hoveredObject = target;
				target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				for (int i = (int)(float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture) * 30); i > 0; i--) Frame();
				target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				UICamera.hoveredObject = null;
				Frame();
			}
			break;
		case "slide":
			{
				GameObject target = Find(words[1]);
				UISlider slider = target != null ? target.GetComponent<UISlider>() : null;
				if (slider == null) { output.WriteLine("no slider " + words[1]); break; }
				slider.sliderValue = float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture);
				Frame();
			}
			break;
		case "pause":
		case "resume":
			Host.Pause(words[0] == "pause");
			Frame();
			break;
		case "screen":
			output.Write(Screen());
			break;
		case "drag":
			Drag(words[1], words.Length > 2 ? words[2] : "", output);
			break;
		default:
			output.WriteLine("unknown command " + words[0]);
			break;
		}
		return true;
	}

	/// <summary>One frame. Frames run faster than real time, but the server answers in real time: while a
	/// web API request, a download or an asset bundle load (with the cache it writes on a worker thread) is on
	/// its way, or while the battle socket is open (its packets are parsed on a worker thread), a little real time
	/// passes with each frame, as on a device.</summary>
	static void Frame()
	{
		Wire();
		Host.Frame();
		ResourceManager resources = UnityEngine.Object.FindObjectOfType<ResourceManager>();
		NetworkManager network = UnityEngine.Object.FindObjectOfType<NetworkManager>();
		if (Host.Loading || UnityEngine.Object.FindObjectsOfType<WebAPIRequest>().Length > 0 || UnityEngine.Object.FindObjectsOfType<ResourceLoader>().Length > 0
			|| (resources != null && resources.IsDataRequest()) || (network != null && network.IsOpenSocket())) Thread.Sleep(10);
	}

	static readonly HashSet<MonoBehaviour> s_wired = new HashSet<MonoBehaviour>();

	/// <summary>The wiring that the missing prefabs hold: the tables' messages, and a script with a
	/// TweenEventReceiver(UITweener) handler is the receiver of the tweens in its own fields, as its prefab sets them.</summary>
	static void Wire()
	{
		foreach (MonoBehaviour script in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			if (!s_wired.Add(script)) continue;
			Type type = script.GetType();
			const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (var (owner, name, method) in TweenTable)
			{
				if (owner == type && (name == null ? script.GetComponent<UITweener>() : type.GetField(name, All).GetValue(script)) is UITweener wired)
				{
					wired.eventReceiver = script.gameObject;
					wired.callWhenFinished = method;
				}
			}
			foreach (var (owner, name, method) in MessageTable)
			{
				if (owner != type) continue;
				object part = script;
				foreach (string member in (name ?? "").Split('.', StringSplitOptions.RemoveEmptyEntries)) part = part.GetType().GetField(member, All).GetValue(part);
				if (part is GameObject holder) part = holder.GetComponent<UISlider>();
				if (part is UISlider slider)
				{
					slider.eventReceiver = script.gameObject;
					slider.functionName = method;
				}
				else
				{
					UIButtonMessage message = script.gameObject.AddComponent<UIButtonMessage>();
					message.trigger = UIButtonMessage.Trigger.OnPress;
					message.functionName = method;
				}
			}
			// a base class's private handler too (CommonDialog's is SystemDialog's)
			bool receiver = false;
			for (Type t = type; t != null && !receiver; t = t.BaseType)
			{
				receiver = t.GetMethod("TweenEventReceiver", All | BindingFlags.DeclaredOnly, null, new[] { typeof(UITweener) }, null) != null;
			}
			if (!receiver) continue;
			for (; type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(All | BindingFlags.DeclaredOnly))
				{
					if (field.GetValue(script) is UITweener tween && string.IsNullOrEmpty(tween.callWhenFinished))
					{
						tween.eventReceiver = script.gameObject;
						tween.callWhenFinished = "TweenEventReceiver";
					}
				}
			}
		}
		s_wired.RemoveWhere(script => script == null);
	}

	/// <summary>Sends METHOD to the clicked object; where none of its scripts has it, to the nearest parent
	/// that does, with the clicked object, as a UIButtonMessage aimed at that parent sends it.</summary>
	static void Click(GameObject target, string method)
	{
		for (Transform t = target.transform; t != null; t = t.parent)
		{
			if (!Handles(t.gameObject, method)) continue;
			if (t == target.transform) target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
			else t.gameObject.SendMessage(method, target, SendMessageOptions.DontRequireReceiver);
			return;
		}
	}

	/// <summary>A disabled button or collider takes no touch: says so.</summary>
	static bool Disabled(GameObject target, string path, TextWriter output)
	{
		bool disabled = target.GetComponents<UIButton>().Any(b => !b.isEnabled) || target.GetComponents<Collider>().Any(c => !c.enabled);
		if (disabled) output.WriteLine("disabled " + path);
		return disabled;
	}

	static bool Handles(GameObject go, string method)
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		// a base class's private handler too, as SendMessage finds it
		return go.GetComponents<MonoBehaviour>().Any(c =>
		{
			for (Type type = c.GetType(); type != null; type = type.BaseType)
			{
				if (type.GetMethod(method, All | BindingFlags.DeclaredOnly) != null) return true;
			}
			return false;
		});
	}

	/// <summary>The active object at PATH: a name, or Parent/Child.</summary>
	public static GameObject Find(string path)
	{
		return FindAll(path).FirstOrDefault();
	}

	/// <summary>The child at PATH of an active placeholder (a missing scene or prefab), which gives a blank
	/// child for a name it lacks, as Transform.Find does.</summary>
	static GameObject BlankChild(string path)
	{
		int slash = path.LastIndexOf('/');
		GameObject parent = slash > 0 ? Find(path.Substring(0, slash)) ?? BlankChild(path.Substring(0, slash)) : null;
		Transform child = parent != null ? parent.transform.Find(path.Substring(slash + 1)) : null;
		return child != null && child.gameObject.activeInHierarchy ? child.gameObject : null;
	}

	static GameObject[] FindAll(string path)
	{
		string[] parts = path.Split('/');
		return UnityEngine.Object.FindObjectsOfType<GameObject>().Where(go =>
		{
			if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) return false;
			Transform t = go.transform;
			int i = parts.Length - 2;
			for (; i >= 0 && t.parent != null && t.parent.name == parts[i]; i--) t = t.parent;
			return i < 0;
		}).ToArray();
	}

	/// <summary>The scene name, the active labels' texts and the objects that take clicks.</summary>
	public static string Screen()
	{
		var sb = new StringBuilder();
		sb.AppendLine("scene " + Application.loadedLevelName);
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
		{
			if (label.gameObject.activeInHierarchy && !string.IsNullOrEmpty(label.text))
				sb.AppendLine("label " + Path(label.transform) + ": " + label.text);
		}
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
		{
			if (!go.activeInHierarchy) continue;
			foreach (string method in ClickMethods(go)) sb.AppendLine("click " + Path(go.transform) + " " + method);
		}
		return sb.ToString();
	}

	/// <summary>The methods a button wired to this object would send: OnClick (a UIButtonMessage passes it on) and the OnClickX handlers.</summary>
	static IEnumerable<string> ClickMethods(GameObject go)
	{
		var methods = new SortedSet<string>();
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is UIButtonMessage) methods.Add("OnClick");
			for (Type type = c.GetType(); type != null && type.Assembly == typeof(SceneDefine).Assembly; type = type.BaseType)
			{
				foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name.StartsWith("OnClick") && m.GetParameters().Length == 0) methods.Add(m.Name);
				}
			}
		}
		return methods;
	}

	static string Path(Transform t)
	{
		string path = t.name;
		for (t = t.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}

	/// <summary>Presses the object at PATH (PATH#N: the Nth of that name) with the finger, moves over some frames
	/// to where TARGET is on the screen (through the camera that shows its layer), holds there and releases
	/// (early, where TARGET is no longer shown).</summary>
	static void Drag(string path, string target, TextWriter output)
	{
		GameObject from = Nth(path), to = Nth(target);
		if (from == null || to == null || OnScreen(from) == null) { output.WriteLine("no active object " + (from == null ? path : target)); return; }
		Vector3 start = OnScreen(from).Value;
		Host.mousePosition = start;
		Host.SetMouseButton(0, true);
		Frame();
		const int Moves = 10, Holds = 10;
		for (int i = 1; i <= Moves + Holds && OnScreen(to) is Vector3 end; i++)
		{
			Host.mousePosition = start + (end - start) * Math.Min(1f, i / (float)Moves);
			Frame();
		}
		Host.SetMouseButton(0, false);
		Frame();
	}

	static GameObject Nth(string path)
	{
		int hash = path.LastIndexOf('#');
		if (hash <= 0) return Find(path);
		// a number that does not fit (PATH#2/CHILD, PATH#0, a negative one) finds nothing, which the command reports
		return int.TryParse(path.Substring(hash + 1), out int n) && n > 0 ? FindAll(path.Substring(0, hash)).Skip(n - 1).FirstOrDefault() : null;
	}

	// where the object is on the screen, through the camera that shows its layer (none: the object or its camera is gone)
	static Vector3? OnScreen(GameObject go)
	{
		Camera camera = go ? Camera.allCameras.FirstOrDefault(c => c.cullingMask != -1 && (c.cullingMask & (1 << go.layer)) != 0) : null;
		Vector3? p = camera?.WorldToScreenPoint(go.transform.position);
		return p.HasValue ? new Vector3(p.Value.x, p.Value.y, 0f) : null;
	}
}

