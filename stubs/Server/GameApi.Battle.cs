// Stand-in game server: the solo battle. battle/solo_battle opens a room for a quest (the stamina is
// spent), battle/quest_unit gives the room's units, battle/battle_map and battle/eneset the quest's map
// and enemies (Data/battle.json), and battle_result/execute closes the room with the quest's clear.
public partial class GameApi
{
	// ソロバトルの部屋: アカウント → 今の部屋 (battle_map / eneset / 結果はパラメータ無しでこれを読む)
	class SoloRoom
	{
		public long room_data_id;
		public QuestInfo quest;
		public int deck_data_id;
	}

	readonly Dictionary<Account, SoloRoom> m_rooms = new Dictionary<Account, SoloRoom>();
	long m_next_room_data_id;

	// クエストを探す (Data/field.json)
	QuestInfo FindQuest(int quest_mst_id)
	{
		daField field = (daField)m_data.GetMaster("field");
		return field.field_quest_list.FirstOrDefault(q => q.quest_mst_id == quest_mst_id);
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

		// スタミナ: 今の値 (時間で回復した分を含む) から使う
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		int stamina = daUser.GetStaminaInfo(user.stamina, user.stamina_max, user.stamina_updated).m_stamina;
		if (stamina < quest.stamina)
		{
			res.result = BattleRefused;
			res.err_msg = "スタミナが足りません。";
			return res;
		}
		user.stamina = stamina - quest.stamina;
		user.stamina_updated = now;
		user.last_deck_data_id = deck.deck_data_id;

		SoloRoom room = new SoloRoom();
		room.room_data_id = ++m_next_room_data_id;
		room.quest = quest;
		room.deck_data_id = deck.deck_data_id;
		m_rooms[account] = room;

		res.room_data_id = room.room_data_id;
		res.room_user_data_id = room.room_data_id;
		res.room_user_data_no = 1;
		res.area_mst_id = quest.area_mst_id;
		res.quest_mst_id = quest.quest_mst_id;
		res.schedule_no = req.schedule_no;
		res.last_deck_data_id = deck.deck_data_id;
		res.master_uid = user.uid;
		res.tips_list = new string[0];
		res.tips_chara = 0;
		return res;
	}

	// 部屋のユニット: 自分のデッキ (CPU 無し) とスタミナ、エリアのクリア情報
	WebAPIResponseBase QuestUnit(Account account, HttpBattleInfoReq req)
	{
		daBattleInfo res = new daBattleInfo();
		SoloRoom room;
		if (!m_rooms.TryGetValue(account, out room) || room.room_data_id != req.room_data_id)
		{
			res.result = BattleRefused;
			res.err_msg = "バトルの情報がありません。";
			return res;
		}
		daUser user = account.user;
		DeckDataInfo deck = user.deck_info.First(d => d.deck_data_id == room.deck_data_id);

		BattleUserInfo me = new BattleUserInfo();
		me.uid = user.uid;
		me.name = user.name;
		me.used_item_effect_info = user.used_item_effect_info ?? new ItemEffectInfo[0];
		me.room_user_data_id = (int)room.room_data_id;
		me.room_user_data_no = 1;
		me.deck_info = deck.deck_unit_list.Select(u => user.unit_info.FirstOrDefault(unit => unit.unit_player_data_id == u.unit_player_data_id)).ToArray();

		res.hint = "";
		res.goal_hp = 0;
		res.initial_mana = room.quest.initial_mana;
		res.stamina = user.stamina;
		res.stamina_updated = user.stamina_updated;
		res.ex_ticket = user.ex_ticket;
		res.ex_ticket_updated = user.ex_ticket_updated;
		res.gacha_point = user.gacha_point;
		res.battle_user_info = new[] { me };
		res.battle_cpu_info = new BattleUserInfo[0];
		res.area_info = AreaClear(user, room.quest.area_mst_id);
		return res;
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

	// ミッション一覧: ソロ開始の前にクライアントが読む. この data set にミッションは無い
	static WebAPIResponseBase NoMissions()
	{
		HttpMissionProcessRes res = new HttpMissionProcessRes();
		res.mission_array = new MissionResponseSingle[0];
		res.complete_normal_mission = 0;
		res.all_normal_mission = 0;
		return res;
	}

	// バトルを始められない時の result (クライアントは err_msg をダイアログに出す)
	const int BattleRefused = 1;
}
