using Xunit;

/// <summary>The lobby job: a multiplayer quest's detail makes a lobby (battle/make_id_lobby), the BattleLobby scene
/// connects to the room's WebSocket on the stand-in server and shows the player in it from the server's pings;
/// the player's standby (the host's battle/draw_eneset, then battleStandbyReq) is answered and the battle starts.</summary>
public class LobbyJobTests
{
	/// <summary>Screens every 40 frames: a battle's players' view lasts two seconds, whenever the room's last player has loaded.</summary>
	internal static string[] Screens(int count) => [.. Enumerable.Repeat(new[] { "frames 40", "screen" }, count).SelectMany(c => c)];

	/// <summary>The first player's route to a lobby of the multiplayer quest with the pass 123.</summary>
	static readonly string[] ToIdLobby =
	[
		.. QuestsJobTests.ToStageList,
		// the stage list's second quest, the data set's multiplayer one
		"click m_scroll_grid/QuestBattleInfo_new(Clone)#3",
		"frames 200",
		"screen",
		.. MakeLobby("StartButtonRoomMake"),
	];

	/// <summary>From a multiplayer quest's detail: its lobby made by the detail's button with the pass 123.</summary>
	internal static string[] MakeLobby(string button) =>
	[
		"click StageDetailPopup(Clone)/" + button + " OnClickStart",
		"frames 100",
		"type LobbyPopup(Clone)/m_make_lobby_pass 123",
		"click LobbyPopup(Clone) MakeIdLobbyCallback",
	];

	/// <summary>From the field top's join-by-ID popup: the first player's lobby, found and joined.</summary>
	static readonly string[] JoinIdLobby =
	[
		"type LobbyPopup(Clone)/m_join_lobby_myid 100000001",
		"type LobbyPopup(Clone)/m_join_lobby_pass 123",
		"click LobbyPopup(Clone)/BtnJoinIdLobbyExecute SearchIdLobbyCallback",
		"frames 200",
		"click StageDetailPopup(Clone)/StartButtonIdLobbyEnter OnClickStart",
		"frames 300",
		"screen",
	];

	/// <summary>Waits until the first player's lobby is there (its stamina spent).</summary>
	static void WaitForTheLobby(StandInServer server, Task<string> host, int stamina)
	{
		while (server.User(100000001).stamina == stamina && !host.IsCompleted) Thread.Sleep(200);
	}

	/// <summary>The result's taps: the points, the roulette's, the friend points' close.</summary>
	static readonly string[] ResultTaps = [.. Enumerable.Repeat(new[] { "click BattleResult/btnTouchScreen OnClickReturn", "click BattleResult/RoulettePanel touchEvent",
		"click BattleResult/FriendPointPanel/BattleResultFriendPoint(Clone) OnClickClose", "frames 60", "screen" }, 25).SelectMany(c => c)];

