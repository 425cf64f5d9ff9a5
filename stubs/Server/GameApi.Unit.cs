// Stand-in game server: the heroes' menu (deck/update, unit/sell, unit/exchange, unit/protect,
// unit/increase_unit_max_num, user/set_main_unit, unit_merg/confirm and merg), on the user's own unit_info and deck_info.
using MiniJSON;

public partial class GameApi
{
	// デッキ編成: クライアントが送ったデッキと最終使用デッキをそのまま持つ
	WebAPIResponseBase UpdateDeck(Account account, HttpUpdateDeckReq req)
	{
		account.user.deck_info = req.deck_info;
		account.user.last_deck_data_id = req.last_deck_data_id;

		HttpUpdateDeckRes res = new HttpUpdateDeckRes();
		res.deck_info = account.user.deck_info;
		res.last_deck_data_id = account.user.last_deck_data_id;
		return res;
	}

	// 売却も交換も断る時の result (クライアントは err_msg をダイアログに出して選択に戻る)
	const int UnitRefused = 1;

	// どれかのデッキに編成されているユニットがあるか (売却・合成・交換はそれを断り、デッキに無くなったユニットを残さない)
	static bool InDeck(daUser user, long[] ids)
	{
		return user.deck_info.Any(d => d.deck_unit_list.Any(u => ids.Contains(u.unit_player_data_id)));
	}

	// 売却: 売ったユニットは無くなり、その売値 (UnitDataInfo.price) の合計がギルに加わる. 保護 (ロック) したユニットとデッキのユニットは売れない
	WebAPIResponseBase SellUnits(Account account, HttpSellReq req)
	{
		long[] ids = req.sell_info?.sell_unit_player_data_ids ?? new long[0];
		UnitDataInfo[] sold = account.user.unit_info.Where(u => ids.Contains(u.unit_player_data_id)).ToArray();
		HttpSellRes res = new HttpSellRes();
		bool in_deck = InDeck(account.user, ids);
		if (in_deck || sold.Any(u => u.protect != 0))
		{
			res.result = UnitRefused;
			res.err_msg = in_deck ? "デッキに編成中のヒーローは売却できません。" : "ロックしたヒーローは売却できません。";
			return res;
		}
		int price = sold.Sum(u => u.price);
		account.user.unit_info = account.user.unit_info.Except(sold).ToArray();
		account.user.virtual_money += price;

		res.unit_info = account.user.unit_info;
		res.virtual_money = account.user.virtual_money;
		res.sell_price = price;
		res.used_item_info = account.user.used_item_info;
		return res;
	}

	// 交換: 交換できるユニット (memory_stone_by_exchange が正、デッキに無い) は無くなり、その数のメモリーストーン (アイテム MemoryStoneItem) が付く
	const int MemoryStoneItem = 4;

	WebAPIResponseBase ExchangeUnits(Account account, HttpSellReq req)
	{
		daUser user = account.user;
		long[] ids = req.exchange_info?.exchange_unit_player_data_ids ?? new long[0];
		UnitDataInfo[] given = user.unit_info.Where(u => ids.Contains(u.unit_player_data_id)).ToArray();
		HttpSellRes res = new HttpSellRes();
		bool in_deck = InDeck(user, ids);
		if (in_deck || given.Length == 0 || given.Any(u => u.protect != 0 || u.memory_stone_by_exchange <= 0))
		{
			res.result = UnitRefused;
			res.err_msg = in_deck ? "デッキに編成中のヒーローは交換できません。" : "交換できないヒーローがいます。";
			return res;
		}
		user.unit_info = user.unit_info.Except(given).ToArray();
		Give(user, new ItemInfo { type = (int)eItemType.UsedItem, value = MemoryStoneItem, num = given.Sum(u => u.memory_stone_by_exchange) });

		res.unit_info = user.unit_info;
		res.virtual_money = user.virtual_money;
		res.sell_price = 0;
		res.used_item_info = user.used_item_info;
		return res;
	}

	// unit.json の player_info のうちサーバーだけが読む値: そのヒーローの新しいユニットの次のレベルまでの経験値、売値、交換で付くメモリーストーン
	class UnitMstValues
	{
		public int unit_player_mst_id;
		public int levelup_exp;
		public int price;
		public int memory_stone_by_exchange;
	}

	class UnitMstValuesList
	{
		public UnitMstValues[] player_info;
	}

	// マスタから作る新しいユニット (レベル1、能力と経験値・売値・メモリーストーンはマスタの値、ID はユーザーのユニットの続き)
	UnitDataInfo UnitFromMaster(daUser user, int unit_player_mst_id)
	{
		PlayerMstUnit mst = ((daUnit)m_data.GetMaster("unit")).player_info.First(u => u.unit_player_mst_id == unit_player_mst_id);
		UnitMstValues values = m_data.LoadData<UnitMstValuesList>("unit.json").player_info.First(u => u.unit_player_mst_id == unit_player_mst_id);
		UnitDataInfo info = new UnitDataInfo();
		info.unit_player_data_id = user.unit_info.Length == 0 ? 1 : user.unit_info.Max(u => u.unit_player_data_id) + 1;
		info.unit_player_mst_id = unit_player_mst_id;
		info.attack = mst.unit_info.attack;
		info.hp = mst.unit_info.hp;
		info.happiness = 0;
		info.level = 1;
		info.skill_level = 1;
		info.exp = 0;
		info.levelup_exp = values.levelup_exp;
		info.price = values.price;
		info.plus_attack = 0;
		info.plus_hp = 0;
		info.protect = 0;
		info.memory_stone_by_exchange = values.memory_stone_by_exchange;
		return info;
	}

