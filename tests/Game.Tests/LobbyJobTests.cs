using Xunit;

/// <summary>The lobby job: a multiplayer quest's detail makes a lobby (battle/make_id_lobby), the BattleLobby scene
/// connects to the room's WebSocket on the stand-in server and shows the player in it from the server's pings;
/// the player's standby (the host's battle/draw_eneset, then battleStandbyReq) is answered and the battle starts.</summary>
public class LobbyJobTests
{
	[Fact]
	public void AMadeLobbyShowsThePlayerAndAnswersTheStandby()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. QuestsJobTests.ToStageList,
			// the stage list's second quest, the data set's multiplayer one
			"click m_scroll_grid/QuestBattleInfo_new(Clone)#2",
			"frames 200",
			"screen",
			"click StageDetailPopup(Clone)/StartButtonRoomMake OnClickStart",
			"frames 100",
			"type LobbyPopup(Clone)/m_make_lobby_pass 123",
			"click LobbyPopup(Clone) MakeIdLobbyCallback",
			"frames 300",
			"screen",
			"click BattleLobby OnClickReady",
			"frames 300"]).Replace("\r", "");
		Assert.Contains("StageDetailPopup(Clone)/QuestBattleInfo_new(Clone)/m_quest_name: 草原の広場", output);
		Assert.Contains("scene: BattleLobby\n", output);
		string lobby = output.Substring(output.IndexOf("scene: BattleLobby\n"));
		// the room's quest, its ID (the host's) and pass
		Assert.Contains("label BattleLobby/m_stage_name: 草原の広場", lobby);
		Assert.Contains("label BattleLobby/m_lobby_id: 100,000,001", lobby);
		Assert.Contains("label BattleLobby/m_lobby_pass: 123", lobby);
		// the server's lobbyPingRes puts the player in the room's first place
		Assert.Contains("m_lbPlayerName: 1P: テストユーザー", lobby);
		// battleStandbyRes: the room's units (battle/quest_unit), then the battle
		Assert.Contains("scene: Battle\n", lobby);
	}

	[Fact]
	public void TheIdSearchSendsTheTypedIdAndPass()
	{
		// the player's own server, whose log shows what the search sent
		string output = PlayerRun.Run(null, [.. PlayerRun.ToHome(),
			"click FooterController/FieldTop OnClickFooter",
			"frames 100",
			"click InMenuObject OnClickJoinIdLobby",
			"frames 60",
			"type LobbyPopup(Clone)/m_join_lobby_myid 100000003",
			"type LobbyPopup(Clone)/m_join_lobby_pass 45",
			"click LobbyPopup(Clone)/BtnJoinIdLobbyExecute SearchIdLobbyCallback",
			"type LobbyPopup(Clone)/m_join_lobby_pass 045",
			"click LobbyPopup(Clone)/BtnJoinIdLobbyExecute SearchIdLobbyCallback",
			"frames 100",
			"screen"]);
		// a pass of two digits leaves the search button off
		Assert.Contains("disabled LobbyPopup(Clone)/BtnJoinIdLobbyExecute", output);
		// the server does not serve the search (404): the client's own communication error
		Assert.Contains("unknown endpoint battle/search_by_lobby_id {\"my_id\":100000003,\"pass\":45,", output);
		Assert.Contains("SystemDialog(Clone)/labelMessage: 通信エラーが発生しました。", output);
	}
}
