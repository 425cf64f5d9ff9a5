// Stand-in game server: the multiplayer lobby and its battle. battle/make_id_lobby opens a room for a quest as
// battle/solo_battle does (the stamina is spent), with the host's ID and a pass; battle/search_by_lobby_id finds it
// by the two, battle/join_by_lobby_id puts a player in it; battle/random_matching puts a player in an open random
// room of the quest or opens one. Each answers where the room's WebSocket is: this server, on the same port (GET /
// with room_user_data_id and token). On the socket each text message is a packet as the client's PacketDataParser
// writes it (JSON or MessagePack per NetworkConfig.SocketUseMessagePack, encrypted with the user's token, Base64),
// named by its cmdKey. The room holds all its players' sockets: the answers go to the sender or to every socket in
// the room, built as the client's BattlePacketSoloMode builds them for one player.
using System.Net.WebSockets;
using System.Text;
using Microsoft.AspNetCore.Http;

public partial class GameApi
{
	// ロビーの部屋: ホストのIDと合言葉 (ランダムマッチは合言葉無し、limit_sec 付き)
	class Lobby
	{
		public long room_data_id;
		public QuestInfo quest;
		public int my_id;
		public int pass;
		public int limit_sec;
		public int master_uid;
		public long created;
		public bool standby;	// バトルへ進んだ (もう入れない)
		public QuestEneset eneset;	// battle/draw_eneset が引いた敵セット
		public readonly List<RoomMember> members = new List<RoomMember>();
		// バトル: ユニットのいる旗、ユニットのHP (種類とID)、敵が倒れたセクション、セクションごとのクリアの報告
		public readonly HashSet<int> flags = new HashSet<int>();
		public readonly Dictionary<(int, long), int> hp = new Dictionary<(int, long), int>();
		public readonly HashSet<int> cleared = new HashSet<int>();
		public readonly Dictionary<int, Dictionary<RoomMember, PacketClearMyPoint[]>> ranks = new Dictionary<int, Dictionary<RoomMember, PacketClearMyPoint[]>>();
	}

	// 部屋の一人
	class RoomMember
	{
		public Lobby lobby;
		public Account account;
		public long room_user_data_id;
		public int no;
		public int deck_data_id;
		public string ws_token;
		public System.Net.WebSockets.WebSocket socket;
		public readonly SemaphoreSlim sending = new SemaphoreSlim(1, 1);
		public int state;		// pingReq の s
		public bool started;	// battleStartReq を送った
		public bool is_continue;	// コンティニューに同意した
	}

	// room_user_data_id → 部屋の一人
	readonly Dictionary<long, RoomMember> m_members = new Dictionary<long, RoomMember>();

	// ランダムマッチの部屋が4人を待つ秒数 (そろわなければクライアントが解散する)
	const int RandomMatchLimitSec = 30;

	// 部屋の定員
	const int LobbyMax = 4;

	// ロビーを作る (合言葉付き) / ランダムマッチ / 部屋に入る (join があれば)
	WebAPIResponseBase MakeLobby(HttpContext ctx, Account account, int quest_mst_id, int schedule_no, int deck_data_id, int pass, int limit_sec, Lobby join)
	{
		HttpSoloBattleReq solo = new HttpSoloBattleReq();
		solo.quest_mst_id = quest_mst_id;
		solo.schedule_no = schedule_no;
		solo.deck_data_id = deck_data_id;
		daRoomInfo res = (daRoomInfo)SoloBattle(account, solo);
		if (res.result != 0 && res.result != -9999)
		{
			return res;
		}

		Lobby lobby = join;
		if (lobby == null)
		{
			lobby = new Lobby();
			lobby.room_data_id = res.room_data_id;
			lobby.quest = m_rooms[account].quest;
			lobby.my_id = account.user.my_id;
			lobby.pass = pass;
			lobby.limit_sec = limit_sec;
			lobby.master_uid = account.user.uid;
			lobby.created = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}
		// 部屋のバトルは部屋の番号で読む (quest_unit, 結果)
		m_rooms[account].room_data_id = lobby.room_data_id;

		RoomMember member = new RoomMember();
		member.lobby = lobby;
		member.account = account;
		member.room_user_data_id = res.room_user_data_id;
		member.no = Enumerable.Range(1, LobbyMax).First(no => lobby.members.All(m => m.no != no));
		member.deck_data_id = res.last_deck_data_id;
		member.ws_token = GameData.NewToken();
		lobby.members.Add(member);
		m_members[member.room_user_data_id] = member;

		res.room_data_id = lobby.room_data_id;
		res.room_user_data_no = member.no;
		res.master_uid = lobby.master_uid;
		res.my_id = lobby.my_id;
		res.pass = lobby.pass;
		res.limit_sec = lobby.limit_sec;
		res.timeout_msec = 0;
		res.ws_uri = "ws://" + ctx.Request.Host.Host;
		res.ws_port = ctx.Request.Host.Port ?? 80;
		res.ws_token = member.ws_token;
		return res;
	}

