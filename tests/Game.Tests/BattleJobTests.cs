using Xunit;

/// <summary>The battle job: a quest's solo battle runs to its end, the result is sent and shown, and the
/// result returns to the stage list with the stamina spent and the reward given.</summary>
public class BattleJobTests
{
	[Fact]
	public void ASoloBattleRunsToItsResultAndBackToTheField()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. QuestsJobTests.ToStageList,
			"click m_scroll_grid/QuestBattleInfo_new(Clone)#2",
			"frames 200",
			"click StageDetailPopup(Clone)/StartButtonSingle OnClickStart",
			"frames 1800",
			"screen",
			// the result's "touch the screen" panel: the battle points, then the reward items, then back
			"click BattleResult/btnTouchScreen OnClickReturn",
			"frames 300",
			"click BattleResult/btnTouchScreen OnClickReturn",
			"frames 300",
			"screen"]).Replace("\r", "");
		// the data set's quest: two slimes that walk their route to the goal (2 of its 5 life); once the wave is
		// over the battle is won, battle_result/execute records the clear and the result scene shows the rank
		Assert.Contains("scene: Battle\n", output);
		Assert.Contains("scene: BattleResult\n", output);
		Assert.Contains("label BattleResult/battlePtPanel/m_rank: 12", output);
		string back = output.Substring(output.LastIndexOf("scene: BattleResult\n"));
		Assert.Contains("scene: FieldStage (additive)", back);
		// the quest's stamina (3 of 20) is spent and its first-clear reward (1 crystal, 50 before) given
		Assert.Contains("m_Header/PlayerStatusInfo(Clone)/m_StpText:   17", back);
		Assert.Contains("m_Header/PlayerStatusInfo(Clone)/m_CrystalText: 51", back);
	}

	// a quest's battle with two heroes dragged onto the map's two flags (mana 3 and 4 of the quest's 8)
	static readonly string[] Fight =
	[
		"click m_scroll_grid/QuestBattleInfo_new(Clone)#2",
		"frames 200",
		"click StageDetailPopup(Clone)/StartButtonSingle OnClickStart",
		"frames 360",
		"drag BattleSlot(Clone)#1 StageFlag/FlagObject(Clone)#1",
		"frames 30",
		"drag BattleSlot(Clone)#2 StageFlag/FlagObject(Clone)#2",
		"frames 1200",
		"screen",
	];

	[Fact]
	public void HeroesDraggedOntoFlagsDefeatTheEnemiesAndTheResultGivesExperienceAndTheFirstClearOnce()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. QuestsJobTests.ToStageList, .. Fight,
			"click BattleResult/btnTouchScreen OnClickReturn",
			"frames 300",
			"click BattleResult/btnTouchScreen OnClickReturn",
			"frames 300",
			"screen",
			.. Fight,
			"click BattleResult OnClickTimeDetail",
			"frames 60",
			"screen",
			"click TimeAttackDetail(Clone) OnClickClose",
			"frames 60",
			"click BattleResult/btnTouchScreen OnClickReturn",
			"frames 300",
			"screen",
			"click FooterController/Home OnClickFooter",
			"frames 300",
			"screen"]).Replace("\r", "");
		string first = output.Substring(0, output.LastIndexOf("scene: Battle\n"));
		string replay = output.Substring(first.Length);
		// the two heroes summoned (each logs its gauge before its slot is set), their bullets kill the slimes (250 hp), the stage is cleared
		Assert.Equal(2, first.Split("mySlot is Null.").Length - 1);
		Assert.Contains("NotifyDeadUnit", first);
		Assert.Contains("scene: BattleResult\n", first);
		// the first clear: 60 of the rank's 100 experience, the first-clear reward (1 crystal)
		Assert.Contains("label BattleResult/battlePtPanel/m_exp_bar/m_labelNext: 次のランクまで40", first);
		Assert.Contains("m_CrystalText: 51", first);
		// the stage list's first-clear animation: its reward box holds the menu's mask on while its step sets it (FieldStage.UpdateStageAnim);
		// the replay's list has none
		Assert.Contains("warning: SetEnableMask:すでにEnable状態だけど大丈夫？", first.Substring(first.IndexOf("scene: BattleResult\n")));
		Assert.DoesNotContain("warning: SetEnableMask:すでにEnable状態だけど大丈夫？", replay);
		// the replay: no reward again, but 120 experience is rank 13 (the level-up panel, stamina full)
		Assert.Contains("label BattleResult/battlePtPanel/m_rank: 13", replay);
		Assert.Contains("label BattleResult/levelUpPanel/lblMaxStamina: 21", replay);
		Assert.Contains("m_StpText:   21", replay);
		Assert.Contains("m_CrystalText: 51", replay);
		Assert.DoesNotContain("m_CrystalText: 52", replay);
		// the time detail: the goal took no damage, the first clear's time is the record to beat
		Assert.Contains("TimeAttackDetail(Clone)/m_hermes_damage: + 00:00.00", replay);
		Assert.Matches("TimeAttackDetail\\(Clone\\)/m_old_best_record: 00:[1-9]", replay);
		// the battles count for the missions: "play 10 battles" (9 before) is done, Home's count of done missions is 2
		Assert.Contains("HomeIcons(Clone)/m_objMissionNum: 2", replay);
	}

	[Fact]
	public void AHeroDraggedOntoADeployedHeroFiresItsSkillAtTheEnemiesInItsRange()
	{
		using var server = StandInServer.Start();
		// the fight's first hero onto the first flag
		string output = PlayerRun.Run(server, [.. QuestsJobTests.ToStageList, .. Fight[..5],
			"frames 60",
			// the second hero (アローレイン: 4 mana, range 6, power 1.2) dragged onto the first
			"drag BattleSlot(Clone)#2 StageFlag/FlagObject(Clone)#1",
			"frames 120",
			"screen"]).Replace("\r", "");
		string battle = output.Substring(output.IndexOf("scene: Battle\n"));
		string shown = battle.Substring(battle.IndexOf("\nscene Battle\n"));
		// the skill hits both slimes: they are down within 120 frames, where the hero on the flag alone takes
		// some 430 frames after this drag to shoot the second down
		Assert.Equal(2, battle.Substring(0, battle.Length - shown.Length).Split("NotifyDeadUnit").Length - 1);
	}

	[Fact]
	public void ABattleLeftToTheEnemiesIsLostThenGivenUpOrContinued()
	{
		using var server = StandInServer.Start();
		string[] lose =
		[
			"click m_scroll_grid/QuestBattleInfo_new(Clone)",
			"frames 200",
			"click StageDetailPopup(Clone)/StartButtonSingle OnClickStart",
			"frames 1200",
			"screen",
		];
		string[] toQuest =
		[
			.. SpecialAreaJobTests.ToSoloAreas,
			"click AreaBannerInfo(Clone) AreaBannerCallback",
			"frames 300",
			.. lose,
		];
		// the third account holds a 復活の書, the continue ticket: the lose panel offers it, and the continue spends it
		var ticket = Task.Run(() => PlayerRun.Run(server, [.. PlayerRun.ToHome("100000003", "evol500pass"), .. toQuest,
			"click BattleStageLose(Clone) OnClickOK",
			"frames 60"]).Replace("\r", ""));
		// 試練の塔 一階: six slimes walk into the goal (5 life)
		string output = PlayerRun.Run(server, [.. QuestsJobTests.ToHome,
			.. toQuest,
			// give up: battle/giveup closes the room and returns half the stamina (the dialog says so), the retire dialog
			// (with the quest's hint) goes back to the stages
			"click BattleStageLose(Clone) OnClickNG",
			"frames 100",
			"screen",
			"click SystemDialog(Clone) OnClickOk",
			"frames 60",
			"screen",
			"click SystemDialog(Clone) OnClickCancel",
			"frames 300",
			"screen",
			.. lose,
			// continue: battle/battle_continue spends a crystal, the goal's life is back and the last slime ends the wave
			"click BattleStageLose(Clone) OnClickOK",
			"frames 800",
			"click BattleResult/btnTouchScreen OnClickReturn",
			"frames 300",
			"click BattleResult/btnTouchScreen OnClickReturn",
			"frames 300",
			"screen"]).Replace("\r", "");
		Assert.Contains("scene: Battle\n", output);
		string giveUp = output.Substring(output.IndexOf("scene: Battle\n"), output.LastIndexOf("scene: Battle\n") - output.IndexOf("scene: Battle\n"));
		string cont = output.Substring(output.LastIndexOf("scene: Battle\n"));
		Assert.Contains("BattleStageLose(Clone)/lblIconNum: 50→49", giveUp);
		Assert.Contains("スタミナが50%戻ります", giveUp);
		Assert.Contains("スライムは数で押してくる。旗を埋めて早めに倒そう！", giveUp);
		Assert.Contains("scene: FieldStage (additive)", giveUp);
		Assert.Contains("m_quest_name: 試練の塔 一階", giveUp);
		Assert.DoesNotContain("scene: BattleResult", giveUp);
		Assert.Contains("BattleStageLose(Clone)/lblIconNum: 50→49", cont);
		Assert.Contains("scene: BattleResult\n", cont);
		// the continue's crystal spent (the clear's first reward is gold); the two battles' stamina (3 each of 20, 1 of the
		// given-up one's returned)
		Assert.Contains("m_Header/PlayerStatusInfo(Clone)/m_CrystalText: 49", cont);
		Assert.Contains("m_Header/PlayerStatusInfo(Clone)/m_StpText:   15", cont);
		// the first account holds no continue ticket: crystals are offered, never the ticket
		Assert.DoesNotContain("復活の書", output);
		Assert.Contains("BattleStageLose(Clone)/lblIconNum: 1→0", ticket.Result);
		Assert.Contains("BattleStageLose(Clone)/lblTitle: 復活の書を使ってコンティニューしますか？", ticket.Result);
		Assert.Equal((0, 50), (server.User(100000003).GetItemNum(2), server.User(100000003).crystal));
	}
}
