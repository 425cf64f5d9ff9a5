using Xunit;

/// <summary>The server's battle result rules, asked as the client asks them, for a new user's solo battles (the
/// client sends a result only after a clear, so a fallen goal without a continue is not reached through it).</summary>
public class BattleRulesTests
{
	[Fact]
	public void TheResultCountsAClearOnlyWhileTheGoalLivesOrWasContinuedAndGivesTheFirstClearRewardOnce()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = UnitRulesTests.NewUser(server);
		using var _ = http;
		(user.stamina, user.stamina_max, user.crystal, user.level, user.exp, user.levelup_exp) = (20, 20, 10, 1, 0, 100);
		// 草原の入口 (Data/field.json): 3 stamina, a crystal in its one reward box, 60 experience (Data/battle.json)
		Func<long> start = () => UnitRulesTests.Post<daRoomInfo>(http, "battle/solo_battle",
			new HttpSoloBattleReq { quest_mst_id = 100011, schedule_no = 0, deck_data_id = user.deck_info[0].deck_data_id }, token).room_data_id;
		Func<long, int, HttpBattleResultRes> result = (room, goal_life) => UnitRulesTests.Post<HttpBattleResultRes>(http, "battle_result/execute",
			new HttpBattleResultReq { room_data_id = room, goal_life = goal_life, time_total = 30f }, token);
		Func<QuestClearInfo> clear = () => user.GetQuestClearInfo(100011, 0);

		// the goal fell and no continue gave its life back: played, not cleared, nothing given
		HttpBattleResultRes lost = result(start(), 0);
		Assert.Equal((0, 1, 0, 10, 0, false), (lost.result, clear().play_count, clear().clear_count, lost.crystal, lost.exp, clear().is_get_reward[0]));

		// a continue (a crystal) and then the clear: the first clear's reward crystal and the quest's experience
		long room = start();
		Assert.Equal(9, UnitRulesTests.Post<HttpBattleContinueRes>(http, "battle/battle_continue", new HttpBattleContinueReq { room_data_id = room, type = 0 }, token).crystal);
		HttpBattleResultRes first = result(room, 0);
		Assert.Equal((1, 10, 60, 1, true), (clear().clear_count, first.crystal, first.exp, first.level, first.is_record_time));

		// the replay: no reward again; 120 experience is a rank up (20 over, 110 to the next, one more stamina, all of it)
		HttpBattleResultRes replay = result(start(), 5);
		Assert.Equal((2, 10, 2, 20, 110), (clear().clear_count, replay.crystal, replay.level, replay.exp, replay.levelup_exp));
		Assert.Equal((21, 21), (replay.stamina, replay.stamina_max));

		// a given-up battle's room is closed: its result is refused
		room = start();
		Assert.Equal(0, UnitRulesTests.Post<HttpBattleGiveupRes>(http, "battle/giveup", new HttpBattleGiveupReq { room_user_data_id = room }, token).result);
		Assert.NotEqual(0, result(room, 5).result);
		Assert.Equal(2, clear().clear_count);
	}
}