	// ID と合言葉で待っているロビー (無ければ null)
	Lobby FindLobby(int my_id, int pass)
	{
		return m_members.Values.Select(m => m.lobby).FirstOrDefault(l => l.limit_sec == 0 && !l.standby && l.my_id == my_id && l.pass == pass);
	}

	// ロビーが無いか合言葉が違う時
	static T LobbyNotFound<T>(T res) where T : WebAPIResponseBase
	{
		res.result = BattleRefused;
		res.err_msg = "ロビーが見つかりません。\nIDと合言葉を確かめてください。";
		return res;
	}

	// ID検索: ロビーのクエスト
	WebAPIResponseBase SearchLobby(HttpSearchIdLobbyReq req)
	{
		HttpSearchIdLobbyRes res = new HttpSearchIdLobbyRes();
		Lobby lobby = FindLobby(req.my_id, req.pass);
		if (lobby == null)
		{
			return LobbyNotFound(res);
		}
		res.my_id = lobby.my_id;
		res.pass = lobby.pass;
		res.area_mst_id = lobby.quest.area_mst_id;
		res.quest_mst_id = lobby.quest.quest_mst_id;
		return res;
	}

	// ID指定で部屋に入る
	WebAPIResponseBase JoinLobby(HttpContext ctx, Account account, HttpJoinIdLobbyReq req)
	{
		Lobby lobby = FindLobby(req.my_id, req.pass);
		if (lobby == null || lobby.quest.quest_mst_id != req.quest_mst_id)
		{
			return LobbyNotFound(new daRoomInfo());
		}
		if (lobby.members.Count >= LobbyMax)
		{
			daRoomInfo full = new daRoomInfo();
			full.result = BattleRefused;
			full.err_msg = "ロビーが満員です。";
			return full;
		}
		return MakeLobby(ctx, account, req.quest_mst_id, req.schedule_no, req.deck_data_id, lobby.pass, 0, lobby);
	}

	// ランダムマッチ: 同じクエストの空いているランダムの部屋へ、無ければ新しい部屋
	WebAPIResponseBase RandomMatch(HttpContext ctx, Account account, HttpRandomMatchReq req)
	{
		Lobby lobby = m_members.Values.Select(m => m.lobby).FirstOrDefault(l => l.limit_sec > 0 && !l.standby
			&& l.quest.quest_mst_id == req.quest_mst_id && l.members.Count < LobbyMax);
		return MakeLobby(ctx, account, req.quest_mst_id, req.schedule_no, req.deck_data_id, 0, RandomMatchLimitSec, lobby);
	}

