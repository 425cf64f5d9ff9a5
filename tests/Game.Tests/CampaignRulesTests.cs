using Xunit;

/// <summary>The server's rules behind Home's campaigns, asked as the client asks them: the area campaign's stamina, the
/// mission that follows a received one.</summary>
public class CampaignRulesTests
{
	[Fact]
	public void AQuestOfTheStaminaCampaignsAreaCostsWhatTheClientShows()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = UnitRulesTests.NewUser(server);
		using var _ = http;
		Func<int, daRoomInfo> start = quest =>
		{
			(user.stamina, user.stamina_updated) = (2, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
			return UnitRulesTests.Post<daRoomInfo>(http, "battle/solo_battle",
				new HttpSoloBattleReq { quest_mst_id = quest, schedule_no = 0, deck_data_id = user.deck_info[0].deck_data_id }, token);
		};
		// 封印の間 一階's 3 stamina at 1/2 rounds up to 2 (FieldComm.GetBattleStamina), which the client lets start on 2
		Assert.Equal((0, 0), (start(301010).result, user.stamina));
		// 試練の塔 一階, of an area without the campaign, costs its 3
		daRoomInfo refused = start(300010);
		Assert.Equal(("スタミナが足りません。", 2), (refused.err_msg, user.stamina));
	}

	[Fact]
	public void AReceivedMissionsRewardAnswersTheMissionThatFollowsIt()
	{
		using var server = StandInServer.Start();
		// the first account, taken over onto this device
		using var shift = new HttpClient { BaseAddress = new Uri(server.Url) };
		UnitRulesTests.Post<HttpUserDataTransitionRes>(shift, "data_shift/do_data_shift",
			new HttpDataMigrationReq { my_id = "100000001", password = "transfer123", uuid = "missions-device" }, ApePlugin.LoginInterface.HttpLoginToken);
		var (http, token, user) = UnitRulesTests.NewUser(server, "missions-device");
		using var _ = http;
		Func<int, HttpMissionProcessRes> reward = id => UnitRulesTests.Post<HttpMissionProcessRes>(http, "mission/reward",
			new HttpMissionRewardProcessReq { user_id = user.uid, user_mission_data_id = id }, token);

		// ステージを5回クリアしよう (101) is followed by ステージを10回クリアしよう (103), the user's next mission (after its 42)
		HttpMissionProcessRes first = reward(1);
		MissionResponseSingle next = first.mission_array.Single();
		Assert.Equal((103, 43, false, 1, 3), (next.mission_mst_id, next.user_mission_data_id, next.is_complete, first.complete_normal_mission, first.all_normal_mission));
		// 101 is received once, so it is followed once; the successor, not done, gives nothing yet
		Assert.NotEqual(0, reward(1).result);
		Assert.NotEqual(0, reward(13).result);
		Assert.Single(UnitRulesTests.Post<HttpMissionProcessRes>(http, "mission/mission_list", new HttpMissionProcessReq { user_id = user.uid }, token).mission_array,
			m => m.mission_mst_id == 103);
	}
}