	[Fact]
	public void ASecondPlayerJoinsByIdAndPassAndBothPlayTheRoomsBattleToTheResult()
	{
		using var server = StandInServer.Start();
		// the roulette's first two draws of 100 (95, 75) both miss the room's 50%
		server.RouletteSeed = 10;
		int stamina = server.User(100000001).stamina;
		// the host makes the lobby and waits in it for the second player, then starts
		var host = Task.Run(() => PlayerRun.Run(server, [.. ToIdLobby,
			"frames 1500",
			"screen",
			"click BattleLobby OnClickReady",
			// in the battle (whenever its slots are up), a hero onto the second flag
			.. Enumerable.Repeat(new[] { "frames 10", "screen", "drag BattleSlot(Clone)#1 StageFlag/FlagObject(Clone)#2", "screen" }, 120).SelectMany(c => c),
			.. ResultTaps]).Replace("\r", ""));
		// the second player, once the lobby is there (the host's stamina spent), finds it from the field top
		WaitForTheLobby(server, host, stamina);
		string joiner = PlayerRun.Run(server, [.. PlayerRun.ToHome("100000003", "evol500pass"),
			"click FooterController/FieldTop OnClickFooter",
			"frames 100",
			"click InMenuObject OnClickJoinIdLobby",
			"frames 60",
			"type LobbyPopup(Clone)/m_join_lobby_myid 100000001",
			"type LobbyPopup(Clone)/m_join_lobby_pass 12",
			"click LobbyPopup(Clone)/BtnJoinIdLobbyExecute SearchIdLobbyCallback",
			"type LobbyPopup(Clone)/m_join_lobby_pass 124",
			"click LobbyPopup(Clone)/BtnJoinIdLobbyExecute SearchIdLobbyCallback",
			"frames 100",
			"screen",
			"click SystemDialog(Clone) OnClickOk",
			"frames 60",
			.. JoinIdLobby,
			// in the battle (whenever its slots are up), a hero onto the first flag
			.. Enumerable.Repeat(new[] { "frames 10", "screen", "drag BattleSlot(Clone)#1 StageFlag/FlagObject(Clone)#1", "screen" }, 150).SelectMany(c => c),
			.. ResultTaps]).Replace("\r", "");
		string hosted = host.Result;
		// a pass of two digits leaves the search button off; a wrong pass is refused with the server's message
		Assert.Contains("disabled LobbyPopup(Clone)/BtnJoinIdLobbyExecute", joiner);
		Assert.Contains("SystemDialog(Clone)/labelMessage: ロビーが見つかりません。", joiner);
		Assert.Contains("StageDetailPopup(Clone)/QuestBattleInfo_new(Clone)/m_quest_name: 草原の広場", hosted);
		// the right one finds the lobby's quest and joins: both lobbies show the room's quest, its ID (the host's)
		// and pass, and list both players (the server's pings)
		foreach (string output in new[] { hosted, joiner })
		{
			string lobby = output.Substring(output.IndexOf("scene: BattleLobby\n"));
			Assert.Contains("label BattleLobby/m_stage_name: 草原の広場", lobby);
			Assert.Contains("label BattleLobby/m_lobby_id: 100,000,001", lobby);
			Assert.Contains("label BattleLobby/m_lobby_pass: 123", lobby);
			Assert.Contains("m_player_list[0]/m_LobbyPlayerInfo/m_lbPlayerName: 1P: テストユーザー", lobby);
			Assert.Contains("m_player_list[1]/m_LobbyPlayerInfo/m_lbPlayerName: 2P: 進化ユーザー", lobby);
			// the host's start takes both to the battle, whose players' view shows the room, then its result
			string battle = lobby.Substring(lobby.IndexOf("scene: Battle\n"));
			Assert.Contains("BattleUserView(Clone)/m_user_list[0]/m_lblName: :テストユーザー", battle);
			Assert.Contains("BattleUserView(Clone)/m_user_list[1]/m_lblName: :進化ユーザー", battle);
			Assert.Contains("scene: BattleResult\n", battle);
		}
		// each player's hero comes into the other's battle too
		Assert.Contains("BattleCutInUnit(Clone)/lbText[0]: ノエル!", hosted);
		Assert.Contains("BattleCutInUnit(Clone)/lbText[0]: アルス!", joiner);
		// each one's roulette misses (its panel shows the bonus missed), and the result goes on to the other player,
		// who is no friend, offered as a friend request
		foreach (var (output, other) in new[] { (hosted, "進化ユーザー"), (joiner, "テストユーザー") })
		{
			string result = output.Substring(output.IndexOf("scene: BattleResult\n"));
			Assert.Contains("BattleResult/uiRoot/BonusItemFail/m_RewardCompIteminfo/m_num: ×500", result);
			Assert.Contains("BattleResult/friendListGrid/FriendListInfo(Clone)/m_name: " + other, result);
		}
		// the section's clear (its enemy down on the server) gives both the room's ranks: the same top attacker
		string top = System.Text.RegularExpressions.Regex.Match(hosted, "BattleStageClear\\(Clone\\)/resultData\\[0\\]/lblUserName: .+").Value;
		Assert.NotEmpty(top);
		Assert.Contains(top, joiner);
		// each paid the quest's stamina, and the quest's clear is each one's
		foreach (int my_id in new[] { 100000001, 100000003 })
		{
			Assert.Equal(17, server.User(my_id).stamina);
			Assert.Contains(server.User(my_id).area_info.SelectMany(a => a.quest_info), q => q.quest_mst_id == 100001 && q.clear_count == 1);
		}
	}