	// マルチで敵の出現を決める (ホストが待機の前に呼ぶ): クエストの敵セットから一つを引き、部屋の全員の battle/eneset がそれを読む
	WebAPIResponseBase DrawEneset(Account account, HttpBattleDrawEnesetReq req)
	{
		WebAPIResponseBase res = new WebAPIResponseBase();
		SoloRoom room = Room(account, req.room_data_id);
		Lobby lobby = RoomLobby(req.room_data_id);
		if (room == null || lobby == null)
		{
			return NoRoom(res);
		}
		QuestEneset[] sets = m_data.LoadData<BattleData>("battle.json").eneset_list.Where(e => e.quest_mst_id == room.quest.quest_mst_id).ToArray();
		lobby.eneset = sets[Random.Shared.Next(sets.Length)];
		return res;
	}

	// 部屋の番号のロビー (ソロの部屋や、皆が抜けた部屋なら null)
	Lobby RoomLobby(long room_data_id)
	{
		return m_members.Values.Select(m => m.lobby).FirstOrDefault(l => l.room_data_id == room_data_id);
	}

	// 部屋の人たち (quest_unit): 番号順. cpu なら抜けた人と代わる CPU を番号ごとに (デッキは空)
	BattleUserInfo[] LobbyUsers(long room_data_id, bool cpu)
	{
		Lobby lobby = RoomLobby(room_data_id);
		if (lobby == null || !cpu)
		{
			return lobby?.members.OrderBy(m => m.no).Select(m => BattleUser(m.account.user, m.room_user_data_id, m.no, m.deck_data_id)).ToArray();
		}
		return Enumerable.Range(1, LobbyMax).Select(no =>
		{
			BattleUserInfo info = new BattleUserInfo();
			info.uid = 0;
			info.name = "CPU";
			info.used_item_effect_info = new ItemEffectInfo[0];
			info.room_user_data_id = -no;
			info.room_user_data_no = no;
			info.deck_info = new UnitDataInfo[0];
			return info;
		}).ToArray();
	}

	// ロビーのWebSocket
	async Task LobbySocket(HttpContext ctx)
	{
		if (!ctx.WebSockets.IsWebSocketRequest)
		{
			ctx.Response.StatusCode = StatusCodes.Status400BadRequest;
			return;
		}
		RoomMember me;
		lock (m_lock)
		{
			long id;
			long.TryParse(ctx.Request.Query["room_user_data_id"], out id);
			if (!m_members.TryGetValue(id, out me) || me.ws_token != ctx.Request.Query["token"] || me.socket != null)
			{
				me = null;
			}
		}
		if (me == null)
		{
			ctx.Response.StatusCode = StatusCodes.Status403Forbidden;
			return;
		}

		using System.Net.WebSockets.WebSocket socket = await ctx.WebSockets.AcceptWebSocketAsync();
		List<(RoomMember, PacketBase)> sends;
		lock (m_lock)
		{
			me.socket = socket;
			// 入室: 部屋の他の人へ
			LobbyEnterRetPacket enter = new LobbyEnterRetPacket();
			enter.user_data = LobbyPlayer(me);
			sends = ToOthers(me, enter);
		}
		await Send(sends);

		byte[] buf = new byte[8192];
		MemoryStream message = new MemoryStream();
		try
		{
			while (socket.State == WebSocketState.Open)
			{
				WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buf), CancellationToken.None);
				if (result.MessageType == WebSocketMessageType.Close)
				{
					await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
					break;
				}
				message.Write(buf, 0, result.Count);
				if (!result.EndOfMessage)
				{
					continue;
				}
				string text = Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length);
				message.SetLength(0);

