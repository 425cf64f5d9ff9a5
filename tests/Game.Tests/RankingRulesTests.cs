using RENLELIA.WebAPI.API.SummonersRanking;
using Xunit;

/// <summary>The server's ranking rules, asked as the client asks them: a quest's time ranking takes each account's best
/// clear, the summoners ranking the points of its quests' clears, and an ended ranking gives its rank reward.</summary>
public class RankingRulesTests
{
	// a solo battle of the quest, cleared with the goal's life full in the time given
	static HttpBattleResultRes Clear(HttpClient http, string token, daUser user, int quest, float time)
	{
		long room = UnitRulesTests.Post<daRoomInfo>(http, "battle/solo_battle", new HttpSoloBattleReq { quest_mst_id = quest, schedule_no = 0,
			deck_data_id = user.deck_info[0].deck_data_id }, token).room_data_id;
		return UnitRulesTests.Post<HttpBattleResultRes>(http, "battle_result/execute", new HttpBattleResultReq { room_data_id = room, goal_life = 5, time_total = time }, token);
	}

	[Fact]
	public void AClearTakesItsPlaceInTheQuestsRankingOnlyWhenItIsTheAccountsBest()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = UnitRulesTests.NewUser(server);
		using var _ = http;
		user.name = "新しい召喚士";
		// 草原の入口 (Data/ranking.json: 88.25, 95.5 and 120.75 s of the data set's accounts)
		Action<float> clear = time => Clear(http, token, user, 100011, time);
		Func<HttpRankingRes> ranking = () => UnitRulesTests.Post<HttpRankingRes>(http, "game_data/ranking", new HttpRankingReq { quest_mst_id = 100011 }, token);

		clear(100f);
		RankingDataInfo mine = ranking().global_ranking_info.Single(r => r.uid == user.uid);
		Assert.Equal((3, 100f, "新しい召喚士", user.level), (mine.rank, mine.quest_time, mine.ranking_user_info.name, mine.ranking_user_info.level));
		// a faster clear moves it up, a slower one leaves the record
		clear(90f);
		clear(110f);
		HttpRankingRes after = ranking();
		Assert.Equal([3, user.uid, 2, 1], after.global_ranking_info.Select(r => r.uid));
		Assert.Equal(90f, after.global_ranking_info[1].quest_time);
		// no friends: the friends' list is the account alone
		Assert.Equal([user.uid], after.friend_ranking_info.Select(r => r.uid));
	}

	[Fact]
	public void AClearOfTheRunningRankingsQuestGivesItsPointsAndTheEndedRankingsFirstItsRankRewardOnce()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = UnitRulesTests.NewUser(server);
		using var _ = http;
		Func<int, HttpBattleResultRes> clear = quest => Clear(http, token, user, quest, 30f);

		// 闘神の砦's EX quest 闘神の試練 is this week's ranking's quest (600 points: the 100, 200 and 500 point rewards reached);
		// 草原の入口 is none
		HttpBattleResultRes ranked = clear(102001);
		Assert.Equal((600, 3, 0), (ranked.summoners_ranking_get_point, ranked.summoners_ranking_reward_count, ranked.summoners_ranking_next_reward_point));
		Assert.Equal(0, clear(100011).summoners_ranking_get_point);
		Ranking week = UnitRulesTests.Post<RankingInfoResponse>(http, "summoners_ranking/ranking_info", new RankingInfoRequest(), token).ranking_list[0];
		Assert.Equal((2, 600, user.name), (week.my_ranking_info.rank, week.my_ranking_info.point, week.ranking_info[1].ranking_user_info.name));

		// 100000003, 1st of last week's ranking: the rank reward (30 crystals) goes to its present box with the result, once
		// (a new device, to which the account is moved with its data-transfer password)
		var (device, _, _) = UnitRulesTests.NewUser(server, "rules-device-3");
		using var __ = device;
		daUser evol = server.User(100000003);
		Assert.Equal(0, UnitRulesTests.Post<HttpUserDataTransitionRes>(device, "data_shift/do_data_shift", new HttpDataMigrationReq { my_id = "100000003",
			password = "evol500pass", uuid = "rules-device-3" }, ApePlugin.LoginInterface.HttpLoginToken).result);
		string evol_token = UnitRulesTests.Post<HttpLoginRes>(device, "login/register", new HttpLoginReq { uuid = "rules-device-3" }, ApePlugin.LoginInterface.HttpLoginToken).token;
		Func<Ranking> ended = () => UnitRulesTests.Post<RankingInfoResponse>(device, "summoners_ranking/ranking_info", new RankingInfoRequest(), evol_token).ranking_list[1];
		Assert.Equal((1, 0), (ended().show_ranking_result, ended().show_ranking_result));
		ItemInfo reward = UnitRulesTests.Post<HttpPresentProcessRes>(device, "game_data/present", new WebAPIRequestBase(), evol_token).present_info.Single().item_info;
		Assert.Equal(((int)eItemType.Crystal, 30, 1), (reward.type, reward.num, evol.present_num));
	}
}