	// ロック: ユニットの保護状態 (0 か 1) を持つ
	WebAPIResponseBase ProtectUnit(Account account, HttpSetUnitLockReq req)
	{
		UnitDataInfo unit = account.user.unit_info.FirstOrDefault(u => u.unit_player_data_id == req.unit_player_data_id);
		HttpSetUnitLockRes res = new HttpSetUnitLockRes();
		if (unit == null || (req.protect != 0 && req.protect != 1))
		{
			res.result = UnitRefused;
			res.err_msg = "ロックできません。";
			return res;
		}
		unit.protect = req.protect;
		res.protect = unit.protect;
		return res;
	}

	// ヒーローボックス拡張: クリスタル BoxExtensionCrystal 個で所持上限が BaseSystemManager.SMVarHeroBoxExtend.increase_hero_num 増える (conf の上限まで)
	const int BoxExtensionCrystal = 1;

	WebAPIResponseBase IncreaseUnitMax(Account account)
	{
		daUser user = account.user;
		int limit = ((daConfig)m_data.GetMaster("conf")).unit_conf.unit_max_limit_num;
		HttpIncreaseUnitMaxNumRes res = new HttpIncreaseUnitMaxNumRes();
		if (user.crystal < BoxExtensionCrystal || user.max_unit_num >= limit)
		{
			res.result = UnitRefused;
			res.err_msg = "ヒーローボックスを拡張できません。";
			return res;
		}
		user.crystal -= BoxExtensionCrystal;
		user.max_unit_num = Math.Min(user.max_unit_num + BaseSystemManager.SMVarHeroBoxExtend.increase_hero_num, limit);
		res.crystal = user.crystal;
		res.max_unit_num = user.max_unit_num;
		return res;
	}

	// メインユニット: 自分のユニットか -1 (解除)
	WebAPIResponseBase SetMainUnit(Account account, HttpSetMainUnitReq req)
	{
		HttpSetMainUnitRes res = new HttpSetMainUnitRes();
		if (req.unit_player_data_id != -1 && !account.user.unit_info.Any(u => u.unit_player_data_id == req.unit_player_data_id))
		{
			res.result = UnitRefused;
			res.err_msg = "メインヒーローに設定できません。";
			return res;
		}
		account.user.main_unit_player_data_id = req.unit_player_data_id;
		res.main_unit_player_data_id = account.user.main_unit_player_data_id;
		return res;
	}

	// 合成 (スタンドインの規則): 素材1体につき経験値 50×素材のレベル, 費用 10×ベースのレベル.
	// 経験値が levelup_exp に届くごとにレベルが1上がり, HP と攻撃力がマスタの値の1割ずつ上がる (レアリティの上限まで).
	// ベースと同じ固有スキル (activeskill_set_id, 0 は無し) の素材1体ごとに幸福度が1上がる (レアリティの上限まで、UnitSceneUtil.IsHappinessLimit).
	// 合成の結果 (通常・大成功・超成功: 経験値がその倍率) と、同じ固有スキルの素材1体ごとのスキルレベルの上昇 (マスタにあるレベルまで)
	// は unit_merg/merg でサーバーが Data/merge.json の確率で引く (大成功・超成功の確率には開催中の合成キャンペーンの倍率を掛ける.
	// 確認の unit_merg/confirm は通常の成功の見込み). デッキに編成中の素材は合成できない
	const int MergeExpPerLevel = 50;
	const int MergeCostPerLevel = 10;

	WebAPIResponseBase ConfirmMerge(Account account, HttpUnitMergeReq req)
	{
		HttpUnitMergeConfirmRes res = new HttpUnitMergeConfirmRes();
		MergeResultInfo info;
		res.merg_unit = MergedUnit(account, req.merg_info, out info, out res.merg_money, false);
		res.up_exp = info.up_exp;
		res.up_level = info.up_level;
		res.up_hp = info.up_hp;
		res.up_attack = info.up_attack;
		res.up_happiness = res.merg_unit.happiness - account.user.unit_info.First(u => u.unit_player_data_id == req.merg_info.base_unit_player_data_id).happiness;
		res.virtual_money = account.user.virtual_money;
		return res;
	}

