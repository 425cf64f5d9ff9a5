using Xunit;

/// <summary>The server's rules for the rare gacha's guarantee and the EX ticket item, asked as the client asks them.</summary>
public class HeroItemsRulesTests
{
	[Fact]
	public void EachUsersDrawsWithoutARareAreCountedPerGachaAndTheNinthGuaranteesOne()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = UnitRulesTests.NewUser(server);
		using var _ = http;
		var (other_http, other_token, _) = UnitRulesTests.NewUser(server, "rules-device-2");
		using var __ = other_http;
		user.crystal = 100;
		// the crystal gacha (1: アルス, リーナ, ミルダ the one SR): this seed's first nine draws miss
		server.GachaSeed = 35;
		Func<int, HttpGachaProcessRes> draw = num => UnitRulesTests.Post<HttpGachaProcessRes>(http, "gacha/process",
			new HttpGachaProcessReq { gacha_mst_id = 1, num = num }, token);
		Func<GachaInfo[], int> count = infos => infos.Single(g => g.gacha_mst_id == 1).rare_miss_count;

		HttpGachaProcessRes nine = draw(9);
		Assert.DoesNotContain(nine.result_orb_info, r => r.unit_player_mst_id == 1003);
		Assert.Equal(9, count(nine.gacha_info));
		Assert.True(nine.gacha_info.Single(g => g.gacha_mst_id == 1).IsRareSupport());
		// the other gachas' counts, and another user's, are their own
		Assert.Equal(0, nine.gacha_info.Single(g => g.gacha_mst_id == 2).rare_miss_count);
		Assert.Equal(9, count(UnitRulesTests.Post<HttpGachaTopRes>(http, "gacha/gacha_info", new WebAPIRequestBase(), token).gacha_info));
		Assert.Equal(0, count(UnitRulesTests.Post<HttpGachaTopRes>(other_http, "gacha/gacha_info", new WebAPIRequestBase(), other_token).gacha_info));

		// the guaranteed draw is the SR, and the count starts again
		HttpGachaProcessRes rare = draw(1);
		Assert.Equal(1003, rare.result_orb_info.Single().unit_player_mst_id);
		Assert.Equal(0, count(rare.gacha_info));
	}

	[Fact]
	public void TheExTicketItemAddsItsTicketsToTheCountAfterTheDaysResetUpToTheMax()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = UnitRulesTests.NewUser(server);
		using var _ = http;
		// two EX許可証 (item 8: one ticket each, Data/item.json)
		user.used_item_info = [new ItemInfo { type = (int)eItemType.UsedItem, value = 8, num = 2 }];
		Func<HttpUseItemRes> use = () => UnitRulesTests.Post<HttpUseItemRes>(http, "user/use_item", new HttpUseItemReq { item_effect_type = eItemEffectType.ExTicketRecovery,
			item_info = new ItemInfo { type = (int)eItemType.UsedItem, value = 8, num = 1 } }, token);

		// one ticket left today: two, and no timed effect started
		(user.ex_ticket, user.ex_ticket_updated) = (1, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
		HttpUseItemRes used = use();
		Assert.Equal((0, 2, 1), (used.result, used.ex_ticket, user.GetItemNum(8)));
		Assert.Empty(used.used_item_effect_info);
		// none left, but spent before the last reset: the day's three, no more
		(user.ex_ticket, user.ex_ticket_updated) = (0, 0);
		Assert.Equal((3, 3, 0), (use().ex_ticket, user.ex_ticket, user.GetItemNum(8)));
	}
}
