// Stand-in game server: the multiplayer lobby and the start of its battle. battle/make_id_lobby and battle/random_matching open a room for
// a quest as battle/solo_battle does (the stamina is spent) and answer where its WebSocket is: this server, on
// the same port (GET / with room_user_data_id and token). On the socket each text message is a packet as the
// client's PacketDataParser writes it (JSON or MessagePack per NetworkConfig.SocketUseMessagePack, encrypted
// with the user's token, Base64), named by its cmdKey. The room holds its one player, who is the host; no
// other client joins.
using System.Net.WebSockets;
using System.Text;
using Microsoft.AspNetCore.Http;

public partial class GameApi
{
	// ロビー: room_user_data_id → 部屋の持ち主と入室トークン
	class Lobby
	{
		public Account account;
		public SoloRoom room;
		public string ws_token;
		public long created;
	}

	readonly Dictionary<long, Lobby> m_lobbies = new Dictionary<long, Lobby>();

	// ランダムマッチの部屋が4人を待つ秒数 (そろわなければクライアントが解散する)
	const int RandomMatchLimitSec = 30;

	// ロビーを作る (合言葉付き) / ランダムマッチ (相手はいないので自分だけの部屋)
	WebAPIResponseBase MakeLobby(HttpContext ctx, Account account, int quest_mst_id, int schedule_no, int deck_data_id, int pass, int limit_sec)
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

		Lobby lobby = new Lobby();
		lobby.account = account;
		lobby.room = m_rooms[account];
		lobby.ws_token = GameData.NewToken();
		lobby.created = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		m_lobbies[res.room_user_data_id] = lobby;

		res.my_id = account.user.my_id;
		res.pass = pass;
		res.limit_sec = limit_sec;
		res.timeout_msec = 0;
		res.ws_uri = "ws://" + ctx.Request.Host.Host;
		res.ws_port = ctx.Request.Host.Port ?? 80;
		res.ws_token = lobby.ws_token;
		return res;
	}

	// マルチで敵の出現を決める (ホストが待機の前に呼ぶ): 部屋の敵セットは battle/eneset が読む
	WebAPIResponseBase DrawEneset(Account account, HttpBattleDrawEnesetReq req)
	{
		WebAPIResponseBase res = new WebAPIResponseBase();
		SoloRoom room;
		if (!m_rooms.TryGetValue(account, out room) || room.room_data_id != req.room_data_id)
		{
			res.result = BattleRefused;
			res.err_msg = "バトルの情報がありません。";
		}
		return res;
	}

	// ロビーのWebSocket
	async Task LobbySocket(HttpContext ctx)
	{
		if (!ctx.WebSockets.IsWebSocketRequest)
		{
			ctx.Response.StatusCode = StatusCodes.Status400BadRequest;
			return;
		}
		Lobby lobby;
		lock (m_lock)
		{
			long id;
			long.TryParse(ctx.Request.Query["room_user_data_id"], out id);
			if (!m_lobbies.TryGetValue(id, out lobby) || lobby.ws_token != ctx.Request.Query["token"])
			{
				lobby = null;
			}
		}
		if (lobby == null)
		{
			ctx.Response.StatusCode = StatusCodes.Status403Forbidden;
			return;
		}

		using System.Net.WebSockets.WebSocket socket = await ctx.WebSockets.AcceptWebSocketAsync();
		byte[] buf = new byte[8192];
		MemoryStream message = new MemoryStream();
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

			SocketResponse packet = PacketDataParser.CmdParse(text, lobby.account.token);
			if (packet == null)
			{
				continue;
			}
			if (packet.m_cmd == "lobbyExitReq")
			{
				// 退室: 部屋を閉じる (クライアントはソケットが閉じたのを見てロビーを出る)
				lock (m_lock)
				{
					m_lobbies.Remove(lobby.room.room_data_id);
				}
				await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
				break;
			}
			PacketBase answer;
			lock (m_lock)
			{
				answer = LobbyAnswer(lobby, packet);
			}
			if (answer == null)
			{
				Console.Error.WriteLine("stand-in server: unknown lobby packet " + packet.m_cmd);
				continue;
			}
			byte[] data = Encoding.UTF8.GetBytes(PacketDataParser.SendFormat(answer, lobby.account.token));
			await socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, CancellationToken.None);
		}
	}

	// 部屋の一人 (ホスト, 1番)
	static PacketLobbyPlayerData LobbyPlayer(Lobby lobby)
	{
		daUser user = lobby.account.user;
		PacketLobbyPlayerData me = new PacketLobbyPlayerData();
		me.room_user_data_id = lobby.room.room_data_id;
		me.room_user_no = 1;
		me.uid = user.uid;
		me.name = user.name;
		me.item_effect_data_list = new PacketLbItemEffectData[0];
		return me;
	}

	PacketBase LobbyAnswer(Lobby lobby, SocketResponse packet)
	{
		switch (packet.m_cmd)
		{
		case "lobbyPingReq":
			LobbyPingRetPacket ping = new LobbyPingRetPacket();
			ping.host_room_user_no = 1;
			ping.elapsed_sec = (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - lobby.created);
			ping.user_data = new[] { LobbyPlayer(lobby) };
			return ping;
		case "lbDeckReq":
			LbDeckPacket req = (LbDeckPacket)PacketDataParser.Parse(typeof(LbDeckPacket), packet.m_data);
			daUser user = lobby.account.user;
			DeckDataInfo deck = user.deck_info.First(d => d.deck_data_id == lobby.room.deck_data_id);
			LbDeckDataRetPacket ret = new LbDeckDataRetPacket();
			ret.room_user_data_id = req.room_user_data_id;
			ret.room_user_no = req.room_user_no;
			ret.deck_unit_data_list = deck.deck_unit_list.Select(u => user.unit_info.FirstOrDefault(unit => unit.unit_player_data_id == u.unit_player_data_id)).ToArray();
			return ret;
		case "battleStandbyReq":
			// 全員 (一人) そろったのでバトル開始
			return new BattleStandbyRetPacket();
		// バトル: 部屋の一人がそろったので開始 / 各自の状態 (送ってきたもの) を返す
		case "battleStartReq":
			BattleStartRetPacket start = new BattleStartRetPacket();
			start.result = 0;
			PacketUserData player = new PacketUserData();
			player.room_user_data_id = lobby.room.room_data_id;
			player.room_user_no = 1;
			player.uid = lobby.account.user.uid;
			player.name = lobby.account.user.name;
			player.level = lobby.account.user.level;
			start.user_data = new[] { player };
			return start;
		case "pingReq":
			PingPacket state = (PingPacket)PacketDataParser.Parse(typeof(PingPacket), packet.m_data);
			PingRetPacket users = new PingRetPacket();
			users.u = new[] { new PacketUserStatus() };
			users.u[0].id = lobby.room.room_data_id;
			users.u[0].no = 1;
			users.u[0].s = state.s;
			return users;
		}
		return null;
	}
}
