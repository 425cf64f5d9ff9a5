// Stand-in game server: the web API itself. Each request is a POST of the form field "value" (the request
// object as JSON, encrypted with CryptUtil and Base64-encoded as the NetworkConfig flags say); each answer is
// the game's own response class, filled here and sent back the same way the client parses it.
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using MiniJSON;

public partial class GameApi
{
	// セッションCOOKIEの名前 (login/register で渡し、以後のリクエストで誰かを知る)
	const string SessionCookie = "sid";

	// 引継ぎのIDかパスワードが違う時の result. クライアントにこの値専用の処理は無く、
	// 0 でも -2/-4/-5/-100/22000～22999 でもない値は err_msg をそのままダイアログに出して入力に戻る.
	public const int DataShiftFailed = 1;

	// 引継ぎパスワードの有効期間 (発行から2週間)
	const long DataShiftTerm = 14 * 24 * 60 * 60;

	// true の間はすべてのAPIにメンテナンス (503) を返す
	public bool Maintenance;

	// 結果のルーレットの抽選 (テストは種を決めたものを渡す: StandInServer.RouletteSeed)
	public Random Roulette = Random.Shared;

	readonly object m_lock = new object();
	GameData m_data;

	public static GameApi Map(WebApplication app)
	{
		GameApi api = new GameApi();
		api.m_data = GameData.Load(Path.Combine(AppContext.BaseDirectory, "Data"));
		app.MapGet("/client/{**path}", (string path) => api.Resource(path));
		// バトル (ロビー) のWebSocket
		app.UseWebSockets();
		app.MapGet("/", (HttpContext ctx) => api.LobbySocket(ctx));
		app.MapPost("/{**path}", (HttpContext ctx, string path) => api.Handle(ctx, path));
		return api;
	}

