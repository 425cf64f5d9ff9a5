// Stand-in game server: the solo battle. battle/solo_battle opens a room for a quest (the stamina is
// spent; an EX campaign's quest spends an EX ticket at battle/quest_unit instead), battle/quest_unit gives the
// room's units, battle/battle_map and battle/eneset the quest's map
// and enemies (Data/battle.json), and battle_result/execute closes the room with what the client reports:
// the clear, its first-clear rewards (an EX quest's EX reward), the time record, the experience and the missions' progress; a lost
// battle's battle/battle_continue spends a continue ticket or a crystal, battle/giveup closes the room, and a
// multiplayer battle whose loading timed out (battle/loading_timeout) closes it and gives its stamina (or EX ticket) back.
public partial class GameApi
{
	// ソロバトルの部屋: アカウント → 今の部屋 (battle_map / eneset / 結果はパラメータ無しでこれを読む)
	class SoloRoom
	{
		public long room_data_id;
		public QuestInfo quest;
		public int deck_data_id;
		public int[] room_uids;	// マルチ: バトルを始めた部屋の人たち
		public int continues;
		public UnitDataInfo share_unit;	// ソロ: 借りたフレンドのシェアヒーローと、それが入るデッキの枠 (deck_unit_data_id)、その持ち主
		public int share_slot;
		public int share_uid;
	}

	// Data/battle.json
	class BattleData
	{
		public string[] tips_list;
		public int tips_chara;
		public int goal_hp;
		public string[] effect_bundles;
		public daStageInfo[] battle_map_list;
		public QuestEneset[] eneset_list;
		public ExReward[] ex_reward_list;
		public QuestHint[] hint_list;
		public int giveup_repayment_rate;
		public QuestFirstBattleBonus[] first_battle_bonus_list;
	}

	// クエストの初めての共闘のボーナス (一緒に戦った人ごとに一度)
	class QuestFirstBattleBonus
	{
		public int quest_mst_id;
		public ItemInfo item;
	}

	// 共闘したことのある二人 (uid, 相手の uid)
	readonly HashSet<(int, int)> m_battled_together = new HashSet<(int, int)>();

	// クエストのヒント (負けた時のリタイアのダイアログに出る)
	class QuestHint
	{
		public int quest_mst_id;
		public string hint;
	}

	class QuestEneset : daEneset
	{
		public int quest_mst_id;
		public int exp;
	}

	// EXキャンペーンのクエストのクリアで渡すEX報酬
	class ExReward : ExRewardInfo
	{
		public int quest_ex_campaign_mst_id;
	}

	readonly Dictionary<Account, SoloRoom> m_rooms = new Dictionary<Account, SoloRoom>();
	long m_next_room_data_id;

	// その人の部屋 (番号が違えば無し)
	SoloRoom Room(Account account, long room_data_id)
	{
		return m_rooms.TryGetValue(account, out SoloRoom room) && room.room_data_id == room_data_id ? room : null;
	}

	// 部屋が無い時の答え
	static T NoRoom<T>(T res) where T : WebAPIResponseBase
	{
		res.result = BattleRefused;
		res.err_msg = "バトルの情報がありません。";
		return res;
	}

	// クエストを探す (Data/field.json)
	QuestInfo FindQuest(int quest_mst_id)
	{
		daField field = (daField)m_data.GetMaster("field");
		return field.field_quest_list.FirstOrDefault(q => q.quest_mst_id == quest_mst_id);
	}

	// クエストのエリアのEXキャンペーン (無ければ null): そのクエストはスタミナでなくEXチケットで遊ぶ
	QuestExCampaignInfo ExCampaign(QuestInfo quest)
	{
		return ((daField)m_data.GetMaster("field")).GetExArea(quest.area_mst_id);
	}