				SocketResponse packet = PacketDataParser.CmdParse(text, me.account.token);
				if (packet == null)
				{
					continue;
				}
				if (packet.m_cmd == "lobbyExitReq")
				{
					// 退室 (クライアントはソケットが閉じたのを見てロビーを出る)
					await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
					break;
				}
				lock (m_lock)
				{
					sends = RoomAnswer(me, packet);
				}
				if (sends == null)
				{
					Console.Error.WriteLine("stand-in server: unknown lobby packet " + packet.m_cmd);
					continue;
				}
				await Send(sends);
			}
		}
		catch (WebSocketException)
		{
			// 切断
		}
		finally
		{
			// 部屋を出る: 他の人へ playerCloseRes
			lock (m_lock)
			{
				me.lobby.members.Remove(me);
				m_members.Remove(me.room_user_data_id);
				CloseRetPacket close = new CloseRetPacket();
				close.room_user_data_id = me.room_user_data_id;
				close.uid = me.account.user.uid;
				sends = ToOthers(me, close);
			}
			await Send(sends);
		}
	}

	// 送る (一つのソケットには一度に一つ)
	static async Task Send(List<(RoomMember, PacketBase)> sends)
	{
		foreach ((RoomMember to, PacketBase packet) in sends)
		{
			if (to.socket == null)
			{
				continue;
			}
			byte[] data = Encoding.UTF8.GetBytes(PacketDataParser.SendFormat(packet, to.account.token));
			await to.sending.WaitAsync();
			try
			{
				await to.socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, CancellationToken.None);
			}
			catch (Exception e) when (e is WebSocketException || e is ObjectDisposedException)
			{
				// 閉じたソケット
			}
			finally
			{
				to.sending.Release();
			}
		}
	}

	// 部屋のソケットのある人すべてへ / 自分以外へ / 自分へ
	static List<(RoomMember, PacketBase)> ToAll(RoomMember me, PacketBase packet)
	{
		return me.lobby.members.Where(m => m.socket != null).Select(m => (m, packet)).ToList();
	}

	static List<(RoomMember, PacketBase)> ToOthers(RoomMember me, PacketBase packet)
	{
		return ToAll(me, packet).Where(s => s.Item1 != me).ToList();
	}

	static List<(RoomMember, PacketBase)> ToMe(RoomMember me, PacketBase packet)
	{
		return new List<(RoomMember, PacketBase)> { (me, packet) };
	}

	// ホストは部屋で一番小さい番号の人
	static int HostNo(Lobby lobby)
	{
		return lobby.members.Min(m => m.no);
	}

	// ロビーの一人
	static PacketLobbyPlayerData LobbyPlayer(RoomMember member)
	{
		daUser user = member.account.user;
		PacketLobbyPlayerData data = new PacketLobbyPlayerData();
		data.room_user_data_id = member.room_user_data_id;
		data.room_user_no = member.no;
		data.uid = user.uid;
		data.name = user.name;
		data.ex_ticket = user.ex_ticket;
		data.ex_ticket_updated = user.ex_ticket_updated;
		// 効果中のアイテム (ドロップ率など)
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		data.item_effect_data_list = (user.used_item_effect_info ?? new ItemEffectInfo[0]).Where(e => e.start_time <= now && now <= e.end_time)
			.Select(e => new PacketLbItemEffectData { effect_type = e.effect_type, effect_value = e.effect_value, start_date = e.start_time, end_date = e.end_time }).ToArray();
		return data;
	}

	// 受けたパケットへの答え: 誰に何を送るか (知らないパケットは null)
	List<(RoomMember, PacketBase)> RoomAnswer(RoomMember me, SocketResponse packet)
	{
		Lobby lobby = me.lobby;
		daUser user = me.account.user;
		switch (packet.m_cmd)
		{
		case "lobbyPingReq":
			LobbyPingRetPacket ping = new LobbyPingRetPacket();
			ping.host_room_user_no = HostNo(lobby);
			ping.elapsed_sec = (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - lobby.created);
			ping.user_data = lobby.members.Where(m => m.socket != null).Select(LobbyPlayer).ToArray();
			return ToMe(me, ping);
		case "lbDeckReq":
			LbDeckPacket req = (LbDeckPacket)PacketDataParser.Parse(typeof(LbDeckPacket), packet.m_data);
			RoomMember of = lobby.members.FirstOrDefault(m => m.room_user_data_id == req.room_user_data_id) ?? me;
			LbDeckDataRetPacket deck = new LbDeckDataRetPacket();
			deck.room_user_data_id = of.room_user_data_id;
			deck.room_user_no = of.no;
			deck.deck_unit_data_list = BattleUser(of.account.user, of.room_user_data_id, of.no, of.deck_data_id).deck_info;
			return ToMe(me, deck);
		case "lbVoiceReq":
			LbVoicePacket voice = (LbVoicePacket)PacketDataParser.Parse(typeof(LbVoicePacket), packet.m_data);
			LbVoiceRetPacket said = new LbVoiceRetPacket();
			said.room_user_data_id = me.room_user_data_id;
			said.room_user_no = me.no;
			said.uid = user.uid;
			said.lb_voice_data = voice.lb_voice_data;
			return ToAll(me, said);
		case "battleStandbyReq":
			// ホストの開始 (ランダムの部屋は各自の待機): 部屋の全員がバトルへ
			lobby.standby = true;
			lobby.members.ForEach(m => m_rooms[m.account].room_uids = lobby.members.Select(o => o.account.user.uid).ToArray());
			return ToAll(me, new BattleStandbyRetPacket());
		case "battleStartReq":
			// 部屋の全員が読み込みを終えたら全員に開始を送る
			me.started = true;
			if (lobby.members.Any(m => !m.started))
			{
				return new List<(RoomMember, PacketBase)>();
			}
			BattleStartRetPacket start = new BattleStartRetPacket();
			start.result = 0;
			start.user_data = lobby.members.OrderBy(m => m.no).Select(m =>
			{
				PacketUserData player = new PacketUserData();
				player.room_user_data_id = m.room_user_data_id;
				player.room_user_no = m.no;
				player.uid = m.account.user.uid;
				player.name = m.account.user.name;
				player.level = m.account.user.level;
				return player;
			}).ToArray();
			return ToAll(me, start);
		case "pingReq":
			// 部屋の全員の状態 (各自が送ってきたもの)
			me.state = ((PingPacket)PacketDataParser.Parse(typeof(PingPacket), packet.m_data)).s;
			PingRetPacket users = new PingRetPacket();
			users.u = lobby.members.Select(m =>
			{
				PacketUserStatus status = new PacketUserStatus();
				status.id = m.room_user_data_id;
				status.no = m.no;
				status.s = m.state;
				return status;
			}).ToArray();
			return ToMe(me, users);
		case "unitPositionReq":
			// ユニットを旗に置く: 空いている旗なら部屋の全員に
			UnitSetPacket set = (UnitSetPacket)PacketDataParser.Parse(typeof(UnitSetPacket), packet.m_data);
			UnitSetRetPacket placed = new UnitSetRetPacket();
			placed.flag_mst_id = set.flag_mst_id;
			placed.uid = user.uid;
			placed.room_user_data_id = me.room_user_data_id;
			placed.room_user_no = me.no;
			placed.unit_data = set.unit_data;
			placed.result = lobby.flags.Add(set.flag_mst_id) ? (int)PacketResultType.SUCCEED : 1;
			return placed.result == 0 ? ToAll(me, placed) : ToMe(me, placed);
		case "unitReturnReq":
			UnitUnsetPacket unset = (UnitUnsetPacket)PacketDataParser.Parse(typeof(UnitUnsetPacket), packet.m_data);
			UnitUnsetRetPacket back = new UnitUnsetRetPacket();
			back.flag_mst_id = unset.flag_mst_id;
			back.uid = user.uid;
			back.room_user_data_id = me.room_user_data_id;
			back.unit_data = unset.unit_data;
			lobby.flags.Remove(unset.flag_mst_id);
			return ToAll(me, back);
		case "unitMoveReq":
			// 旗から旗へ: 行き先が空いていれば
			UnitMovePacket move = (UnitMovePacket)PacketDataParser.Parse(typeof(UnitMovePacket), packet.m_data);
			UnitMoveRetPacket moved = new UnitMoveRetPacket();
			moved.flag_mst_id = move.flag_mst_id;
			moved.move_flag_mst_id = move.move_flag_mst_id;
			moved.result = lobby.flags.Add(move.move_flag_mst_id) ? (int)PacketResultType.SUCCEED : 1;
			if (moved.result == 0)
			{
				lobby.flags.Remove(move.flag_mst_id);
				return ToAll(me, moved);
			}
			return ToMe(me, moved);
		case "unitUnionReq":
			UnitUnionPacket union = (UnitUnionPacket)PacketDataParser.Parse(typeof(UnitUnionPacket), packet.m_data);
			UnitUnionRetPacket united = new UnitUnionRetPacket();
			united.flag_mst_id = union.flag_mst_id;
			united.combo = union.combo;
			united.target_unit = union.target_unit;
			united.exec_unit = union.exec_unit;
			return ToAll(me, united);
		case "unitActReq":
			return ToAll(me, UnitAction(me, (UnitActionPacket)PacketDataParser.Parse(typeof(UnitActionPacket), packet.m_data)));
		case "goalActReq":
			GoalActionRetPacket goal = new GoalActionRetPacket();
			goal.goal_hp = ((GoalActionPacket)PacketDataParser.Parse(typeof(GoalActionPacket), packet.m_data)).goal_hp;
			return ToAll(me, goal);
		case "unitReactionReq":
			UnitReactionPacket reaction = (UnitReactionPacket)PacketDataParser.Parse(typeof(UnitReactionPacket), packet.m_data);
			UnitReactionRetPacket reacted = new UnitReactionRetPacket();
			reacted.unit_data = reaction.unit_data;
			reacted.reaction_mst_id = reaction.reaction_mst_id;
			reacted.result = (int)PacketResultType.SUCCEED;
			return ToAll(me, reacted);
		case "voiceReq":
			VoiceRetPacket spoke = new VoiceRetPacket();
			spoke.room_user_data_id = me.room_user_data_id;
			spoke.room_user_no = me.no;
			spoke.uid = user.uid;
			spoke.voice_data = ((VoicePacket)PacketDataParser.Parse(typeof(VoicePacket), packet.m_data)).voice_data;
			return ToAll(me, spoke);
		case "clearReq":
			return Clear(me, (ClearPacket)PacketDataParser.Parse(typeof(ClearPacket), packet.m_data));
		case "continueConfirmReq":
			ContinueConfirmRetPacket confirm = new ContinueConfirmRetPacket();
			confirm.result = 0;
			confirm.continue_user_data = ContinueUser(me);
			return ToAll(me, confirm);
		case "continueReq":
			// 全員が同意したらバトル再開
			me.is_continue = ((ContinuePacket)PacketDataParser.Parse(typeof(ContinuePacket), packet.m_data)).is_continue == 1;
			ContinueRetPacket cont = new ContinueRetPacket();
			cont.result = 0;
			cont.continue_uid = user.uid;
			cont.user_data = lobby.members.OrderBy(m => m.no).Select(ContinueUser).ToArray();
			cont.battle_start = lobby.members.All(m => m.is_continue) ? 1 : 0;
			if (cont.battle_start == 1)
			{
				lobby.members.ForEach(m => m.is_continue = false);
			}
			return ToAll(me, cont);
		}
		return null;
	}

	static PacketContinueUserData ContinueUser(RoomMember member)
	{
		PacketContinueUserData data = new PacketContinueUserData();
		data.room_user_data_id = member.room_user_data_id;
		data.room_user_no = member.no;
		data.uid = member.account.user.uid;
		data.name = member.account.user.name;
		data.is_continue = member.is_continue ? 1 : 0;
		return data;
	}

	// ユニットのアクション: HP はサーバーが持つ (ダメージで減り、回復で増え、ゴールで爆発した敵は0).
	// セクションの敵がみな倒れたら c = 1
	UnitActionRetPacket UnitAction(RoomMember me, UnitActionPacket req)
	{
		Lobby lobby = me.lobby;
		foreach (PacketAction action in req.a ?? new PacketAction[0])
		{
			if (action.k == (int)ePacketActionType.GoalBomb)
			{
				lobby.hp[(action.s.t, action.s.d)] = 0;
			}
			if (action.d.t != (int)ePacketCommonUnitType.Player && action.d.t != (int)ePacketCommonUnitType.Enemy)
			{
				continue;
			}
			int hp;
			if (!lobby.hp.TryGetValue((action.d.t, action.d.d), out hp))
			{
				hp = action.d.a;
			}
			if (action.k == (int)ePacketActionType.Damage)
			{
				hp = Math.Max(0, hp - action.h);
			}
			else if (action.k == (int)ePacketActionType.Heal && hp > 0)
			{
				hp = Math.Min(action.d.a, hp + action.h);
			}
			lobby.hp[(action.d.t, action.d.d)] = action.d.h = hp;
		}

		UnitActionRetPacket res = new UnitActionRetPacket();
		res.b = req.b;
		res.a = req.a ?? new PacketAction[0];
		res.id = me.room_user_data_id;
		res.no = me.no;
		res.uid = me.account.user.uid;
		BattleSection[] sections = RoomEneset(lobby, lobby.quest.quest_mst_id).section_list;
		if (req.b >= 1 && req.b <= sections.Length && !lobby.cleared.Contains(req.b)
		&& sections[req.b - 1].enemy_list.All(e => lobby.hp.TryGetValue(((int)ePacketCommonUnitType.Enemy, e.bs_enemy_info_mst_id), out int left) && left <= 0))
		{
			lobby.cleared.Add(req.b);
			res.c = 1;
		}
		return res;
	}

	// セクションのクリア: 部屋の全員の報告がそろったら、攻撃と支援の一番のユニットと各自の順位を返す
	List<(RoomMember, PacketBase)> Clear(RoomMember me, ClearPacket req)
	{
		Lobby lobby = me.lobby;
		Dictionary<RoomMember, PacketClearMyPoint[]> reports;
		if (!lobby.ranks.TryGetValue(req.bs_no, out reports))
		{
			lobby.ranks[req.bs_no] = reports = new Dictionary<RoomMember, PacketClearMyPoint[]>();
		}
		reports[me] = req.unit_rank ?? new PacketClearMyPoint[0];
		List<(RoomMember, PacketBase)> sends = new List<(RoomMember, PacketBase)>();
		if (lobby.members.Any(m => !reports.ContainsKey(m)))
		{
			return sends;
		}
		int sections = RoomEneset(lobby, lobby.quest.quest_mst_id).section_list.Length;
		var units = reports.SelectMany(r => r.Value.Select(u => (member: r.Key, unit: u))).ToList();
		var attack = units.OrderByDescending(u => u.unit.attack_point).ToList();
		var support = units.OrderByDescending(u => u.unit.support_point).ToList();
		foreach (RoomMember member in lobby.members)
		{
			ClearRetPacket res = new ClearRetPacket();
			res.bs_no = req.bs_no;
			res.is_quest_clear = req.bs_no >= sections ? 1 : 0;
			res.room_user_num = lobby.members.Count;
			res.top_attack_rank = TopRank(attack);
			res.top_support_rank = TopRank(support);
			res.my_attack = MyRank(attack, member);
			res.my_support = MyRank(support, member);
			sends.Add((member, res));
		}
		return sends;
	}

	static PacketClearTopRankData TopRank(List<(RoomMember member, PacketClearMyPoint unit)> order)
	{
		PacketClearTopRankData top = new PacketClearTopRankData();
		if (order.Count > 0)
		{
			top.room_user_no = order[0].member.no;
			top.unit_player_data_id = order[0].unit.unit_player_data_id;
		}
		return top;
	}

	// 自分のユニットで一番順位の高いもの (順位は1から)
	static PacketClearMyRankData MyRank(List<(RoomMember member, PacketClearMyPoint unit)> order, RoomMember me)
	{
		PacketClearMyRankData mine = new PacketClearMyRankData();
		int index = order.FindIndex(u => u.member == me);
		if (index >= 0)
		{
			mine.unit_player_data_id = order[index].unit.unit_player_data_id;
			mine.rank = index + 1;
		}
		return mine;
	}
}
