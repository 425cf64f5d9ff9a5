using Xunit;

/// <summary>The server's rules behind the battles' and heroes' branches, asked as the client asks them, for new users:
/// the share hero and its owner's count, the first-battle bonus, the complete reward and the bonus rate, the give-up's
/// stamina and the quest's hint, and the merge's draws.</summary>
public class BattleRewardRulesTests
{
	static long Start(HttpClient http, string token, daUser user, int quest, int share_uid = 0, long share_unit = 0, int slot = 0) =>
		UnitRulesTests.Post<daRoomInfo>(http, "battle/solo_battle", new HttpSoloBattleReq { quest_mst_id = quest, schedule_no = 0,
			deck_data_id = user.deck_info[0].deck_data_id, share_uid = share_uid, share_unit_player_data_id = share_unit, select_deck_unit_data_id = slot }, token).room_data_id;

	static HttpBattleResultRes Result(HttpClient http, string token, long room) => UnitRulesTests.Post<HttpBattleResultRes>(http, "battle_result/execute",
		new HttpBattleResultReq { room_data_id = room, goal_life = 5, time_total = 30f }, token);

	static daBattleInfo Units(HttpClient http, string token, long room) =>
		UnitRulesTests.Post<daBattleInfo>(http, "battle/quest_unit", new HttpBattleInfoReq { room_data_id = room }, token);

	[Fact]
	public void OnlyAFriendsShareHeroTakesItsSlotEachUseCountsOnceForItsOwnerAndTheFirstBattleTogetherGivesTheQuestsBonusOnce()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = UnitRulesTests.NewUser(server);
		var (friend_http, friend_token, friend) = UnitRulesTests.NewUser(server, "rules-device-2");
		var (other_http, other_token, other) = UnitRulesTests.NewUser(server, "rules-device-3");
		using var _ = http; using var __ = friend_http; using var ___ = other_http;
		UnitRulesTests.Post<daFriend>(http, "friend/apply", new HttpFriendReq { friend_uid = friend.uid }, token);
		UnitRulesTests.Post<daFriend>(friend_http, "friend/accept", new HttpFriendReq { friend_uid = user.uid }, friend_token);
		Func<HttpClient, string, daHome> home = (h, t) => UnitRulesTests.Post<daHome>(h, "home/info", new WebAPIRequestBase(), t);

		// a friend's hero (a ミルダ of its own, id 7) in the deck's second place (deck unit 2); the owner's Home tells of the use once
		friend.unit_info = [.. friend.unit_info, new UnitDataInfo { unit_player_data_id = 7, unit_player_mst_id = 1003, level = 5 }];
		long room = Start(http, token, user, 100011, friend.uid, 7, 2);
		Assert.Equal(new long[] { 1, 7, 3 }, Units(http, token, room).battle_user_info[0].deck_info.Take(3).Select(u => u.unit_player_data_id));
		daHome told = home(friend_http, friend_token);
		Assert.Equal((1, 10, 10), (told.share_count, told.add_gacha_point, friend.gacha_point));
		Assert.Equal(0, home(friend_http, friend_token).share_count);
		// the first result with the friend gives 草原の入口's first-battle bonus (50 gacha points, Data/battle.json); the next does not
		FirstBattleBonus bonus = Assert.Single(Result(http, token, room).first_battle_bonus);
		Assert.Equal((friend.name, (int)eItemType.GachaPoint, 50, 50), (bonus.name, bonus.item.type, bonus.item.num, user.gacha_point));
		Assert.Empty(Result(http, token, Start(http, token, user, 100011, friend.uid, 7, 2)).first_battle_bonus);

