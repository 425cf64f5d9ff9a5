// Stand-in game server: the heroes' evolution (unit_evol/evol), on the user's own unit_info, deck_info and catalog.
using MiniJSON;

public partial class GameApi
{
	// 進化 (スタンドインの規則): ベースは同じIDのまま evol_unit_mst_id のユニットになり, レベル1から
	// (HP, 攻撃力, 次のレベルまでの経験値, 売値, メモリーストーンは進化後マスタの値 (UnitFromMaster), プラス値は今までのまま),
	// 素材は無くなり, 費用はクライアントと同じ
	// UnitSceneUtil.getEvolUseMoney (進化前のレアリティ)
	WebAPIResponseBase Evolve(Account account, HttpUnitEvolReq req)
	{
		daUser user = account.user;
		UnitDataInfo base_unit = user.unit_info.First(u => u.unit_player_data_id == req.evol_info.base_unit_player_data_id);
		long[] materials = req.evol_info.material_unit_player_data_ids.Where(id => id != 0).ToArray();
		daUnit mst = (daUnit)m_data.GetMaster("unit");
		PlayerMstUnit base_mst = mst.player_info.First(p => p.unit_player_mst_id == base_unit.unit_player_mst_id);
		PlayerMstUnit evol_mst = mst.player_info.First(p => p.unit_player_mst_id == base_mst.evol_unit_mst_id);

		UnitDataInfo unit = new UnitDataInfo();
		Json.ToObject(unit, Json.Deserialize(Json.Serialize(base_unit)));
		unit.unit_player_mst_id = evol_mst.unit_player_mst_id;
		unit.level = 1;
		unit.exp = 0;
		UnitDataInfo from_mst = UnitFromMaster(user, evol_mst.unit_player_mst_id);
		unit.hp = from_mst.hp;
		unit.attack = from_mst.attack;
		unit.levelup_exp = from_mst.levelup_exp;
		unit.price = from_mst.price;
		unit.memory_stone_by_exchange = from_mst.memory_stone_by_exchange;

		HttpUnitEvolRes res = new HttpUnitEvolRes();
		res.evol_info = new EvolResultInfo();
		res.evol_info.material_unit_player_mst_id_list = user.unit_info
			.Where(u => materials.Contains(u.unit_player_data_id)).Select(u => u.unit_player_mst_id).ToArray();
		res.evol_info.unit_player_data_id = unit.unit_player_data_id;
		res.evol_info.is_new = AddToCatalog(user, unit.unit_player_mst_id);
		user.unit_info = user.unit_info
			.Where(u => !materials.Contains(u.unit_player_data_id))
			.Select(u => u.unit_player_data_id == unit.unit_player_data_id ? unit : u).ToArray();
		user.virtual_money -= UnitSceneUtil.getEvolUseMoney((UnitRarity)base_mst.rarity);

		res.unit_info = user.unit_info;
		res.deck_info = user.deck_info;
		res.catalog_info = user.catalog_info;
		res.catalog_bonus_info = user.catalog_bonus_info;
		res.virtual_money = user.virtual_money;
		res.main_unit_player_data_id = user.main_unit_player_data_id;
		res.mission_reward_count = user.mission_reward_count;
		return res;
	}
}