	WebAPIResponseBase Merge(Account account, HttpUnitMergeReq req)
	{
		HttpUnitMergeResultRes res = new HttpUnitMergeResultRes();
		long[] materials = req.merg_info.material_unit_player_data_ids;
		if (InDeck(account.user, materials))
		{
			res.result = UnitRefused;
			res.err_msg = "デッキに編成中のヒーローは合成できません。";
			return res;
		}
		int cost;
		UnitDataInfo merged = MergedUnit(account, req.merg_info, out res.merg_info, out cost, true);
		account.user.unit_info = account.user.unit_info
			.Where(u => !materials.Contains(u.unit_player_data_id))
			.Select(u => u.unit_player_data_id == merged.unit_player_data_id ? merged : u).ToArray();
		account.user.virtual_money -= cost;

		res.unit_info = account.user.unit_info;
		res.deck_info = account.user.deck_info;
		res.virtual_money = account.user.virtual_money;
		res.mission_reward_count = account.user.mission_reward_count;
		return res;
	}

	// Data/merge.json: 結果ごとの経験値の倍率と確率 (%)、同じスキルの素材1体がスキルレベルを上げる確率 (%)
	class MergeData
	{
		public MergeOutcome[] result_list;
		public int skill_up_rate;
	}

	class MergeOutcome
	{
		public int merg_result_id;
		public float ratio;
		public int rate;
	}

	// 合成の抽選 (テストは種を決めたものを渡す: StandInServer.MergeSeed)
	public Random MergeDraw = Random.Shared;

	// ベースに素材を合成した後のユニット (ユーザーの持ち物はまだ変えない). draw なら結果とスキルの上昇を引く
	UnitDataInfo MergedUnit(Account account, MergeInfo merge, out MergeResultInfo info, out int cost, bool draw)
	{
		UnitDataInfo base_unit = account.user.unit_info.First(u => u.unit_player_data_id == merge.base_unit_player_data_id);
		UnitDataInfo[] materials = account.user.unit_info.Where(u => merge.material_unit_player_data_ids.Contains(u.unit_player_data_id)).ToArray();
		daUnit mst = (daUnit)m_data.GetMaster("unit");
		PlayerMstUnit base_mst = mst.player_info.First(p => p.unit_player_mst_id == base_unit.unit_player_mst_id);

		UnitDataInfo unit = new UnitDataInfo();
		Json.ToObject(unit, Json.Deserialize(Json.Serialize(base_unit)));
		info = new MergeResultInfo();
		info.material_unit_player_mst_id_list = materials.Select(u => u.unit_player_mst_id).ToArray();
		info.unit_player_data_id = unit.unit_player_data_id;
		MergeData data = m_data.LoadData<MergeData>("merge.json");
		MergeOutcome outcome = data.result_list[0];
		// 通常の成功 (result_list[0]) の他の結果を順に、確率に合成キャンペーンの倍率を掛けて引く. 残りは通常の成功
		double roll = draw ? MergeDraw.Next(100) : 100;
		double campaign_rate = MergeCampaignRate();
		foreach (MergeOutcome drawn in data.result_list.Skip(1))
		{
			roll -= drawn.rate * campaign_rate;
			if (roll < 0)
			{
				outcome = drawn;
				break;
			}
		}
		info.up_exp = (int)(materials.Sum(u => u.level * MergeExpPerLevel) * outcome.ratio);
		unit.exp += info.up_exp;
		while (unit.exp >= unit.levelup_exp && unit.level < base_mst.GetMaxLv())
		{
			unit.exp -= unit.levelup_exp;
			unit.level++;
			unit.hp += base_mst.unit_info.hp / 10;
			unit.attack += base_mst.unit_info.attack / 10;
		}
		int set_id = base_mst.unit_info.activeskill_set_id;
		int same = set_id <= 0 ? 0 : materials.Count(u => mst.player_info.First(p => p.unit_player_mst_id == u.unit_player_mst_id).unit_info.activeskill_set_id == set_id);
		unit.happiness = Math.Min(base_unit.happiness + same, Math.Max(base_unit.happiness, base_mst.GetMaxHappiness()));
		int max_skill_level = ((daSkill)m_data.GetMaster("skill")).activeskill_info.Where(a => a.set_id == set_id).Select(a => a.level).DefaultIfEmpty(0).Max();
		for (int i = 0; draw && i < same; i++)
		{
			if (MergeDraw.Next(100) < data.skill_up_rate && unit.skill_level < max_skill_level) unit.skill_level++;
		}
		info.up_level = unit.level - base_unit.level;
		info.up_hp = unit.hp - base_unit.hp;
		info.up_attack = unit.attack - base_unit.attack;
		info.up_plus_hp = 0;
		info.up_plus_attack = 0;
		info.merg_result_id = outcome.merg_result_id;
		info.merg_result_ratio = outcome.ratio;
		cost = MergeCostPerLevel * base_unit.level * materials.Length;
		return unit;
	}

	// 開催中の合成キャンペーン (Data/home.json) の、ユニットメニューが示す倍率 (daHome.GetCamaignRateStr). 無ければ 1
	double MergeCampaignRate()
	{
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		UnitCampaignInfo campaign = (m_data.LoadData<daHome>("home.json").unit_campaign_list ?? new UnitCampaignInfo[0])
			.FirstOrDefault(c => c.type == eUnitCampaignType.Merge && c.start_time <= now && now <= c.end_time);
		return campaign == null ? 1.0 : double.Parse(daHome.GetCamaignRateStr(campaign.rate_type), System.Globalization.CultureInfo.InvariantCulture);
	}
}
