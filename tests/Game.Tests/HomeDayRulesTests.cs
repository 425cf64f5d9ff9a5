using Xunit;

/// <summary>The server's rules of the day's first login (login_bonus/give_login_bonus) and of its missions, asked as
/// the client asks them, for a new user.</summary>
public class HomeDayRulesTests
{
	[Fact]
	public void TheDaysFirstLoginGivesTheCampaignBonusOnceAndStartsTheMissionsThatBattlesAdvance()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = UnitRulesTests.NewUser(server);
		using var _ = http;
		user.stamina = 20;
		Func<HttpLoginBonusProcessRes> login = () => UnitRulesTests.Post<HttpLoginBonusProcessRes>(http, "login_bonus/give_login_bonus", new WebAPIRequestBase(), token);
		Func<MissionResponseSingle[]> missions = () => UnitRulesTests.Post<HttpMissionProcessRes>(http, "mission/mission_list", new HttpMissionProcessReq(), token).mission_array;

		// the calendar's first day and the campaign's 100 gacha points, into the present box
		HttpLoginBonusProcessRes first = login();
		Assert.Equal(((int)eItemType.GachaPoint, 100), (first.campaign_bonus_list.Single().item_info.type, first.campaign_bonus_list.Single().item_info.num));
		Assert.Equal(2, user.present_num);
		// the day's two daily missions end at the next midnight (Japan), the week's at the next Monday's
		TimeSpan jst = TimeSpan.FromHours(9);
		DateTimeOffset today = new DateTimeOffset(DateTimeOffset.UtcNow.ToOffset(jst).Date, jst);
		Assert.Equal([today.AddDays(1).ToUnixTimeSeconds(), today.AddDays(1).ToUnixTimeSeconds()], first.daily_missions.Select(m => m.end_date));
		DateTimeOffset week = DateTimeOffset.FromUnixTimeSeconds(first.weekly_mission.end_date).ToOffset(jst);
		Assert.Equal((DayOfWeek.Monday, TimeSpan.Zero), (week.DayOfWeek, week.TimeOfDay));
		Assert.InRange((week - today).TotalDays, 1, 7);

		// a lost battle counts as played, three clears as cleared: the daily "clear 3" is done, its reward to take
		Func<int, HttpBattleResultRes> battle = goal_life => UnitRulesTests.Post<HttpBattleResultRes>(http, "battle_result/execute", new HttpBattleResultReq {
			room_data_id = UnitRulesTests.Post<daRoomInfo>(http, "battle/solo_battle", new HttpSoloBattleReq { quest_mst_id = 100011, schedule_no = 0,
				deck_data_id = user.deck_info[0].deck_data_id }, token).room_data_id, goal_life = goal_life, time_total = 30f }, token);
		battle(0);
		battle(5);
		battle(5);
		Assert.Equal(1, battle(5).mission_reward_count);
		Assert.Equal([(11, 4, false), (12, 3, true), (21, 3, false)], missions().Select(m => (m.user_mission_data_id, m.progress, m.is_complete)));

		// the same day's second call: no bonus again, the missions go on as they are
		HttpLoginBonusProcessRes again = login();
		Assert.Equal((0, 0, 2), (again.login_bonus_list.Length, again.campaign_bonus_list.Length, user.present_num));
		Assert.Equal([4, 3], again.daily_missions.Select(m => m.progress));
		Assert.Equal((3, 1), (again.weekly_mission.progress, again.mission_reward_count));
	}
}
