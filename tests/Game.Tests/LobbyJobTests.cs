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
		Assert.Contains("label BattleLobby/m_lobby_pass: 000", lobby);
		// the server's lobbyPingRes puts the player in the room's first place
		Assert.Contains("m_lbPlayerName: 1P: テストユーザー", lobby);
		// battleStandbyRes: the room's units (battle/quest_unit), then the battle
		Assert.Contains("scene: Battle\n", lobby);
	}
}