		// one who is no friend lends nothing: the deck is the player's own and the other's count stays
		room = Start(http, token, user, 100011, other.uid, 3, 2);
		Assert.Equal(new long[] { 1, 2, 3 }, Units(http, token, room).battle_user_info[0].deck_info.Take(3).Select(u => u.unit_player_data_id));
		Assert.Equal((0, 0), (home(other_http, other_token).share_count, other.gacha_point));
		Assert.Empty(Result(http, token, room).first_battle_bonus);
	}

	[Fact]
	public void TheClearThatTakesTheLastBoxGivesTheCompleteRewardOnceAndTheExperienceBooksRateIsTheBonusRate()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = UnitRulesTests.NewUser(server);
		using var _ = http;
		// 草原の入口's one box and then its complete reward, 2000 gold, as the special reward
		HttpBattleResultRes first = Result(http, token, Start(http, token, user, 100011));
		ResultBonusItem special = Assert.Single(first.special_reward_item);
		Assert.Equal(((int)eItemType.VirtualMoney, 2000, 1000 + 2000), (special.item.type, special.item.num, user.virtual_money));
		Assert.Empty(first.bonus_rate);
		// the replay takes no box: no complete reward; a running 経験値の書 (200%) is answered as its 100% bonus
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		user.used_item_effect_info = [new ItemEffectInfo { effect_type = (int)eItemEffectType.PlayerExpRate, effect_value = 200, start_time = now, end_time = now + 60 }];
		HttpBattleResultRes replay = Result(http, token, Start(http, token, user, 100011));
		Assert.Equal((0, 3000), (replay.special_reward_item.Length, user.virtual_money));
		Assert.Equal([100], replay.bonus_rate);
	}

	[Fact]
	public void AGiveUpReturnsTheQuestsStaminaAtTheDataSetsRateAndTheQuestsUnitsCarryItsHint()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = UnitRulesTests.NewUser(server);
		using var _ = http;
		// 試練の塔 一階 takes 3 of the 20 stamina and has a hint; half of the 3 (rounded down) comes back
		long room = Start(http, token, user, 300010);
		Assert.Equal("スライムは数で押してくる。旗を埋めて早めに倒そう！", Units(http, token, room).hint);
		Assert.Equal(17, user.stamina);
		HttpBattleGiveupRes giveup = UnitRulesTests.Post<HttpBattleGiveupRes>(http, "battle/giveup", new HttpBattleGiveupReq { room_user_data_id = room }, token);
		Assert.Equal((50, 18, 18), (giveup.repayment_rate, giveup.after_stamina, user.stamina));
		// a quest without a hint answers none (the lose panel shows its own)
		Assert.Equal("", Units(http, token, Start(http, token, user, 100011)).hint);
	}

	[Fact]
	public void AMergesOutcomeAndSkillRiseAreTheSeededDrawsAndTheConfirmDrawsNothing()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = UnitRulesTests.NewUser(server);
		using var _ = http;
		// a base out of the deck, アルス Lv1 (スラッシュ: levels 1 and 2 in Data/skill.json), and materials of one level each
		long next = 10;
		Func<int, long> hero = mst =>
		{
			user.unit_info = [.. user.unit_info, new UnitDataInfo { unit_player_data_id = ++next, unit_player_mst_id = mst, level = 1, skill_level = 1, levelup_exp = 1000, hp = 100, attack = 10 }];
			return next;
		};
		long base_id = hero(1001);
		Func<string, int, long[], MergeResultInfo> merge = (path, seed, materials) =>
		{
			server.MergeSeed = seed;
			var req = new HttpUnitMergeReq { merg_info = new MergeInfo { base_unit_player_data_id = base_id, material_unit_player_data_ids = materials } };
			return path == "unit_merg/confirm" ? new MergeResultInfo { up_exp = UnitRulesTests.Post<HttpUnitMergeConfirmRes>(http, path, req, token).up_exp }
				: UnitRulesTests.Post<HttpUnitMergeResultRes>(http, path, req, token).merg_info;
		};
		Func<int> skill = () => user.unit_info.Single(u => u.unit_player_data_id == base_id).skill_level;

		// a ミルダ (another skill) a merge: the seeds' first draws of 100, 72, 29 and 38, are a normal, a great and a
		// super success (Data/merge.json's great 15 and super 5 in 100, twice that in the running merge campaign:
		// 0 to 29 and 30 to 39), 50 experience at 1, 1.5 and 2 times; the confirm draws none
		Assert.Equal(50, merge("unit_merg/confirm", 3, [hero(1003)]).up_exp);
		Assert.Equal([(0, 50), (1, 75), (2, 100)], new[] { 0, 3, 7 }.Select(seed => merge("unit_merg/merg", seed, [hero(1003)])).Select(m => (m.merg_result_id, m.up_exp)));
		Assert.Equal(1, skill());
		// アルス materials: a draw under 50 raises the skill a level each, up to the master's highest (2): seed 0 draws 81
		// (none), seed 1 draws 11 (up) and 46 (up, but at the highest)
		merge("unit_merg/merg", 0, [hero(1001)]);
		Assert.Equal(1, skill());
		merge("unit_merg/merg", 1, [hero(1001), hero(1001)]);
		Assert.Equal(2, skill());
	}
}