	// クエストのスタミナ: エリアのスタミナキャンペーン (Data/home.json、ホームで client が受け取るもの) が 1/2 なら半分、1/3 なら
	// 3分の1 に、切り上げて (FieldComm.GetBattleStamina が示す通り)
	int StaminaCost(QuestInfo quest)
	{
		List<AreaCampaignInfo> campaign = m_data.LoadData<daHome>("home.json").GetAreaCampaignInfo(quest.area_mst_id, eCampaignType.Stamina);
		eCampaignRateType rate = campaign.Count > 0 ? campaign[0].rate_type : eCampaignRateType.None;
		double divisor = rate == eCampaignRateType.Third ? 2.0 : rate == eCampaignRateType.fourth ? 3.0 : 1.0;
		return (int)Math.Ceiling(quest.stamina / divisor);
	}

	// 部屋を作ってスタミナを使う
	WebAPIResponseBase SoloBattle(Account account, HttpSoloBattleReq req)
	{
		QuestInfo quest = FindQuest(req.quest_mst_id);
		daUser user = account.user;
		DeckDataInfo deck = user.deck_info?.FirstOrDefault(d => d.deck_data_id == req.deck_data_id);
		daRoomInfo res = new daRoomInfo();
		if (quest == null || deck == null)
		{
			res.result = BattleRefused;
			res.err_msg = "クエストを開始できません。";
			return res;
		}

		// スタミナ: 今の値 (時間で回復した分を含む) から使う (EXクエストは使わず、battle/quest_unit がEXチケットを使う)
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		int stamina = daUser.GetStaminaInfo(user.stamina, user.stamina_max, user.stamina_updated).m_stamina;
		int cost = ExCampaign(quest) != null ? 0 : StaminaCost(quest);
		if (stamina < cost)
		{
			res.result = BattleRefused;
			res.err_msg = "スタミナが足りません。";
			return res;
		}
		user.stamina = stamina - cost;
		user.stamina_updated = now;
		user.last_deck_data_id = deck.deck_data_id;

		SoloRoom room = new SoloRoom();
		room.room_data_id = ++m_next_room_data_id;
		room.quest = quest;
		room.deck_data_id = deck.deck_data_id;
		m_rooms[account] = room;
		// フレンドのシェアヒーロー: 選んだ枠に入り、使われた回数は持ち主の次のホームで conf のガチャポイントと一緒に知らされる
		Account owner = Friendships().Contains(Pair(user.uid, req.share_uid)) ? m_data.FindUid(req.share_uid) : null;
		room.share_unit = owner?.user.unit_info.FirstOrDefault(u => u.unit_player_data_id == req.share_unit_player_data_id);
		room.share_slot = req.select_deck_unit_data_id;
		room.share_uid = req.share_uid;
		if (room.share_unit != null)
		{
			owner.share_count++;
			owner.user.gacha_point += ((daConfig)m_data.GetMaster("conf")).friend_conf.share_gacha_point;
		}
		// 遊べるクエストはバトルの前に記録を持つ (無ければクリア無しで作る). battle/quest_unit のエリア情報で
		// クライアントに渡り、結果はそれと比べて初回クリアの演出をする
		QuestClear(user, quest);

		res.room_data_id = room.room_data_id;
		res.room_user_data_id = room.room_data_id;
		res.room_user_data_no = 1;
		res.area_mst_id = quest.area_mst_id;
		res.quest_mst_id = quest.quest_mst_id;
		res.schedule_no = req.schedule_no;
		res.last_deck_data_id = deck.deck_data_id;
		res.master_uid = user.uid;
		BattleData data = m_data.LoadData<BattleData>("battle.json");
		res.tips_list = data.tips_list;
		res.tips_chara = data.tips_chara;
		return res;
	}

