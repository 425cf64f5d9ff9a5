using Xunit;

/// <summary>The field's jobs: the first area's guide for a new user, the area that opens its quests by clears and its
/// difficulty modes with their complete rewards, a first clear's animation in an area open from the start, the special areas' multiplayer page with
/// the challenge area's guide, and the lead to the sham battle.</summary>
public class FieldJobTests
{
	// the data set's sixth account: past the tutorial, the first quest not played, led to the sham battle; the title
	// sends it to the field's areas (the route to Home up to the login)
	static readonly string[] ToLedUsersAreas = PlayerRun.ToHome("100000006", "lead600pass").TakeWhile(c => c != "click LoginBonusDialog2(Clone) OnClickClose").ToArray();

	static readonly string[] ToTheResultsStages =
	[
		"click BattleResult/btnTouchScreen OnClickReturn",
		"frames 300",
		"click BattleResult/btnTouchScreen OnClickReturn",
		"frames 300",
	];

	[Fact]
	public void ANewUserPlaysTheFirstQuestFromTheFirstAreasGuide()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. ToLedUsersAreas,
			"click AreaBtn(Clone)",
			"frames 300",
			"screen",
			.. TutorialJobTests.NextMessage,
			"screen",
			"click m_scroll_grid/QuestBattleInfo_new(Clone)#2",
			"frames 100",
			"screen",
			.. TutorialJobTests.NextMessage,
			"click StageDetailPopup(Clone)/StartButtonSingle OnClickStart",
			"frames 1900",
			.. ToTheResultsStages,
			// its next quest, 草原の奥, at the top of the stages
			"click m_scroll_grid/QuestBattleInfo_new(Clone)",
			"frames 100",
			"click StageDetailPopup(Clone)/StartButtonSingle OnClickStart",
			"frames 1900",
			.. ToTheResultsStages]).Replace("\r", "");
		// はじまりの草原 plays drama 913 (FieldStageLeadFirstStageDramaPlayer): the stages show when its first message
		// waits for the stage, its second points at the detail's start
		Assert.Contains("scene: FieldArea (additive)\nscene: FieldStage (additive)\n", output);
		Assert.Contains("ドラマデータ取得成功 dramaID=" + DramaDefine.DramaID_SoloStage_Lead_FirstStage + "\n", output);
		string guide = output.Substring(output.IndexOf("m_labelMessage: ここがはじまりの草原です。"));
		Assert.Contains("InMenuObject/m_scroll_grid/QuestBattleInfo_new(Clone)/m_quest_name: 草原の入口", guide);
		Assert.Contains("m_labelMessage: ステージの詳細です。", guide);
		Assert.Contains("scene: Battle\n", guide);
		Assert.Contains("scene: BattleResult\n", guide);
		Assert.True(server.User(100000006).IsPlayedFirstQuest());
		// 草原の奥 is played after it
		Assert.Equal(1, server.User(100000006).GetQuestClearInfo(100021, 0).play_count);
	}

	[Fact]
	public void TheLastNormalClearOpensHardAndHardsClearOpensHell()
	{
		using var server = StandInServer.Start();
		string[] play =
		[
			"frames 100",
			"click StageDetailPopup(Clone)/StartButtonSingle OnClickStart",
			"frames 1900",
			// the result's boxes shown between its two returns
			.. ToTheResultsStages[..2],
			"screen",
			.. ToTheResultsStages[2..],
			// the dialog that tells of the mode that opened
			"screen",
			"click SystemDialog(Clone) OnClickOk",
			"frames 60",
			"click InMenuObject OnClickModeChange",
			// a tap while the popup still opens is let go
			"frames 5",
			"click ModeBtn(Clone)#2 ModeBtnCallback",
			"frames 55",
		];
		int money = server.User(100000001).virtual_money;
		string output = PlayerRun.Run(server, [.. QuestsJobTests.ToHome,
			"click FooterController/FieldTop OnClickFooter",
			"frames 200",
			"click InMenuObject OnClickNormalArea",
			"frames 200",
			"click AreaBtn(Clone)#3",
			"frames 300",
			"screen",
			"click InMenuObject OnClickModeChange",
			"frames 60",
			"click ModeBtn(Clone)#2 ModeBtnCallback",
			"click ModePopUp(Clone) OnClickClose",
			"frames 60",
			// 風の谷の奥, the Normal chain's last
			"click m_scroll_grid/QuestBattleInfo_new(Clone)#2",
			.. play,
			"click ModeBtn(Clone)#3 ModeBtnCallback",
			"click ModeBtn(Clone)#2 ModeBtnCallback",
			"frames 200",
			"screen",
			"click m_hard_scroll_grid/QuestBattleInfo_new(Clone)",
			.. play,
			"click ModeBtn(Clone)#3 ModeBtnCallback",
			"frames 200",
			"screen"]).Replace("\r", "");
		// 風の谷 (quest_open_type 1): its Normal stages as the first account's clear opened them, Hard locked in the popup
		string before = output.Substring(0, output.IndexOf("scene: Battle\n"));
		Assert.Contains("FieldStageDispInfo(Clone)/m_area_name: 風の谷", before);
		Assert.Contains("disabled ModeBtn(Clone)#2", before);
		// 風の谷の奥's clear opens Hard (its dialog): the popup's Hard takes the click and its stage is listed
		string hard = output.Substring(output.IndexOf("scene: Battle\n"), output.LastIndexOf("scene: Battle\n") - output.IndexOf("scene: Battle\n"));
		Assert.Contains("SystemDialog(Clone)/labelMessage: ハードモードが開放されました。", hard);
		// its clear takes its one box (300 gold), the last: the result shows the quest's complete reward, 2000 gold
		Assert.Contains("BattleResultRewardBox(Clone)/label: 2000\n", hard);
		Assert.DoesNotContain("disabled ModeBtn(Clone)#2", hard);
		Assert.Contains("InMenuObject/m_hard_scroll_grid/QuestBattleInfo_new(Clone)/m_quest_name: 嵐の谷", hard);
		Assert.Contains("disabled ModeBtn(Clone)#3", hard);
		// 嵐の谷's clear opens Hell, and its stage
		string hell = output.Substring(output.LastIndexOf("scene: Battle\n"));
		Assert.DoesNotContain("disabled ModeBtn(Clone)#3", hell);
		Assert.Contains("InMenuObject/m_hell_scroll_grid/QuestBattleInfo_new(Clone)/m_quest_name: 竜巻の谷", hell);
		// the account holds both quests' box and complete reward
		Assert.Equal(money + 2 * (300 + 2000), server.User(100000001).virtual_money);
	}

	[Fact]
	public void TheTowersFirstClearPlaysTheFirstClearAnimation()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. QuestsJobTests.ToHome,
			.. SpecialAreaJobTests.ToSoloAreas,
			"click AreaBannerInfo(Clone) AreaBannerCallback",
			"frames 300",
			"click m_scroll_grid/QuestBattleInfo_new(Clone)",
			"frames 200",
			"click StageDetailPopup(Clone)/StartButtonSingle OnClickStart",
			"frames 1200",
			// 試練の塔 一階's six slimes take the goal: a continue, and the last slime ends the wave
			"click BattleStageLose(Clone) OnClickOK",
			"frames 800",
			.. ToTheResultsStages]).Replace("\r", "");
		// the quest, open from the start, had its record (no clears) at its battle's start: its first clear, back on the
		// stages, plays the first-clear animation, whose reward box holds the menu's mask on (FieldStage.UpdateStageAnim)
		string back = output.Substring(output.IndexOf("scene: BattleResult\n"));
		Assert.Contains("scene: FieldStage (additive)\n", back);
		Assert.Contains("warning: SetEnableMask:すでにEnable状態だけど大丈夫？", back.Substring(back.IndexOf("scene: FieldStage (additive)\n")));
		Assert.Equal(1, server.User(100000001).GetQuestClearInfo(300010, 0).clear_count);
	}

	[Fact]
	public void TheMultiplayerPageShowsTheChallengeAreaWithItsGuideThenListsItsAreas()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. QuestsJobTests.ToHome,
			"click FooterController/FieldTop OnClickFooter",
			"frames 200",
			"click InMenuObject OnClickSpecialArea",
			"frames 100",
			"click InMenuObject/PanelPopup/BattleModePopupInfo(Clone)/Multi OnClickBattleMode",
			"frames 300",
			"screen",
			.. TutorialJobTests.NextMessage,
			"frames 100",
			"screen",
			.. TutorialJobTests.NextMessage,
			"click AreaBannerInfo(Clone) AreaBannerCallback",
			"frames 100",
			"screen"]).Replace("\r", "");
		// the first visit: the challenge area alone, with its guide (drama 1004, the Ex bit of first_tutorial_bits)
		Assert.Contains("scene: FieldSpArea (additive)\n", output);
		Assert.Contains("ドラマデータ取得成功 dramaID=" + DramaDefine.DramaID_Ex + "\n", output);
		Assert.Contains("PanelTutorial/AreaBannerInfo(Clone)/m_area_name: 宝の洞窟", output);
		Assert.Contains("m_labelMessage: 宝の洞窟のバナーを押してみるにゃ！", output);
		// its banner opens the treasure popup with its EX campaign, and the page lists the multiplayer areas
		string after = output.Substring(output.LastIndexOf("scene Menu\n"));
		Assert.Contains("PanelTreasureQuest/TreasureQuestPopUp(Clone)/m_labelName: 宝の洞窟", after);
		Assert.Contains("m_scroll/AreaBannerInfo(Clone)/m_area_name: 共闘の広場", after);
		Assert.Contains("m_scroll/AreaBannerInfo(Clone)/m_area_name: 宝の洞窟", after);
		Assert.DoesNotContain("魔王討伐戦", output);
		Assert.NotEqual(0, server.User(100000001).first_tutorial_bits);
	}

	[Fact]
	public void ALedUserPlaysTheShamBattleAndIsLedNoMore()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. ToLedUsersAreas,
			"click FooterController/FieldTop OnClickFooter",
			"frames 200",
			"screen",
			"click LeadMultiDialog(Clone) OnClickPositive",
			"frames 300",
			"screen",
			.. TutorialJobTests.NextMessage,
			"click AreaBannerInfo(Clone) AreaBannerCallback",
			"frames 300",
			.. TutorialJobTests.NextMessage,
			"click m_scroll_grid/QuestBattleInfo_new(Clone)",
			"frames 100",
			.. TutorialJobTests.NextMessage,
			.. TutorialJobTests.NextMessage,
			.. TutorialJobTests.NextMessage,
			.. TutorialJobTests.NextMessage,
			"click StageDetailPopup(Clone)/StartButtonMulti OnClickStart",
			"frames 2200",
			"click BattleResult/btnTouchScreen OnClickReturn",
			"frames 300",
			"screen",
			"click FooterController/FieldTop OnClickFooter",
			"frames 200",
			"screen"]).Replace("\r", "");
		// the field top's lead (LeadMultiDialog) to the special areas, whose drama 1007 shows the sham battle's area alone
		string lead = output.Substring(0, output.IndexOf("scene: Battle\n"));
		Assert.Contains("LeadMultiDialog(Clone)/LabelPositiveBtn: 天空の楽園へ", lead);
		Assert.Contains("ドラマデータ取得成功 dramaID=" + DramaDefine.DramaID_SPField_Lead_ShamBattle + "\n", lead);
		Assert.Contains("PanelTutorial/AreaBannerInfo(Clone)/m_area_name: 魔王討伐戦 初級", lead);
		// its stages with drama 1008, which leads to the random match: the mock lobby fills with CPUs and the battle plays
		Assert.Contains("ドラマデータ取得成功 dramaID=" + DramaDefine.DramaID_SPStage_Lead_ShamBattle + "\n", lead);
		Assert.Contains("scene: BattleRandomLobby\n", lead);
		// played: the result's extension_bit_flg ends the lead, the stages lead on to multiplayer, the field top no more
		string after = output.Substring(output.IndexOf("scene: BattleResult\n"));
		Assert.Contains("LeadMultiDialog(Clone)/LabelPositiveBtn: ホームへ", after);
		Assert.DoesNotContain("天空の楽園へ", after);
		Assert.False(server.User(100000006).IsLeadShamBattle());
	}
}
