using Xunit;

/// <summary>The server's field rules, asked as the client asks them: a quest's record before its first battle, and the
/// lead to the sham battle (daUser.extension_bit_flg) that a new user has until it plays that battle.</summary>
public class FieldRulesTests
{
	static long Start(HttpClient http, string token, daUser user, int quest_mst_id) => UnitRulesTests.Post<daRoomInfo>(http, "battle/solo_battle",
		new HttpSoloBattleReq { quest_mst_id = quest_mst_id, schedule_no = 0, deck_data_id = user.deck_info[0].deck_data_id }, token).room_data_id;

	static HttpBattleResultRes Result(HttpClient http, string token, long room) => UnitRulesTests.Post<HttpBattleResultRes>(http, "battle_result/execute",
		new HttpBattleResultReq { room_data_id = room, goal_life = 5, time_total = 30f }, token);

	[Fact]
	public void AQuestHasItsRecordWithNoClearsAtItsBattlesStart()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = UnitRulesTests.NewUser(server);
		using var _ = http;
		// 試練の塔 一階, open from the start, has no record until its battle: the room gives it, the quest's units carry it
		Assert.Null(user.GetQuestClearInfo(300010, 0));
		long room = Start(http, token, user, 300010);
		daBattleInfo units = UnitRulesTests.Post<daBattleInfo>(http, "battle/quest_unit", new HttpBattleInfoReq { room_data_id = room }, token);
		Assert.Contains(units.area_info.quest_info, q => (q.quest_mst_id, q.play_count, q.clear_count) == (300010, 0, 0));
		// a second battle keeps the record that the first one's clear made
		Assert.Equal(1, Result(http, token, room).area_info.quest_info.Single(q => q.quest_mst_id == 300010).clear_count);
		Start(http, token, user, 300010);
		Assert.Equal((1, 1), (user.GetQuestClearInfo(300010, 0).play_count, user.GetQuestClearInfo(300010, 0).clear_count));
	}

	[Fact]
	public void ANewUserIsLedToTheShamBattleUntilItPlaysIt()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = UnitRulesTests.NewUser(server);
		using var _ = http;
		(user.stamina, user.stamina_max) = (20, 20);
		// a new user has the LeadShamBattle bit; another quest's result keeps it
		Assert.True(user.IsLeadShamBattle());
		Assert.True(((daUser.eExtensionBit)Result(http, token, Start(http, token, user, 100011)).extension_bit_flg).HasFlag(daUser.eExtensionBit.LeadShamBattle));
		// the sham battle's quest (area 205) ends it, and the result carries it
		HttpBattleResultRes sham = Result(http, token, Start(http, token, user, 205010));
		Assert.False(((daUser.eExtensionBit)sham.extension_bit_flg).HasFlag(daUser.eExtensionBit.LeadShamBattle));
		Assert.False(user.IsLeadShamBattle());
		// the data set's accounts past the tutorial have played it
		Assert.False(server.User(100000001).IsLeadShamBattle());
	}
}
