using Xunit;

/// <summary>The tutorial job: a new user agrees to the terms, watches the opening and goes on to Home's tutorial.</summary>
public class TutorialJobTests
{
	// the route of a new user to Home's first tutorial step
	public static readonly string[] ToHomeTutorial =
	{
		"frames 100",
		"click Title OnClickLogin",
		"frames 1500",
		"click AgreeDialog(Clone) OnClickOK",
		"frames 300",
		// the opening's first part plays to its end; a click skips each of the other two
		"wait 11",
		"click Opening OnClickScreen",
		"frames 30",
		"click Opening OnClickScreen",
		"frames 300",
	};

	// a click shows the whole message, the next one goes on
	public static readonly string[] NextMessage =
	{
		"click DramaMessageWindow(Clone) OnClick",
		"frames 10",
		"click DramaMessageWindow(Clone) OnClick",
		"frames 60",
	};

	[Fact]
	public void NewUserWatchesTheOpeningAndWinsTheTutorialBattle()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. ToHomeTutorial,
			.. NextMessage, .. NextMessage, .. NextMessage,
			"screen",
			"click BtnFooter(Clone)",
			"frames 600",
			// the battle's drama: its message, then the battle until the enemy is through, then its last message
			.. NextMessage,
			"frames 2000",
			.. NextMessage,
			"frames 600"]);
		string text = output.Replace("\r", "");
		Assert.Contains("scene: Opening\n", text);
		Assert.Contains("scene: Menu\nscene: Home (additive)\n", text);
		// Home's step (S001_Intro) plays its drama, then points at the footer's battle button, which opens the battle
		Assert.Contains("ドラマデータ取得成功 dramaID=" + DramaDefine.DramaID_S001_Home, text);
		Assert.Contains("click Menu/m_nullTutorial/BtnFooter(Clone) OnClickBtn", text);
		Assert.Contains("scene: Battle\n", text);
		// the tutorial battle (quest 1001) plays drama 30, which starts the battle (callback 100); at its end
		// tutorial/battle1_result gives the heroes and the hero step, and Home plays that step's drama
		Assert.Contains("ドラマデータ取得成功 dramaID=30\n", text);
		Assert.Contains("*****Callback id=100\n", text);
		string afterBattle = text.Substring(text.IndexOf("scene: Battle\n"));
		Assert.Contains("scene: Menu\nscene: Home (additive)\n", afterBattle);
		Assert.Contains("ドラマデータ取得成功 dramaID=" + DramaDefine.DramaID_S400_Home, afterBattle);
	}

	[Fact]
	public void TutorialGoesOnFromTheStepTheServerKeeps()
	{
		using var server = StandInServer.Start();
		// the data set's account that stands at the hero step (S400_Hero) is taken over and logs in
		string output = PlayerRun.Run(server, [
			"frames 100",
			"click Title OnClickDataTransition",
			"frames 60",
			"type DataTransition/m_id 100000002",
			"type DataTransition/m_password hero400pass",
			"click DataTransition OnClickStart",
			"frames 300",
			"click SystemDialog(Clone) OnClickOk",
			"frames 100",
			"click Title OnClickLogin",
			"frames 1500",
			.. NextMessage,
			"click BtnFooter(Clone)",
			"frames 300",
			.. NextMessage,
			"click BtnHeroMenuMerge(Clone)",
			"frames 300",
			// the merge's drama points at its merge button; the merge event is skipped, then the drama
			// points at the battle button
			.. NextMessage,
			"click BtnHeroMerge(Clone)",
			"frames 600",
			"click InMenuObject OnClickSkip",
			"frames 30",
			"click InMenuObject OnClickSkip",
			"frames 300",
			.. NextMessage,
			"click BtnFooter(Clone)",
			"frames 600",
			// the second tutorial battle, as the first
			.. NextMessage,
			"frames 2000",
			.. NextMessage,
			"frames 600",
			// Home's next step sends the user to the adventure: its area, its stage, the stage's start
			.. NextMessage,
			"click BtnFooter(Clone)",
			"frames 300",
			.. NextMessage,
			"click TutorialAreaEnterButton(Clone)",
			"frames 300",
			.. NextMessage,
			"click TutorialAreaButton(Clone)",
			"frames 300",
			.. NextMessage,
			"click m_scroll_grid/QuestBattleInfo_new(Clone)",
			"frames 100",
			.. NextMessage,
			"click TutorialStartButton(Clone)",
			"frames 600",
			// the third tutorial battle
			.. NextMessage,
			"frames 2000",
			.. NextMessage,
			"frames 600",
			// Home's gacha step: the gacha's draw button, the confirmation's yes, the draw's events, the hero button
			.. NextMessage,
			"click BtnFooter(Clone)",
			"frames 300",
			.. NextMessage,
			"click BtnGachaSingle(Clone)",
			"frames 100",
			"screen",
			"click BtnHeroConfirmYes(Clone)",
			"frames 300",
			"click LotGachaEvent OnClickScreen",
			"frames 300",
			"click GachaEvent2 OnClickScreen",
			"frames 300",
			"click GetEvent2 OnClickScreen",
			"frames 300",
			"click OrbResultScene(Clone) OnClickClose",
			"frames 300",
			"click BtnFooter(Clone)",
			"frames 300",
			// the deck step: the heroes' menu's deck button, the deck's empty slot, the hero, the battle button
			.. NextMessage,
			"click BtnHeroMenuDeck(Clone)",
			"frames 300",
			.. NextMessage,
			"click m_NullTutorial/UnitHeroStrip(Clone) OnClickIcon",
			"frames 300",
			.. NextMessage,
			"click m_NullTutorial/UnitHeroStrip(Clone) OnClickIcon",
			"frames 300",
			.. NextMessage,
			"click BtnFooter(Clone)",
			"frames 300",
			// the field step: the multiplayer button, the solo button, the tutorial's end notice, the name entry
			.. NextMessage,
			"click TutorialAreaEnterButton(Clone)",
			"frames 300",
			.. NextMessage,
			"click TutorialSoloAreaEnterButton(Clone)",
			"frames 300",
			.. NextMessage,
			.. NextMessage,
			"frames 100",
			.. NextMessage,
			"frames 100",
			"type TutorialNameEntryPopUp(Clone)/m_input ゆうしゃ",
			"click TutorialNameEntryPopUp(Clone) OnClickOk",
			"frames 600",
			// the first normal area
			"screen",
			"click AreaBtn(Clone)",
			"frames 300"]);
		string text = output.Replace("\r", "");
		// Home's hero step plays its drama and points at the footer's hero button; the heroes' menu plays its
		// own and points at the merge button, which opens the merge
		Assert.Contains("ドラマデータ取得成功 dramaID=" + DramaDefine.DramaID_S400_Home, text);
		Assert.Contains("scene: UnitMenu (additive)\n", text);
		Assert.Contains("ドラマデータ取得成功 dramaID=" + DramaDefine.DramaID_S400_Hero, text);
		Assert.Contains("scene: UnitMerge (additive)\n", text);
		// the merge (tutorial/unit_merg, the Hermes step kept) plays its event; its battle button opens the
		// second tutorial battle (quest 1002, drama 500), whose end (tutorial/battle2_result) leads to Home's
		// next step (S600_Hermes2) and its drama
		Assert.Contains("ドラマデータ取得成功 dramaID=410\n", text);
		Assert.Contains("scene: MergeEvent (additive)\n", text);
		string afterMerge = text.Substring(text.IndexOf("scene: MergeEvent (additive)\n"));
		Assert.Contains("scene: Battle\n", afterMerge);
		Assert.Contains("ドラマデータ取得成功 dramaID=500\n", afterMerge);
		string afterBattle = afterMerge.Substring(afterMerge.IndexOf("scene: Battle\n"));
		Assert.Contains("scene: Menu\nscene: Home (additive)\n", afterBattle);
		Assert.Contains("ドラマデータ取得成功 dramaID=" + DramaDefine.DramaID_S600_Home + "\n", afterBattle);
		// the adventure's tutorial (its top, the tutorial area, its stage list) starts quest 1003 from the stage's
		// detail; the third battle (drama 620, tutorial/battle3_result) leads to Home's gacha step (S700_Gacha)
		Assert.Contains("scene: FieldTop (additive)\n", afterBattle);
		Assert.Contains("ドラマデータ取得成功 dramaID=" + DramaDefine.DramaID_S600_Field + "\n", afterBattle);
		Assert.Contains("ドラマデータ取得成功 dramaID=" + DramaDefine.DramaID_S600_Stage + "\n", afterBattle);
		string thirdBattle = afterBattle.Substring(afterBattle.IndexOf("scene: FieldStage (additive)\n"));
		Assert.Contains("scene: Battle\n", thirdBattle);
		Assert.Contains("ドラマデータ取得成功 dramaID=" + DramaDefine.DramaID_S600_Battle + "\n", thirdBattle);
		Assert.Contains("scene: Menu\nscene: Home (additive)\n", thirdBattle);
		Assert.Contains("ドラマデータ取得成功 dramaID=" + DramaDefine.DramaID_S700_Home + "\n", thirdBattle);
		// the gacha's tutorial draws once (tutorial/gacha: 5 of the account's 50 crystals, the deck step kept)
		// and its hero button opens the heroes' menu at the deck step (S800_Hero)
		string gacha = thirdBattle.Substring(thirdBattle.IndexOf("scene: Gacha (additive)\n"));
		Assert.Contains("ドラマデータ取得成功 dramaID=" + DramaDefine.DramaID_S700_Gacha + "\n", gacha);
		Assert.Contains("label InMenuObject/m_Dialog/CommonDialog(Clone)/m_param[1]/m_val: 50 → 45", gacha);
		Assert.Contains("scene: GetEvent2 (additive)\n", gacha);
		Assert.Contains("scene: UnitMenu (additive)\n", gacha);
		Assert.Contains("ドラマデータ取得成功 dramaID=" + DramaDefine.DramaID_S800_Hero + "\n", gacha);
		// the deck's tutorial puts a hero in the empty fifth slot (tutorial/update_deck, the field step kept) and
		// its battle button opens the adventure at the field step (S900_Field)
		string deck = gacha.Substring(gacha.IndexOf("scene: UnitDeck (additive)\n"));
		Assert.Contains("ドラマデータ取得成功 dramaID=" + DramaDefine.DramaID_S800_HeroDeck + "\n", deck);
		Assert.Contains("----- TutorialupdateUserDeck OK -----\n", deck);
		Assert.Contains("scene: FieldTop (additive)\n", deck);
		Assert.Contains("ドラマデータ取得成功 dramaID=" + DramaDefine.DramaID_S900_Field + "\n", deck);
		// the multiplayer areas, then the solo areas with the end notice and the name entry
		// (tutorial/set_player_name): the tutorial ends and the areas come up as outside it
		Assert.Contains("scene: FieldSpArea (additive)\n", deck);
		Assert.Contains("ドラマデータ取得成功 dramaID=" + DramaDefine.DramaID_S900_SpField + "\n", deck);
		Assert.Contains("ドラマデータ取得成功 dramaID=" + DramaDefine.DramaID_S900_SoloField + "\n", deck);
		string end = deck.Substring(deck.IndexOf("ドラマデータ取得成功 dramaID=" + DramaDefine.DramaID_S900_SoloField + "\n"));
		Assert.Contains("scene: FieldArea (additive)\n", end);
		Assert.Contains("click InMenuObject/AreaRoot/FieldAreaDispInfo(Clone)/AreaBtn(Clone) OnClick", end);
		// they are the first world's normal areas: はじまりの草原's button opens its stages with its guide (drama 913)
		Assert.Contains("FieldAreaDispInfo(Clone)/AreaBtn(Clone): はじまりの草原\n", end);
		Assert.Contains("ドラマデータ取得成功 dramaID=" + DramaDefine.DramaID_SoloStage_Lead_FirstStage + "\n", end);
		daUser user = server.User(100000002);
		Assert.Equal("ゆうしゃ", user.name);
		Assert.Equal((int)TutorialManager.eStep.None, user.tutorial_step);
	}
}
