using System.Net.WebSockets;
using System.Text;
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
		Assert.Null(user.GetQuestClearInfo(100021, 0));

		// a continue (a crystal) and then the clear: the first clear's reward crystal and the quest's experience
		long room = start();
		Assert.Equal(9, UnitRulesTests.Post<HttpBattleContinueRes>(http, "battle/battle_continue", new HttpBattleContinueReq { room_data_id = room, type = 0 }, token).crystal);
		HttpBattleResultRes first = result(room, 0);
		Assert.Equal((1, 10, 60, 1, true), (clear().clear_count, first.crystal, first.exp, first.level, first.is_record_time));
		// the first clear opens the quest's next one, 草原の奥: its record, with no plays and no clears, in the result's clear info
		Assert.Contains(first.area_info.quest_info, q => (q.quest_mst_id, q.play_count, q.clear_count) == (100021, 0, 0));

		// the replay: no reward again; 120 experience is a rank up (20 over, 110 to the next, one more stamina, all of it)
		HttpBattleResultRes replay = result(start(), 5);
		Assert.Equal((2, 10, 2, 20, 110), (clear().clear_count, replay.crystal, replay.level, replay.exp, replay.levelup_exp));
		Assert.Equal((21, 21), (replay.stamina, replay.stamina_max));

		// a 復活の書 (item 2, the continue ticket) continues once, no crystal spent; a second one is refused with the client's message
		user.used_item_info = [new ItemInfo { type = (int)eItemType.UsedItem, value = 2, num = 1 }, new ItemInfo { type = (int)eItemType.UsedItem, value = 7, num = 1 }];
		Func<long, HttpBattleContinueRes> ticket = r => UnitRulesTests.Post<HttpBattleContinueRes>(http, "battle/battle_continue", new HttpBattleContinueReq { room_data_id = r, type = 1 }, token);
		room = start();
		Assert.Equal((0, 10, 0), (ticket(room).result, user.crystal, user.GetItemNum(2)));
		HttpBattleContinueRes refused = ticket(room);
		Assert.NotEqual(0, refused.result);
		Assert.NotEmpty(refused.err_msg);
		// a 経験値の書 (item 7: the player's experience at 200% for an hour, Data/item.json) used: the quest's 60 is 120
		// (140, a rank up: 30 over, 120 to the next); once its effect has run out, 60 again
		Assert.Equal(0, UnitRulesTests.Post<HttpUseItemRes>(http, "user/use_item", new HttpUseItemReq { item_effect_type = eItemEffectType.PlayerExpRate,
			item_info = new ItemInfo { type = (int)eItemType.UsedItem, value = 7, num = 1 } }, token).result);
		Assert.Equal((3, 30), (result(room, 0).level, user.exp));
		user.used_item_effect_info.Single().end_time = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1;
		Assert.Equal(90, result(start(), 5).exp);

		// a given-up battle's room is closed: its result is refused
		room = start();
		Assert.Equal(0, UnitRulesTests.Post<HttpBattleGiveupRes>(http, "battle/giveup", new HttpBattleGiveupReq { room_user_data_id = room }, token).result);
		Assert.NotEqual(0, result(room, 5).result);
		Assert.Equal(4, clear().clear_count);
	}

	[Fact]
	public void AnAreasKeyOpensItsFirstQuestWithNoClears()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = UnitRulesTests.NewUser(server);
		using var _ = http;
		// 封印の間 (area 301) opens with one 封印の鍵 (item 6): its one quest 封印の間 一階 gets its record, which the
		// quest's units give at the battle's start
		user.used_item_info = [new ItemInfo { type = (int)eItemType.UsedItem, value = 6, num = 1 }];
		Assert.Null(user.GetQuestClearInfo(301010, 0));
		Assert.Equal(0, UnitRulesTests.Post<HttpUseOpenAreaItemRes>(http, "user/use_open_area_item", new HttpUseOpenAreaItemReq { area_mst_id = 301 }, token).result);
		Assert.Equal((0, 0), (user.GetQuestClearInfo(301010, 0).play_count, user.GetQuestClearInfo(301010, 0).clear_count));
		long room = UnitRulesTests.Post<daRoomInfo>(http, "battle/solo_battle",
			new HttpSoloBattleReq { quest_mst_id = 301010, schedule_no = 0, deck_data_id = user.deck_info[0].deck_data_id }, token).room_data_id;
		daBattleInfo units = UnitRulesTests.Post<daBattleInfo>(http, "battle/quest_unit", new HttpBattleInfoReq { room_data_id = room }, token);
		Assert.Contains(units.area_info.quest_info, q => (q.quest_mst_id, q.clear_count) == (301010, 0));
	}

	// an ID lobby of the multiplayer quest 草原の広場 made by one new user and joined by another: each one's session
	// and room (Data/battle.json has two enemy sets for the quest: its one enemy at 1 s or at 2 s)
	static ((HttpClient http, string token, daRoomInfo room) host, (HttpClient http, string token, daRoomInfo room) guest) IdRoom(StandInServer server)
	{
		var (host, host_token, host_user) = UnitRulesTests.NewUser(server);
		var (guest, guest_token, guest_user) = UnitRulesTests.NewUser(server, "rules-device-2");
		daRoomInfo made = UnitRulesTests.Post<daRoomInfo>(host, "battle/make_id_lobby", new HttpMakeIdLobbyReq { quest_mst_id = 100001,
			schedule_no = 0, deck_data_id = host_user.deck_info[0].deck_data_id, pass = 7 }, host_token);
		daRoomInfo joined = UnitRulesTests.Post<daRoomInfo>(guest, "battle/join_by_lobby_id", new HttpJoinIdLobbyReq { my_id = host_user.my_id,
			pass = 7, quest_mst_id = 100001, schedule_no = 0, deck_data_id = guest_user.deck_info[0].deck_data_id }, guest_token);
		Assert.Equal(made.room_data_id, joined.room_data_id);
		return ((host, host_token, made), (guest, guest_token, joined));
	}

	[Fact]
	public void ARoomsEnemyDrawIsAmongTheQuestsSetsAndTheSameForEveryPlayerOfTheRoom()
	{
		using var server = StandInServer.Start();
		var (host, guest) = IdRoom(server);
		Func<HttpClient, string, float> appear = (http, token) =>
			UnitRulesTests.Post<daEneset>(http, "battle/eneset", new WebAPIRequestBase(), token).section_list[0].enemy_list[0].appear_time;

		// each draw gives both players the same set; both of the quest's sets are drawn
		var drawn = Enumerable.Range(0, 30).Select(_ =>
		{
			Assert.Equal(0, UnitRulesTests.Post<WebAPIResponseBase>(host.http, "battle/draw_eneset",
				new HttpBattleDrawEnesetReq { room_data_id = host.room.room_data_id }, host.token).result);
			float seen = appear(host.http, host.token);
			Assert.Equal(seen, appear(guest.http, guest.token));
			return seen;
		}).Distinct().Order();
		Assert.Equal([1f, 2f], drawn);

		// a solo battle's room has no draw
		long solo = UnitRulesTests.Post<daRoomInfo>(host.http, "battle/solo_battle", new HttpSoloBattleReq { quest_mst_id = 100001,
			schedule_no = 0, deck_data_id = host.room.last_deck_data_id }, host.token).room_data_id;
		Assert.NotEqual(0, UnitRulesTests.Post<WebAPIResponseBase>(host.http, "battle/draw_eneset", new HttpBattleDrawEnesetReq { room_data_id = solo }, host.token).result);
	}

	[Fact]
	public void ALoadingTimeoutClosesThePlayersRoomAndGivesItsStaminaBackOnce()
	{
		using var server = StandInServer.Start();
		var (host, _) = IdRoom(server);
		daUser user = server.User(host.room.my_id);
		int spent = user.stamina;
		Func<HttpBattleReturnUseItemRes> timeout = () => UnitRulesTests.Post<HttpBattleReturnUseItemRes>(host.http, "battle/loading_timeout",
			new HttpBattleReturnUseItemReq { room_data_id = host.room.room_data_id }, host.token);
		// the quest's 3 stamina back; the room is closed, so a second timeout (or its result) is refused
		HttpBattleReturnUseItemRes back = timeout();
		Assert.Equal((0, spent + 3, user.ex_ticket), (back.result, back.after_stamina, back.after_ex_ticket));
		Assert.NotEqual(0, timeout().result);
		Assert.Equal(spent + 3, user.stamina);
	}

	[Fact]
	public void AnExQuestsBattleTakesAnExTicketNotStaminaGivesItBackOnALoadingTimeoutAndItsClearGivesTheExReward()
	{
		using var server = StandInServer.Start();
		var (http, token, user) = UnitRulesTests.NewUser(server);
		using var _ = http;
		// 闘神の試練, 闘神の砦's EX quest (Data/field.json's EX campaign): its room's make takes no stamina
		Func<long> make = () => UnitRulesTests.Post<daRoomInfo>(http, "battle/make_id_lobby", new HttpMakeIdLobbyReq { quest_mst_id = 102001,
			schedule_no = 0, deck_data_id = user.deck_info[0].deck_data_id, pass = 7 }, token).room_data_id;
		Func<long, daBattleInfo> start = room => UnitRulesTests.Post<daBattleInfo>(http, "battle/quest_unit", new HttpBattleInfoReq { room_data_id = room }, token);
		int stamina = user.stamina;

		// the battle's start takes one of the new user's three tickets; a loading timeout gives it back
		long room = make();
		Assert.Equal((stamina, 2), (user.stamina, start(room).ex_ticket));
		Assert.Equal(3, UnitRulesTests.Post<HttpBattleReturnUseItemRes>(http, "battle/loading_timeout", new HttpBattleReturnUseItemReq { room_data_id = room }, token).after_ex_ticket);

		// without a ticket the start is refused with the server's message; with the last one, the clear gives the campaign's
		// EX reward (Data/battle.json: a ガチャチケット on the silver tablet), into the account's items
		room = make();
		user.ex_ticket = 0;
		Assert.Equal("EXチケットがありません。", start(room).err_msg);
		user.ex_ticket = 1;
		Assert.Equal(0, start(room).ex_ticket);
		ExRewardInfo ex = UnitRulesTests.Post<HttpBattleResultRes>(http, "battle_result/execute", new HttpBattleResultReq { room_data_id = room, goal_life = 5,
			time_total = 30f }, token).ex_reward_info.Single();
		Assert.Equal(((int)eItemType.UsedItem, 5, 1, 2), (ex.item.type, ex.item.value, ex.item.num, ex.ex_info.ex_effect_type));
		Assert.Equal((stamina, 1), (user.stamina, user.used_item_info.Single(i => i.value == 5).num));
	}

	[Fact]
	public void ARoomsResultDrawsItsRouletteAtAQuarterAPlayerAndOffersTheOthersWhetherItHitsOrMisses()
	{
		using var server = StandInServer.Start();
		// the seed's first two draws of 100: 29, then 69
		server.RouletteSeed = 3;
		var (host, guest) = IdRoom(server);
		using var host_socket = Connect(host.room);
		using var guest_socket = Connect(guest.room);
		Next<LobbyEnterRetPacket>(host_socket, host.token, "lobbyEnterRes");
		// the host's start puts the two in the room's battle
		Send(host_socket, new BattleStandbyPacket(), host.token);
		Next<BattleStandbyRetPacket>(host_socket, host.token, "battleStandbyRes");
		Func<HttpClient, string, long, HttpBattleResultRes> result = (http, token, room) => UnitRulesTests.Post<HttpBattleResultRes>(http,
			"battle_result/execute", new HttpBattleResultReq { room_data_id = room, goal_life = 5, time_total = 30f }, token);

		// two players: 50%; the host's draw (29) hits, the guest's (69) misses; either result offers the other, who is
		// no friend, as a friend request
		HttpBattleResultRes hit = result(host.http, host.token, host.room.room_data_id);
		HttpBattleResultRes miss = result(guest.http, guest.token, guest.room.room_data_id);
		Assert.Equal((50, true), (hit.multi_bonus_info[0].roulette_info.rate, hit.multi_bonus_info[0].roulette_info.is_success));
		Assert.Equal((50, false), (miss.multi_bonus_info[0].roulette_info.rate, miss.multi_bonus_info[0].roulette_info.is_success));
		daUser host_user = server.User(host.room.my_id), guest_user = server.User(Assert.Single(hit.req_friend_list).my_id);
		Assert.Equal(host_user.uid, Assert.Single(miss.req_friend_list).uid);
		// the same start and the same clear: the hit alone gives the quest's bonus, 500 gold
		Assert.Equal(500, host_user.virtual_money - guest_user.virtual_money);
	}

	// the room's socket of one player, as LobbyPacketManager opens it
	static ClientWebSocket Connect(daRoomInfo room)
	{
		var socket = new ClientWebSocket();
		socket.ConnectAsync(new Uri(string.Format("{0}:{1}/?room_user_data_id={2}&token={3}", room.ws_uri, room.ws_port, room.room_user_data_id, room.ws_token)),
			CancellationToken.None).Wait();
		return socket;
	}

	static void Send(ClientWebSocket socket, PacketBase packet, string token)
	{
		socket.SendAsync(Encoding.UTF8.GetBytes(PacketDataParser.SendFormat(packet, token)), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
	}

	// the next packet that the socket receives, as the type of its command
	static T Next<T>(ClientWebSocket socket, string token, string cmd) where T : PacketBase
	{
		var buffer = new byte[65536];
		WebSocketReceiveResult got = socket.ReceiveAsync(buffer, new CancellationTokenSource(10000).Token).Result;
		SocketResponse packet = PacketDataParser.CmdParse(Encoding.UTF8.GetString(buffer, 0, got.Count), token);
		Assert.Equal(cmd, packet.m_cmd);
		return (T)PacketDataParser.Parse(typeof(T), packet.m_data);
	}

	[Fact]
	public void TheRoomsSocketTellsEveryPlayerAndEndsTheSectionWhenItsEnemiesAreDownAndTellsTheOthersOfOneWhoLeaves()
	{
		using var server = StandInServer.Start();
		var (host, guest) = IdRoom(server);
		using var host_socket = Connect(host.room);
		using var guest_socket = Connect(guest.room);
		Assert.Equal(guest.room.room_user_data_id, Next<LobbyEnterRetPacket>(host_socket, host.token, "lobbyEnterRes").user_data.room_user_data_id);

		// the quest's map has a flag for each of a room's four players
		daStageInfo map = UnitRulesTests.Post<daStageInfo>(host.http, "battle/battle_map", new WebAPIRequestBase(), host.token);
		Assert.Equal([1, 2, 3, 4], map.flag_list.Select(f => f.flag_mst_id).Order());

		// a flag taken goes to both; the same flag again is refused to the one who asked alone, another one is the other's
		Send(host_socket, new UnitSetPacket { flag_mst_id = 3 }, host.token);
		Assert.Equal((0, host.room.room_user_data_id), (Next<UnitSetRetPacket>(host_socket, host.token, "unitPositionRes").result,
			Next<UnitSetRetPacket>(guest_socket, guest.token, "unitPositionRes").room_user_data_id));
		Send(guest_socket, new UnitSetPacket { flag_mst_id = 3 }, guest.token);
		Assert.Equal(1, Next<UnitSetRetPacket>(guest_socket, guest.token, "unitPositionRes").result);
		Send(guest_socket, new UnitSetPacket { flag_mst_id = 4 }, guest.token);
		Assert.Equal((0, guest.room.room_user_data_id), (Next<UnitSetRetPacket>(guest_socket, guest.token, "unitPositionRes").result,
			Next<UnitSetRetPacket>(host_socket, host.token, "unitPositionRes").room_user_data_id));

		// the section's one enemy (100 HP) takes 60 from each player: the server keeps its HP, and the second blow
		// ends the section for both, once
		Func<ClientWebSocket, string, UnitActionRetPacket> blow = (socket, token) =>
		{
			var act = new UnitActionPacket { b = 1 };
			act.Add(new PacketAction { k = (int)ePacketActionType.Damage, h = 60, d = new PacketCommonUnitData { t = (int)ePacketCommonUnitType.Enemy, d = 1, a = 100 } });
			Send(socket, act, token);
			UnitActionRetPacket mine = Next<UnitActionRetPacket>(host_socket, host.token, "unitActRes");
			Assert.Equal(mine.c, Next<UnitActionRetPacket>(guest_socket, guest.token, "unitActRes").c);
			return mine;
		};
		UnitActionRetPacket first = blow(host_socket, host.token);
		Assert.Equal((0, 40), (first.c, first.a[0].d.h));
		UnitActionRetPacket second = blow(guest_socket, guest.token);
		Assert.Equal((1, 0, guest.room.room_user_data_id), (second.c, second.a[0].d.h, second.id));
		Assert.Equal(0, blow(host_socket, host.token).c);

		// the guest leaves (the server closes its socket): the host is told who
		Send(guest_socket, new LobbyExitPacket(), guest.token);
		guest_socket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).Wait();
		Assert.Equal(guest.room.room_user_data_id, Next<CloseRetPacket>(host_socket, host.token, "playerCloseRes").room_user_data_id);
	}
}