	[Fact]
	public void RandomMatchingPutsFourPlayersInOneRoomsBattleToTheResultsRouletteAndFriends()
	{
		using var server = StandInServer.Start();
		(string id, string password)[] accounts = [("100000001", "transfer123"), ("100000003", "evol500pass"), ("100000004", "random400pass"), ("100000005", "random500pass")];
		// four players at once: each the multiplayer quest's random match, then the result's taps (the roulette's own
		// tap, the friend points' close); the first sends a friend request to each player on its result's list, from the
		// last row up (a request sent takes its row away; the one refused, to ランダム5 whom it has asked already, stays)
		string[] outputs = Task.WhenAll(accounts.Select(a => Task.Run(() => PlayerRun.Run(server, [.. PlayerRun.ToHome(a.id, a.password),
			.. QuestsJobTests.ToStageList.Skip(PlayerRun.ToHome().Length),
			"click m_scroll_grid/QuestBattleInfo_new(Clone)#3",
			"frames 200",
			"click StageDetailPopup(Clone)/StartButtonMulti OnClickStart",
			.. Screens(70),
			.. ResultTaps,
			.. (a.id == "100000001" ? new[] { 3, 2, 1 }.SelectMany(n => new[] { "click BattleResult/friendListGrid/FriendListInfo(Clone)#" + n + " OnClick", "frames 30",
				"click SystemDialog(Clone) OnClickOk", "frames 90", "screen", "frames 60", "click SystemDialog(Clone) OnClickOk", "frames 90" }) : []),
			"click BattleResult OnClickFinish",
			// the stage list's first-clear animation (the header made small), then the hard mode's dialog: the area's last
			// Normal stage's first clear
			"frames 350",
			"click SystemDialog(Clone) OnClickOk",
			"frames 30",
			"click Menu/m_Header/PlayerStatusInfo(Clone) OnClickArrow",
			"frames 30",
			"click Menu/m_Header/PlayerStatusInfo(Clone) OnClickStatus",
			"frames 60"]).Replace("\r", "")))).Result;
		foreach (string output in outputs)
		{
			// the random lobby fills with the four (the first one in is the room's host and starts it), and the
			// battle's players' view shows the one room's four players
			Assert.Contains("scene: BattleRandomLobby\n", output);
			string battle = output.Substring(output.IndexOf("scene: Battle\n"));
			foreach (string name in new[] { "テストユーザー", "進化ユーザー", "ランダム4", "ランダム5" })
			{
				Assert.Matches("BattleUserView\\(Clone\\)/m_user_list\\[[0-3]\\]/m_lblName: :" + name + "\n", battle);
			}
			// the result: the multiplayer bonus's roulette (four who cleared together: 100%) gives the quest's bonus,
			// 500 gold; then back to the stages
			string result = battle.Substring(battle.IndexOf("scene: BattleResult\n"));
			Assert.Contains("BonusItemPanel/m_RewardCompIteminfo/m_num: ×500", result);
			Assert.Contains("scene: FieldStage (additive)", result);
		}
		// each one's status after the result shows the money that the account holds, the roulette's 500 in it
		Assert.All(accounts.Zip(outputs), a => Assert.Contains("m_Status/m_MoneyText: " + server.User(int.Parse(a.First.id)).virtual_money + "\n", a.Second));
		// the two friends of the room get friend points with each other; the others are offered as friend requests
		Assert.Contains("BattleResultFriendPoint(Clone)/m_list_grid/FriendListInfo(Clone)/m_name: ランダム5", outputs[2]);
		Assert.Contains("BattleResultFriendPoint(Clone)/m_list_grid/FriendListInfo(Clone)/m_name: ランダム4", outputs[3]);
		foreach (string name in new[] { "進化ユーザー", "ランダム4", "ランダム5" })
		{
			Assert.Contains("BattleResult/friendListGrid/FriendListInfo(Clone)/m_name: " + name, outputs[0]);
		}
		Assert.Contains("SystemDialog(Clone)/labelMessage: フレンド申請をしました。", outputs[0]);
		Assert.Contains("SystemDialog(Clone)/labelMessage: すでにフレンド申請をしています。", outputs[0]);
		Assert.All(new[] { 100000003, 100000004, 100000005 }, id => Assert.Single(server.Friends(id).friend_applied_list, f => f.uid == 1));
	}