	async Task Handle(HttpContext ctx, string path)
	{
		if (Maintenance)
		{
			ctx.Response.StatusCode = StatusCodes.Status503ServiceUnavailable;
			return;
		}

		string value = string.Empty;
		if (ctx.Request.HasFormContentType)
		{
			IFormCollection form = await ctx.Request.ReadFormAsync();
			value = form["value"].ToString();
		}

		string body;
		lock (m_lock)
		{
			// login/register と引継ぎは端末に組み込まれたキー、それ以外はログインで渡したトークンで暗号化される
			bool login_key = path == "login/register" || path == "data_shift/do_data_shift";
			Account account = login_key ? null : m_data.FindSession(ctx.Request.Cookies[SessionCookie]);
			string key = login_key ? ApePlugin.LoginInterface.HttpLoginToken : account?.token;

			Dictionary<string, object> req = Decode(value, key);
			WebAPIResponseBase res = Dispatch(ctx, path, req, account);
			if (res == null)
			{
				// 無いAPIは無いパスと同じ 404 (クライアントは通信エラーとして扱う)
				Console.Error.WriteLine("stand-in server: unknown endpoint " + path + " " + Json.Serialize(req));
				ctx.Response.StatusCode = StatusCodes.Status404NotFound;
				return;
			}

			if (res.result == -9999)
			{
				res.result = 0;
			}
			res.app_version = GlobalDefine.GetAppVersion();
			res.must_version = GlobalDefine.GetAppVersion();
			res.mst_version = m_data.mst_version;
			body = Encode(res, key);
		}

		ctx.Response.Headers["LAST-ACCESSTIME"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
		ctx.Response.ContentType = "text/plain";
		await ctx.Response.WriteAsync(body);
	}

	WebAPIResponseBase Dispatch(HttpContext ctx, string path, Dictionary<string, object> req, Account account)
	{
		switch (path)
		{
		case "login/register":
			return Register(ctx, Req<HttpLoginReq>(req));
		case "data_shift/do_data_shift":
			return DoDataShift(Req<HttpDataMigrationReq>(req));
		}

		if (account == null)
		{
			// トークンが分からないので、クライアントには解析できない応答になる (result -2 扱い)
			Console.Error.WriteLine("stand-in server: no session for " + path);
			return new WebAPIResponseBase();
		}

		if (path.StartsWith("game_mst/"))
		{
			WebAPIResponseBase mst = m_data.GetMaster(path.Substring("game_mst/".Length));
			if (mst != null)
			{
				return mst;
			}
		}

		switch (path)
		{
		case "data_shift/regist_data_shift":
			return RegistDataShift(account, Req<HttpUserPasswordReq>(req));
		case "game_data/user":
			// サモナーズランキングの報酬の数と次の報酬までは、そのアカウントのポイントから
			UpdateRankingRewards(account);
			return account.user;
		case "game_data/friend":
			return FriendData(account);
		case "friend/search_by_id":
			return SearchFriend(account, Req<HttpFriendSearchReq>(req));
		case "friend/apply":
			return ApplyFriend(account, Req<HttpFriendReq>(req));
		case "friend/accept":
			return AcceptFriend(account, Req<HttpFriendReq>(req));
		case "friend/reject":
			return RemoveFriend(account, m_applications.Remove((Req<HttpFriendReq>(req).friend_uid, account.user.uid)));
		case "friend/cancel":
			return RemoveFriend(account, m_applications.Remove((account.user.uid, Req<HttpFriendReq>(req).friend_uid)));
		case "friend/get_friend_point_bonus":
			return GetFriendPointBonus(account, Req<HttpGetFriendPointBonusReq>(req));
		case "friend/dissolve":
			return RemoveFriend(account, Friendships().Remove(Pair(account.user.uid, Req<HttpFriendReq>(req).friend_uid)));
		case "game_data/ranking":
			return QuestRanking(account, Req<HttpRankingReq>(req));
		case "game_data/friend_ranking":
			return FriendRanking(account, Req<HttpRankingReq>(req));
		case "home/info":
			daHome home = m_data.LoadData<daHome>("home.json");
			home.present_num = account.user.present_num;
			// フレンドがシェアヒーローを使った回数と、それで貰ったガチャポイント (一度だけ知らせる)
			home.share_count = account.share_count;
			home.add_gacha_point = account.share_count * ((daConfig)m_data.GetMaster("conf")).friend_conf.share_gacha_point;
			account.share_count = 0;
			// アイテムショップの商品 (Data/shop.json): 販売期間中のものがあればホームのショップアイコンが開く
			home.shop_list = ((HttpShopDataRes)ShopData()).shop_info;
			// バナーのヒーロー (Data/home.json) の最大の体力と攻撃力: マスタの値から、合成の規則 (1レベルにマスタの値の1割) で最大レベルまで
			foreach (BannerUnitInfo hero in home.banner_list.SelectMany(b => b.unit_info ?? new BannerUnitInfo[0]))
			{
				PlayerMstUnit hero_mst = ((daUnit)m_data.GetMaster("unit")).player_info.First(p => p.unit_player_mst_id == hero.unit_player_mst_id);
				hero.max_hp = hero_mst.unit_info.hp + (hero_mst.GetMaxLv() - 1) * (hero_mst.unit_info.hp / 10);
				hero.max_attack = hero_mst.unit_info.attack + (hero_mst.GetMaxLv() - 1) * (hero_mst.unit_info.attack / 10);
			}
			return home;
		case "tutorial/intro":
			// 利用規約に同意: チュートリアルは導入から
			HttpTutorialIntroRes intro = new HttpTutorialIntroRes();
			account.user.tutorial_step = intro.tutorial_step = (int)TutorialManager.eStep.S001_Intro;
			return intro;
		case "login_bonus/give_login_bonus":
			return GiveLoginBonus(account);
		case "deck/update":
			return UpdateDeck(account, Req<HttpUpdateDeckReq>(req));
		case "unit/sell":
			return SellUnits(account, Req<HttpSellReq>(req));
		case "unit/exchange":
			return ExchangeUnits(account, Req<HttpSellReq>(req));
		case "unit/protect":
			return ProtectUnit(account, Req<HttpSetUnitLockReq>(req));
		case "unit/increase_unit_max_num":
			return IncreaseUnitMax(account);
		case "user/set_main_unit":
			return SetMainUnit(account, Req<HttpSetMainUnitReq>(req));
		case "gacha/gacha_info":
			return GachaTop(account);
		case "gacha/process":
			return GachaProcess(account, Req<HttpGachaProcessReq>(req));
		case "guild/get_joined_guild_id":
			return GetJoinedGuildId(Req<HttpGetJoinedGuildReq>(req));
		case "guild/create":
			return CreateGuild(account, Req<HttpCreateGuildReq>(req));
		case "guild/guild_data":
			return GuildData(Req<HttpGuildDataReq>(req));
		case "guild/is_joined":
			return IsJoinedGuild(Req<HttpIsJoinedGuildReq>(req));
		case "guild/search":
			return SearchGuild(Req<HttpGuildSearchReq>(req));
		case "guild/recommend_search":
			return RecommendGuild(Req<HttpGuildRecomendSearchReq>(req));
		case "guild/join_request":
			return JoinRequest(account, Req<HttpGuildJoinReq>(req));
		case "guild/join":
			return JoinGuild(account, Req<HttpGuildJoinReq>(req));
		case "guild/join_request_cancel":
			return JoinRequestCancel(account, Req<HttpGuildJoinRequestCancelReq>(req));
		case "guild/join_request_approval":
			return JoinApproval(account, Req<HttpGuildJoinApprovalReq>(req));
		case "guild/join_request_refuse":
			return JoinRefuse(account, Req<HttpGuildJoinRefuseReq>(req));
		case "guild/invitation":
			return Invitation(account, Req<HttpGuildInvitationReq>(req));
		case "guild/invitation_approval":
			return InvitationApproval(account, Req<HttpGuildInvitationApprovalReq>(req));
		case "guild/invitation_refuse":
			return InvitationRefuse(account, Req<HttpGuildInvitationRefuseReq>(req));
		case "guild/invitation_cancel":
			return InvitationCancel(account, Req<HttpGuildInvitationCancelReq>(req));
		case "guild/join_request_invitation_guild_list":
			return JoinRequestInvitationGuildList(account);
		case "guild/update":
			return UpdateGuild(account, Req<HttpUpdateGuildReq>(req));
		case "guild/expel":
			return Expel(account, Req<HttpExpelReq>(req));
		case "guild/master_change":
			return MasterChange(account, Req<HttpMasterChangeReq>(req));
		case "guild/leave":
			return LeaveGuild(account, Req<HttpGuildLeaveReq>(req));
		case "guild/activity_history":
			return GuildActivityHistory(Req<HttpGuildActivityHistoryReq>(req));
		case "user/other_user_profile":
			return OtherUserProfile(Req<HttpOtherUserProfileReq>(req));
		case "summoners_ranking/ranking_info":
			return RankingInfo(account, true);
		case "summoners_ranking/point_reward":
			return PointReward(account, req, false);
		case "summoners_ranking/point_reward_all":
			return PointReward(account, req, true);
		case "unit_merg/confirm":
			return ConfirmMerge(account, Req<HttpUnitMergeReq>(req));
		case "unit_merg/merg":
			return Merge(account, Req<HttpUnitMergeReq>(req));
		case "unit_evol/evol":
			return Evolve(account, Req<HttpUnitEvolReq>(req));
		case "game_data/shop":
			return ShopData();
		case "game_data/sale":
			return SaleData();
		case "emblem/get":
			return UserEmblems(account.user);
		case "user/set_profile":
			return SetProfile(account, Req<HttpUserProfileRequest>(req));
		case "setting/update_push":
			return UpdatePush(account, Req<HttpUserSettingRequest>(req));
		case "catalog_bonus/receive":
			return ReceiveCatalogBonus(account, Req<HttpCatalogBonusProcessReq>(req));
		case "user/use_item":
			return UseItem(account, Req<HttpUseItemReq>(req));
		case "user/use_open_area_item":
			return UseOpenAreaItem(account, Req<HttpUseOpenAreaItemReq>(req));
		case "shop/sale_list":
			return SaleList(account);
		case "shop/buy":
			return ShopBuy(account, Req<HttpShopBuyReq>(req));
		case "game_data/present":
			return PresentList(account);
		case "present/process":
			return PresentAccept(account, Req<HttpPresentAcceptProcessReq>(req).present_data_id);
		case "present/process_all":
			return PresentAccept(account, -1);
		case "mission/mission_list":
			return MissionList(account, Req<HttpMissionProcessReq>(req));
		case "mission/reward":
			return MissionReward(account, Req<HttpMissionRewardProcessReq>(req));
		case "user/update_first_tutorial":
			return UpdateFirstTutorial(account, Req<HttpUpdateFirstTutorialReq>(req));
		case "game_data/drama":
			return Drama(Req<HttpDramaReq>(req));
		case "battle/solo_battle":
			return SoloBattle(account, Req<HttpSoloBattleReq>(req));
		case "battle/quest_unit":
			return QuestUnit(account, Req<HttpBattleInfoReq>(req));
		case "battle/battle_map":
			return BattleMap(account);
		case "battle/eneset":
			return Eneset(account);
		case "battle/make_id_lobby":
			HttpMakeIdLobbyReq make = Req<HttpMakeIdLobbyReq>(req);
			return MakeLobby(ctx, account, make.quest_mst_id, make.schedule_no, make.deck_data_id, make.pass, 0, null);
		case "battle/search_by_lobby_id":
			return SearchLobby(Req<HttpSearchIdLobbyReq>(req));
		case "battle/join_by_lobby_id":
			return JoinLobby(ctx, account, Req<HttpJoinIdLobbyReq>(req));
		case "battle/random_matching":
			return RandomMatch(ctx, account, Req<HttpRandomMatchReq>(req));
		case "battle/draw_eneset":
			return DrawEneset(account, Req<HttpBattleDrawEnesetReq>(req));
		case "battle_result/execute":
			return BattleResult(account, Req<HttpBattleResultReq>(req));
		case "battle/battle_continue":
			return BattleContinue(account, Req<HttpBattleContinueReq>(req));
		case "battle/giveup":
			return BattleGiveup(account, Req<HttpBattleGiveupReq>(req));
		case "battle/loading_timeout":
			return LoadingTimeout(account, Req<HttpBattleReturnUseItemReq>(req));
		case "tutorial/battle1_result":
			return TutorialBattleResult(account, TutorialManager.eStep.S001_Intro);
		case "tutorial/battle2_result":
			return TutorialBattleResult(account, TutorialManager.eStep.S500_Hermes);
		case "tutorial/battle3_result":
			return TutorialBattleResult(account, TutorialManager.eStep.S600_Hermes2);
		case "tutorial/unit_merg":
			return TutorialUnitMerge(account, Req<HttpUnitMergeReq>(req));
		case "tutorial/gacha":
			return TutorialGacha(account);
		case "tutorial/update_deck":
			return TutorialUpdateDeck(account, Req<HttpUpdateDeckReq>(req));
		case "tutorial/set_player_name":
			return TutorialNameEntry(account, Req<HttpTutorialNameEntryReq>(req));
		}

		return null;
	}

	// 新しい端末IDなら新規ユーザーを作る. どちらもトークンを発行し、セッションCOOKIEを渡す.
	WebAPIResponseBase Register(HttpContext ctx, HttpLoginReq req)
	{
		Account account = m_data.FindUuid(req.uuid) ?? m_data.NewAccount(req.uuid);
		account.token = GameData.NewToken();

		string session = GameData.NewToken();
		m_data.sessions[session] = account;
		ctx.Response.Cookies.Append(SessionCookie, session);

		HttpLoginRes res = new HttpLoginRes();
		res.token = account.token;
		res.play_type = 0;
		res.ex_id_encrypted = account.user.uid.ToString();
		res.iv = GameData.NewToken();
		return res;
	}

	// 引継ぎパスワードを発行する
	WebAPIResponseBase RegistDataShift(Account account, HttpUserPasswordReq req)
	{
		account.password = req.password;
		account.user.data_shift_limit_date = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + DataShiftTerm;

		HttpUserPasswordRes res = new HttpUserPasswordRes();
		res.limit_date = account.user.data_shift_limit_date;
		res.ex_id_encrypted = account.user.uid.ToString();
		res.iv = GameData.NewToken();
		return res;
	}

	// ID とパスワードが合えば、そのアカウントをこの端末IDのものにする
	WebAPIResponseBase DoDataShift(HttpDataMigrationReq req)
	{
		Account account = m_data.FindMyId(CommonUtil.ParseMyIdString(req.my_id ?? string.Empty));
		if (account == null || string.IsNullOrEmpty(account.password) || account.password != req.password
		|| account.user.data_shift_limit_date < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
		{
			WebAPIResponseBase fail = new HttpUserDataTransitionRes();
			fail.result = DataShiftFailed;
			fail.err_msg = Message.GetMessageDesc(eMessageCode.FailToDataTransition).message;
			return fail;
		}

		// この端末の今までのアカウントは端末から外れる
		Account old = m_data.FindUuid(req.uuid);
		if (old != null)
		{
			old.uuid = null;
		}
		account.uuid = req.uuid;
		account.password = null;
		account.user.data_shift_limit_date = 0;

		HttpUserDataTransitionRes res = new HttpUserDataTransitionRes();
		res.ex_id_encrypted = account.user.uid.ToString();
		res.iv = GameData.NewToken();
		return res;
	}

	// ログインボーナスキャンペーンの期間 (Data/login_bonus.json: ボーナスは campaign_bonus_list)
	class LoginBonusCampaign
	{
		public long campaign_start_date;
		public long campaign_end_date;
	}

	// その日最初の呼び出しならカレンダー (Data/login_bonus.json) の今日の分と開催中のキャンペーンの分をプレゼントボックスに入れて渡す.
	// 同じ日の2回目は空のリスト (空なら Home はそのまま先へ進む). 日付は日本時間で替わる.
	WebAPIResponseBase GiveLoginBonus(Account account)
	{
		HttpLoginBonusProcessRes res = m_data.LoadData<HttpLoginBonusProcessRes>("login_bonus.json");
		LoginBonusCampaign campaign = m_data.LoadData<LoginBonusCampaign>("login_bonus.json");
		LoginBonusItem[] campaign_bonus = res.campaign_bonus_list;
		DateTimeOffset now = DateTimeOffset.UtcNow;
		TimeSpan jst = TimeSpan.FromHours(9);
		bool given = DateTimeOffset.FromUnixTimeSeconds(account.last_login_bonus_date).ToOffset(jst).Date == now.ToOffset(jst).Date;
		res.login_bonus_list = res.total_login_bonus_list = res.campaign_bonus_list = new LoginBonusItem[0];
		List<MissionResponseSingle> missions = Missions(account.user);
		if (!given)
		{
			account.last_login_bonus_date = now.ToUnixTimeSeconds();
			account.total_login_num++;
			LoginBonusCalenderItem today = res.login_bonus_calender_list[(account.total_login_num - 1) % res.login_bonus_calender_list.Length];
			res.login_bonus_list = today.daily_bonus;
			res.total_login_bonus_list = today.total_bonus;
			if (campaign.campaign_start_date <= now.ToUnixTimeSeconds() && now.ToUnixTimeSeconds() < campaign.campaign_end_date)
			{
				res.campaign_bonus_list = campaign_bonus;
			}
			// ボーナスはプレゼントボックスへ (受け取った時にユーザーに付く)
			foreach (LoginBonusItem item in today.daily_bonus.Concat(today.total_bonus))
			{
				AddPresent(account.user, item.item_info, "ログインボーナス");
			}
			foreach (LoginBonusItem item in res.campaign_bonus_list)
			{
				AddPresent(account.user, item.item_info, "ログインボーナスキャンペーン");
			}

			// 期間の終わったデイリー (次の日まで) とウィークリー (次の月曜まで) のミッションは新しい期間でやり直す
			DateTimeOffset day = new DateTimeOffset(now.ToOffset(jst).Date, jst);
			foreach (MissionResponseSingle mission in missions.Where(m => m.end_date <= now.ToUnixTimeSeconds()))
			{
				DateTimeOffset end = mission.mission_type_mst_id == (int)daMission.eType.DailyMission ? day.AddDays(1)
					: mission.mission_type_mst_id == (int)daMission.eType.WeeklyMission ? day.AddDays(7 - ((int)day.DayOfWeek + 6) % 7) : DateTimeOffset.MinValue;
				if (end == DateTimeOffset.MinValue) continue;
				mission.start_date = day.ToUnixTimeSeconds();
				mission.end_date = mission.limit_date = end.ToUnixTimeSeconds();
				mission.progress = 0;
				mission.is_complete = mission.is_reward_received = mission.is_read = false;
			}
			account.user.mission_reward_count = missions.Count(m => m.is_complete && !m.is_reward_received);
		}
		res.last_login_bonus_date = account.last_login_bonus_date;
		res.total_login_num = account.total_login_num;

		// 次の累計ボーナス: 何日後か、そのクリスタル数
		int days = res.login_bonus_calender_list.Length;
		for (int i = 1; i <= days; i++)
		{
			LoginBonusItem[] total = res.login_bonus_calender_list[(account.total_login_num - 1 + i) % days].total_bonus;
			if (total.Length > 0)
			{
				res.next_total_login_num = i;
				res.next_crystal_num = total.Where(t => t.item_info.type == (int)eItemType.Crystal).Sum(t => t.item_info.num);
				break;
			}
		}

		// 今のデイリーミッションとウィークリーミッション
		res.daily_missions = missions.Where(m => m.mission_type_mst_id == (int)daMission.eType.DailyMission).ToArray();
		res.weekly_mission = missions.FirstOrDefault(m => m.mission_type_mst_id == (int)daMission.eType.WeeklyMission);
		res.mission_reward_count = account.user.mission_reward_count;
		res.present_num = account.user.present_num;
		return res;
	}

	// リソース: バージョンファイル flist.fbin は空のリスト (ダウンロードするものは無い).
	// アセットバンドルは無いので、エンジンのスタンドインが空のアセット1つと読む "型 名前" を返す
	IResult Resource(string path)
	{
		if (Path.GetFileName(path) == ResourceConfig.ResourceVersionFile)
		{
			return Results.Text("1.0," + m_data.mst_version.resource + "\n" + BattleEffectList());
		}
		Console.Error.WriteLine("stand-in server: no resource " + path);
		string folder = Path.GetFileName(Path.GetDirectoryName(path));
		string type = folder == "Image" ? "Texture2D" : folder == "Motion" ? "AnimationClip" : folder == "Sound" || folder == "Voice" ? "AudioClip" : "GameObject";
		return Results.Bytes(Encoding.UTF8.GetBytes(type + " " + Path.GetFileNameWithoutExtension(path)));
	}

	static T Req<T>(Dictionary<string, object> req) where T : new()
	{
		T obj = new T();
		Json.ToObject(obj, req);
		return obj;
	}

	// WebAPIRequestBase.GetSendData の逆: Base64 → 復号 → JSON
	static Dictionary<string, object> Decode(string value, string key)
	{
		try
		{
			byte[] bin = NetworkConfig.HttpBase64Encoding ? Convert.FromBase64String(value) : Encoding.UTF8.GetBytes(value);
			if (NetworkConfig.HttpEncryption && !string.IsNullOrEmpty(key))
			{
				bin = new CryptUtil(key).Decode(bin);
			}
			return Json.Deserialize(Encoding.UTF8.GetString(bin)) as Dictionary<string, object> ?? new Dictionary<string, object>();
		}
		catch (Exception e)
		{
			Console.Error.WriteLine("stand-in server: unreadable request: " + e.Message);
			return new Dictionary<string, object>();
		}
	}

	// WebAPIDataParser.ExecParse の逆: JSON (か MessagePack) → 暗号化 → Base64
	static string Encode(WebAPIResponseBase res, string key)
	{
		bool connection = NetworkConfig.HttpConnection;
		byte[] bin = NetworkConfig.HttpUseMessagePack && connection
			? new MsgPack.ObjectPacker().Pack(res)
			: Encoding.UTF8.GetBytes(Json.Serialize(res));
		if (NetworkConfig.HttpEncryption && connection && !string.IsNullOrEmpty(key))
		{
			bin = new CryptUtil(key).Encode(bin);
		}
		return NetworkConfig.HttpBase64Encoding ? Convert.ToBase64String(bin) : Encoding.UTF8.GetString(bin);
	}
}