	// 部屋のユニット: 自分のデッキ (CPU 無し) とスタミナ、エリアのクリア情報. EXクエストはここでEXチケットを1枚使う
	WebAPIResponseBase QuestUnit(Account account, HttpBattleInfoReq req)
	{
		daBattleInfo res = new daBattleInfo();
		SoloRoom room = Room(account, req.room_data_id);
		if (room == null)
		{
			return NoRoom(res);
		}
		daUser user = account.user;
		if (ExCampaign(room.quest) != null)
		{
			// 今の枚数 (日ごとの回復を含む) から使う
			int tickets = daUser.GetExTicketInfo(user.ex_ticket, user.ex_ticket_updated).m_ex_ticket;
			if (tickets < 1)
			{
				res.result = BattleRefused;
				res.err_msg = "EXチケットがありません。";
				return res;
			}
			user.ex_ticket = tickets - 1;
			user.ex_ticket_updated = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		res.hint = m_data.LoadData<BattleData>("battle.json").hint_list.FirstOrDefault(h => h.quest_mst_id == room.quest.quest_mst_id)?.hint ?? "";
		res.goal_hp = m_data.LoadData<BattleData>("battle.json").goal_hp;
		res.initial_mana = room.quest.initial_mana;
		res.stamina = user.stamina;
		res.stamina_updated = user.stamina_updated;
		res.ex_ticket = user.ex_ticket;
		res.ex_ticket_updated = user.ex_ticket_updated;
		res.gacha_point = user.gacha_point;
		// マルチは部屋の全員
		res.battle_user_info = LobbyUsers(room.room_data_id, false) ?? new[] { BattleUser(user, room.room_data_id, 1, room.deck_data_id) };
		res.battle_cpu_info = LobbyUsers(room.room_data_id, true) ?? new BattleUserInfo[0];
		// ソロで借りたシェアヒーローは選んだ枠に
		int share_slot = room.share_unit == null ? -1 : Array.FindIndex(user.deck_info.First(d => d.deck_data_id == room.deck_data_id).deck_unit_list, u => u.deck_unit_data_id == room.share_slot);
		if (share_slot >= 0)
		{
			res.battle_user_info[0].deck_info[share_slot] = room.share_unit;
		}
		res.area_info = AreaClear(user, room.quest.area_mst_id);
		return res;
	}

	// バトルの一人: デッキのユニット
	static BattleUserInfo BattleUser(daUser user, long room_user_data_id, int no, int deck_data_id)
	{
		DeckDataInfo deck = user.deck_info.First(d => d.deck_data_id == deck_data_id);
		BattleUserInfo info = new BattleUserInfo();
		info.uid = user.uid;
		info.name = user.name;
		info.used_item_effect_info = user.used_item_effect_info ?? new ItemEffectInfo[0];
		info.room_user_data_id = (int)room_user_data_id;
		info.room_user_data_no = no;
		info.deck_info = deck.deck_unit_list.Select(u => user.unit_info.FirstOrDefault(unit => unit.unit_player_data_id == u.unit_player_data_id)).ToArray();
		return info;
	}

	// 部屋のクエストのマップ
	WebAPIResponseBase BattleMap(Account account)
	{
		SoloRoom room;
		daStageInfo map = null;
		if (m_rooms.TryGetValue(account, out room))
		{
			map = m_data.LoadData<BattleData>("battle.json").battle_map_list.FirstOrDefault(m => m.battle_map_mst_id == room.quest.detail.battle_map_mst_id);
		}
		if (map == null)
		{
			map = new daStageInfo();
			map.result = BattleRefused;
			map.err_msg = "マップがありません。";
		}
		return map;
	}

	// 部屋のクエストの敵セット
	WebAPIResponseBase Eneset(Account account)
	{
		SoloRoom room;
		QuestEneset set = null;
		if (m_rooms.TryGetValue(account, out room))
		{
			set = RoomEneset(RoomLobby(room.room_data_id), room.quest.quest_mst_id);
		}
		daEneset res = new daEneset();
		if (set == null)
		{
			res.result = BattleRefused;
			res.err_msg = "敵の情報がありません。";
			return res;
		}
		res.section_list = set.section_list;
		res.enemy_type_list = set.enemy_type_list;
		res.hp_rate = set.hp_rate;
		res.atk_rate = set.atk_rate;
		return res;
	}

	// 部屋の敵セット: マルチの部屋 (lobby) なら battle/draw_eneset が引いたもの、無ければクエストの最初のもの
	QuestEneset RoomEneset(Lobby lobby, int quest_mst_id)
	{
		return lobby?.eneset ?? m_data.LoadData<BattleData>("battle.json").eneset_list.FirstOrDefault(e => e.quest_mst_id == quest_mst_id);
	}

	// バトル結果: 部屋を閉じ、クライアントの報告から計算する. ゴールのライフが残っていれば (負けてもコンティニュー
	// していれば) クリア (回数、初回だけの報酬箱、タイムの記録)、経験値 (クエストの exp) でランクが上がり、ミッションが進む
	WebAPIResponseBase BattleResult(Account account, HttpBattleResultReq req)
	{
		HttpBattleResultRes res = new HttpBattleResultRes();
		SoloRoom room = Room(account, req.room_data_id);
		if (room == null)
		{
			return NoRoom(res);
		}
		m_rooms.Remove(account);
		daUser user = account.user;
		QuestInfo quest = room.quest;
		// ゴールのライフの最低値 (goal_life) が0なら負けていて、コンティニューが戻した時だけ続きのクリアがある
		bool cleared = req.goal_life > 0 || room.continues > 0;

		// クリア情報: 回数を数え、初めて取った報酬箱に印を付ける
		AreaClearInfo area = AreaClear(user, quest.area_mst_id);
		QuestClearInfo clear = QuestClear(user, quest);
		clear.play_count++;
		List<ResultBonusItem> rewards = new List<ResultBonusItem>();
		for (int i = 0; cleared && i < quest.reward_list.Length; i++)
		{
			if (clear.is_get_reward[i]) continue;
			clear.is_get_reward[i] = true;
			Give(user, quest.reward_list[i].item);
			ResultBonusItem item = new ResultBonusItem();
			item.item = quest.reward_list[i].item;
			item.box_type = quest.reward_list[i].box_type;
			item.unit_player_data_id = 0;
			rewards.Add(item);
		}
		// 最後の報酬箱を取ったクリアはクエストのコンプリート報酬 (reward_comp) を特別報酬として渡す
		List<ResultBonusItem> special = new List<ResultBonusItem>();
		if (rewards.Count > 0 && clear.is_get_reward.All(got => got))
		{
			Give(user, quest.reward_comp.item);
			special.Add(new ResultBonusItem { item = quest.reward_comp.item, box_type = quest.reward_comp.box_type, unit_player_data_id = 0 });
		}
		if (cleared) clear.clear_count++;
		// 初めてのクリアで次のクエストが開く (クリア無しの記録)
		if (cleared && clear.clear_count == 1 && quest.next_quest_mst_id > 0) QuestClear(user, FindQuest(quest.next_quest_mst_id));

		// タイム: クリアの合計時間が今までの記録より短ければ記録する
		RecordTimeInfo record = user.record_time_info?.FirstOrDefault(r => r.quest_mst_id == quest.quest_mst_id);
		res.old_record_time = record != null ? record.record_time : 0;
		res.is_record_time = cleared && (record == null || req.time_total < record.record_time);
		if (res.is_record_time)
		{
			if (record == null) user.record_time_info = (user.record_time_info ?? new RecordTimeInfo[0]).Append(record = new RecordTimeInfo { quest_mst_id = quest.quest_mst_id }).ToArray();
			record.record_time = req.time_total;
		}
		res.quest_time_info = record;

		// 経験値: levelup_exp に届くごとにランクが上がり、スタミナの上限が1増えて全回復する. 次のランクまでは10ずつ増える
		user.exp += (cleared ? m_data.LoadData<BattleData>("battle.json").eneset_list.First(e => e.quest_mst_id == quest.quest_mst_id).exp : 0) * ExpRate(user) / 100;
		while (user.exp >= user.levelup_exp)
		{
			user.exp -= user.levelup_exp;
			user.level++;
			user.levelup_exp += 10;
			user.stamina_max++;
			user.stamina = user.stamina_max;
			user.stamina_updated = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		// ミッション: バトルの回数とクリアの回数はサーバーが、ほかはクライアントの報告でこのバトルの進捗を足す (達成回数まで)
		List<MissionResponseSingle> missions = Missions(user);
		IEnumerable<(int id, int progress)> reports = (req.mission_report ?? new MissionReportSingle[0]).Select(r => (r.user_mission_data_id, r.progress))
			.Concat(missions.Where(m => m.mission_pattern_mst_id == (int)daMission.ePattern.CountBattleCount || (cleared && m.mission_pattern_mst_id == (int)daMission.ePattern.ClearStage)).Select(m => (m.user_mission_data_id, 1)));
		foreach (var (id, progress) in reports.ToList())
		{
			MissionResponseSingle mission = missions.Find(m => m.user_mission_data_id == id);
			if (mission == null || mission.is_complete) continue;
			mission.progress = Math.Min(mission.clear_count, mission.progress + progress);
			mission.is_complete = mission.progress >= mission.clear_count;
		}
		user.mission_reward_count = missions.Count(m => m.is_complete && !m.is_reward_received);

		// EXクエストのクリア: キャンペーンのEX報酬 (Data/battle.json) を渡す
		QuestExCampaignInfo campaign = cleared ? ExCampaign(quest) : null;
		ExReward ex = campaign == null ? null : m_data.LoadData<BattleData>("battle.json").ex_reward_list.FirstOrDefault(r => r.quest_ex_campaign_mst_id == campaign.quest_ex_campaign_mst_id);
		if (ex != null)
		{
			Give(user, ex.item);
		}

		// 初めての共闘のボーナス: クエストにあれば、シェアヒーローの持ち主 (マルチは部屋の人) のうち初めて一緒に戦った人ごとに
		QuestFirstBattleBonus first = m_data.LoadData<BattleData>("battle.json").first_battle_bonus_list.FirstOrDefault(b => b.quest_mst_id == quest.quest_mst_id);
		int[] partners = (room.room_uids ?? (room.share_unit != null ? new[] { room.share_uid } : new int[0])).Where(uid => uid != user.uid).ToArray();
		FirstBattleBonus[] first_bonus = partners.Where(uid => m_battled_together.Add((user.uid, uid)) && first != null).Select(uid =>
		{
			Give(user, first.item);
			return new FirstBattleBonus { name = m_data.FindUid(uid).user.name, item = first.item };
		}).ToArray();
		// マルチのボーナス (ルーレット) も渡してから、ユーザーの値を応答へ
		MultiBonusInfo[] multi_bonus = room.room_uids != null && quest.bonus_reward_list.Length > 0 ? new[] { MultiBonus(user, quest, room.room_uids.Length) } : new MultiBonusInfo[0];

		res.virtual_money = user.virtual_money;
		res.stamina = user.stamina;
		res.stamina_max = user.stamina_max;
		res.stamina_updated = user.stamina_updated;
		res.exp = user.exp;
		res.levelup_exp = user.levelup_exp;
		res.level = user.level;
		res.max_friend_num = user.max_friend_num;
		res.gacha_point = user.gacha_point;
		res.crystal = user.crystal;
		res.present_num = user.present_num;
		// 魔王討伐戦「初級」を遊んだら、もう導かない
		if (quest.area_mst_id == FieldDefine.ShamBattleAreaMstId) user.extension_bit_flg &= ~(int)daUser.eExtensionBit.LeadShamBattle;
		res.extension_bit_flg = user.extension_bit_flg;
		res.unit_info = user.unit_info;
		res.used_item_info = user.used_item_info ?? new ItemInfo[0];
		res.catalog_info = user.catalog_info ?? new int[0];
		res.catalog_bonus_info = user.catalog_bonus_info ?? new CatalogBonusUserInfo[0];
		// 開催中のランキングのクエストのクリアはそのポイント (報酬の数と次の報酬までも更新される)
		res.summoners_ranking_get_point = cleared ? RankingClearPoint(account, quest.quest_mst_id) : 0;
		res.summoners_ranking_reward_count = user.summoners_ranking_reward_count;
		res.summoners_ranking_next_reward_point = user.summoners_ranking_next_reward_point;
		res.area_info = area;
		res.goal_life_damage = m_data.LoadData<BattleData>("battle.json").goal_hp - req.goal_life;
		res.mission_reward_count = user.mission_reward_count;
		res.first_battle_bonus = first_bonus;
		// サーバーが掛けたボーナスの率 (経験値の書の分)
		res.bonus_rate = ExpRate(user) > 100 ? new[] { ExpRate(user) - 100 } : new int[0];
		res.multi_bonus_info = multi_bonus;
		res.ex_reward_info = ex != null ? new[] { new ExRewardInfo { item = ex.item, ex_info = ex.ex_info } } : new ExRewardInfo[0];
		res.reward_item = rewards.ToArray();
		res.special_reward_item = special.ToArray();
		// マルチ: 一緒にバトルを始めた部屋の人 (先に終えてソケットを閉じた人もクライアントでは CPU に代わるので、
		// 部屋の記録から). フレンドとはフレンドポイントが貯まり、フレンドでない人はフレンド申請の候補
		int[] others = (room.room_uids ?? new int[0]).Where(uid => uid != user.uid).ToArray();
		int[] friends = others.Where(uid => Friendships().Contains(Pair(user.uid, uid))).ToArray();
		res.add_friend_point_list = friends.Select(uid =>
		{
			AddFriendPoint add = new AddFriendPoint();
			add.friend_uid = uid;
			add.add_point = MultiFriendPoint;
			m_friend_points.TryGetValue((user.uid, uid), out var point);
			m_friend_points[(user.uid, uid)] = (point.point + MultiFriendPoint, Math.Max(point.repeat, 1));
			return add;
		}).ToArray();
		res.friend_list = friends.Select(uid => FriendOf(user.uid, uid)).ToArray();
		res.req_friend_list = others.Except(friends).Select(uid => FriendOf(user.uid, uid)).ToArray();
		return res;
	}

	// マルチのボーナス: クエストのボーナス報酬を、部屋の人数 x 25% で当てるルーレット (当たれば渡す)
	MultiBonusInfo MultiBonus(daUser user, QuestInfo quest, int players)
	{
		MultiBonusInfo bonus = new MultiBonusInfo();
		bonus.item = quest.bonus_reward_list[0].item;
		bonus.roulette_info = new RouletteInfo();
		bonus.roulette_info.rate = Math.Min(100, players * MultiBonusRatePerPlayer);
		bonus.roulette_info.is_success = Roulette.Next(100) < bonus.roulette_info.rate;
		bonus.roulette_info.get_item_num = 0;
		if (bonus.roulette_info.is_success)
		{
			Give(user, bonus.item);
		}
		return bonus;
	}

	const int MultiBonusRatePerPlayer = 25;

	// フレンドと一緒にクリアした時のフレンドポイント
	const int MultiFriendPoint = 10;

	// コンティニュー: 復活の書 (type 1) かクリスタル1個を使って、部屋のバトルを続ける
	WebAPIResponseBase BattleContinue(Account account, HttpBattleContinueReq req)
	{
		HttpBattleContinueRes res = new HttpBattleContinueRes();
		SoloRoom room = Room(account, req.room_data_id);
		daUser user = account.user;
		ItemInfo ticket = user.used_item_info?.FirstOrDefault(i => i.type == (int)eItemType.UsedItem && i.value == ContinueTicket && i.num > 0);
		if (room == null || (req.type == 1 ? ticket == null : user.crystal < 1))
		{
			res.result = BattleRefused;
			res.err_msg = "コンティニューできません。";
			return res;
		}
		if (req.type == 1) ticket.num--;
		else user.crystal--;
		res.crystal = user.crystal;
		res.used_item_info = user.used_item_info ?? new ItemInfo[0];
		res.continue_id = ++room.continues;
		return res;
	}

	// ギブアップ: 部屋を閉じ (クリアは無い)、使ったスタミナを返還率 (Data/battle.json) の分だけ返す
	WebAPIResponseBase BattleGiveup(Account account, HttpBattleGiveupReq req)
	{
		HttpBattleGiveupRes res = new HttpBattleGiveupRes();
		SoloRoom room = Room(account, req.room_user_data_id);
		if (room == null)
		{
			return NoRoom(res);
		}
		m_rooms.Remove(account);
		daUser user = account.user;
		res.repayment_rate = m_data.LoadData<BattleData>("battle.json").giveup_repayment_rate;
		user.stamina = daUser.GetStaminaInfo(user.stamina, user.stamina_max, user.stamina_updated).m_stamina + (ExCampaign(room.quest) != null ? 0 : room.quest.stamina) * res.repayment_rate / 100;
		user.stamina_updated = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		res.after_stamina = account.user.stamina;
		res.stamina_updated = account.user.stamina_updated;
		return res;
	}

	// マルチのロード待ちタイムアウト: 部屋を閉じ、使ったスタミナ (EXクエストは battle/quest_unit が使ったEXチケット) を返す
	WebAPIResponseBase LoadingTimeout(Account account, HttpBattleReturnUseItemReq req)
	{
		HttpBattleReturnUseItemRes res = new HttpBattleReturnUseItemRes();
		SoloRoom room = Room(account, req.room_data_id);
		if (room == null)
		{
			return NoRoom(res);
		}
		m_rooms.Remove(account);
		daUser user = account.user;
		if (ExCampaign(room.quest) != null)
		{
			user.ex_ticket++;
		}
		else
		{
			user.stamina = daUser.GetStaminaInfo(user.stamina, user.stamina_max, user.stamina_updated).m_stamina + room.quest.stamina;
			user.stamina_updated = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}
		res.after_stamina = user.stamina;
		res.stamina_updated = user.stamina_updated;
		res.after_ex_ticket = user.ex_ticket;
		res.ex_ticket_updated = user.ex_ticket_updated;
		return res;
	}

	// バトルのエフェクトのアセットバンドル: リソースリストに載せると、タイトルでダウンロードされて端末の
	// キャッシュに入る (バトルはキャッシュからしか読まない). 中身は Resource() が返すものと同じ.
	string BattleEffectList()
	{
		System.Text.StringBuilder list = new System.Text.StringBuilder();
		foreach (string name in m_data.LoadData<BattleData>("battle.json").effect_bundles)
		{
			byte[] bundle = System.Text.Encoding.UTF8.GetBytes("GameObject " + name);
			list.Append("Effect," + name + ".bin," + CacheDataUtil.GetHash(bundle) + "\n");
		}
		return list.ToString();
	}

	// エリアのクリア情報 (無ければ作る)
	static AreaClearInfo AreaClear(daUser user, int area_mst_id)
	{
		AreaClearInfo area = user.area_info?.FirstOrDefault(a => a.area_mst_id == area_mst_id);
		if (area == null)
		{
			area = new AreaClearInfo();
			area.area_mst_id = area_mst_id;
			area.quest_info = new QuestClearInfo[0];
			user.area_info = (user.area_info ?? new AreaClearInfo[0]).Append(area).ToArray();
		}
		return area;
	}

	// クエストの記録 (無ければクリア無しで作る: 開いたクエスト. クライアントはバトル前の記録と結果を比べて初回クリアの演出をする)
	static QuestClearInfo QuestClear(daUser user, QuestInfo quest)
	{
		AreaClearInfo area = AreaClear(user, quest.area_mst_id);
		QuestClearInfo clear = area.quest_info.FirstOrDefault(q => q.quest_mst_id == quest.quest_mst_id && q.schedule_no == quest.schedule_no);
		if (clear == null)
		{
			clear = new QuestClearInfo();
			clear.quest_mst_id = quest.quest_mst_id;
			clear.schedule_no = quest.schedule_no;
			clear.play_count = 0;
			clear.clear_count = 0;
			clear.is_get_reward = new bool[quest.reward_list.Length];
			area.quest_info = area.quest_info.Append(clear).ToArray();
		}
		return clear;
	}

	// クエストの経験値の率 (%): 経験値の書 (プレイヤー経験値の効果) が効いている間はその効果の率
	static int ExpRate(daUser user)
	{
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		ItemEffectInfo book = user.used_item_effect_info?.FirstOrDefault(e => e.effect_type == (int)eItemEffectType.PlayerExpRate && e.start_time <= now && now <= e.end_time);
		return book != null ? book.effect_value : 100;
	}

	// コンティニューに使う復活の書 (消費アイテム 2, PanelStageLose.InitDialog)
	const int ContinueTicket = 2;

	// バトルを始められない時の result (クライアントは err_msg をダイアログに出す)
	const int BattleRefused = 1;
}