	[Fact]
	public void APlayerWhoLeavesALobbyLeavesTheOthersPlacesAndJoinsItAgainWithoutTyping()
	{
		using var server = StandInServer.Start();
		int stamina = server.User(100000001).stamina;
		var host = Task.Run(() => PlayerRun.Run(server, [.. ToIdLobby, .. Screens(40)]).Replace("\r", ""));
		WaitForTheLobby(server, host, stamina);
		string joiner = PlayerRun.Run(server, [.. PlayerRun.ToHome("100000003", "evol500pass"),
			"click FooterController/FieldTop OnClickFooter",
			"frames 100",
			"click InMenuObject OnClickJoinIdLobby",
			"frames 60",
			.. JoinIdLobby,
			// a chat line (lbVoiceReq), to the room's other players
			"type BattleLobby/m_input またあとで",
			"click BattleLobby OnClickChatEnter",
			"frames 100",
			"click BattleLobby OnClickReturn",
			"frames 200",
			// back at the field top (with the lobby's detail): the join popup remembers the last lobby's ID and pass
			"click StageDetailPopup(Clone) OnClickClose",
			"frames 60",
			"click InMenuObject OnClickJoinIdLobby",
			"frames 60",
			"click LobbyPopup(Clone)/BtnJoinIdLobbyExecute SearchIdLobbyCallback",
			"frames 200",
			"click StageDetailPopup(Clone)/StartButtonIdLobbyEnter OnClickStart",
			"frames 300",
			"screen"]).Replace("\r", "");
		string hosted = host.Result;
		// the second player is in the host's lobby (lobbyEnterRes, then the pings), its chat line shows at its place,
		// then it is gone from it (playerCloseRes): a screen of the host's alone
		string joined = hosted.Substring(hosted.IndexOf("m_player_list[1]/m_LobbyPlayerInfo/m_lbPlayerName: 2P: 進化ユーザー"));
		Assert.Contains("m_player_list[1]/m_LobbyPlayerInfo/m_lbComment: またあとで", joined);
		Assert.Contains(joined.Substring(joined.IndexOf("m_lbComment: またあとで")).Split("scene BattleLobby\n"),
			screen => screen.Contains("m_player_list[0]/m_LobbyPlayerInfo/m_lbPlayerName: 1P: テストユーザー") && !screen.Contains("進化ユーザー"));
		// the one who left is back at the field top, and joins again with the popup's last ID and pass
		string back = joiner.Substring(joiner.IndexOf("scene: FieldTop (additive)", joiner.IndexOf("scene: BattleLobby\n")));
		Assert.DoesNotContain("disabled LobbyPopup(Clone)/BtnJoinIdLobbyExecute", back);
		Assert.Contains("scene: BattleLobby\n", back);
		Assert.Contains("m_player_list[1]/m_LobbyPlayerInfo/m_lbPlayerName: 2P: 進化ユーザー", back);
	}
}
