/*
 * Payload types for unit merging. MergeInfo names a base unit and the material units consumed into
 * it, and the evolution request reuses it. MergeResultInfo and the response classes carry the
 * resulting gains plus refreshed unit, deck and currency state, with every numeric field starting
 * at its type's MinValue.
 */
using MiniJSON;

public class MergeInfo
{
	public long[] material_unit_player_data_ids;
	/// <summary>
	/// Starts at long.MinValue, so a request sent without setting it carries that value.
	/// </summary>
	public long base_unit_player_data_id = long.MinValue;
}
/// <summary>ユニット合成API</summary>
public class HttpUnitMergeReq : WebAPIRequestBase 
{
	public MergeInfo merg_info;
}


public class MergeResultInfo
{
	/// <summary>
	/// These material ids are master ids held as int, unlike the long player-data ids sent in
	/// MergeInfo.
	/// </summary>
	public int[] material_unit_player_mst_id_list;
	public long unit_player_data_id = long.MinValue;
	public int up_level = int.MinValue;
	public int up_exp = int.MinValue;
	public int up_hp = int.MinValue;
	public int up_attack = int.MinValue;
	public int up_plus_hp = int.MinValue;
	public int up_plus_attack = int.MinValue;
	public int merg_result_id = int.MinValue;
	/// <summary>
	/// This is a float field, so the base-class check compares it against float.MinValue rather
	/// than the int sentinel.
	/// </summary>
	public float merg_result_ratio = float.MinValue;
}
/// <summary>ユニット合成結果閲覧API</summary>
public class HttpTutorialUnitMergeResultRes : WebAPIResponseBase 
{
	/// <summary>ユニット合成情報</summary>
	public MergeResultInfo merg_info;

	/// <summary>ユニット情報</summary>
	public UnitDataInfo[] unit_info;

	/// <summary>魔法石</summary>
	public int virtual_money = int.MinValue;

}


/// <summary>ユニット合成結果閲覧API</summary>
public class HttpUnitMergeResultRes : WebAPIResponseBase 
{
	/// <summary>招待から被参加時の招待ID</summary>
	public string invite_id;

	/// <summary>ユニット合成情報</summary>
	public MergeResultInfo merg_info;

	/// <summary>ユニット情報</summary>
	public UnitDataInfo[] unit_info;

	/// <summary>デッキ情報</summary>
	public DeckDataInfo[] deck_info;

	/// <summary>魔法石</summary>
	public int virtual_money = int.MinValue;

	/// <summary>スタミナ</summary>
	public int mana = int.MinValue;

	/// <summary>体力</summary>
	public int hp = int.MinValue;

	/// <summary>神への親密度</summary>
	public int god_power = int.MinValue;

	/// <summary>属性</summary>
	public int attribute = int.MinValue;

	/// <summary>報酬出現数</summary>
	public int mission_reward_count = int.MinValue;

}


/// <summary>ユニット合成結果閲覧API</summary>
public class resultMergeUnit
{
	/// <summary>
	/// Not derived from WebAPIResponseBase, so it cannot go through Create or SetResponse on its
	/// own; its fields use the same MinValue sentinels as the response classes.
	/// </summary>
	public long unit_player_data_id = long.MinValue;
	public int unit_player_mst_id = int.MinValue;
	public int attack = int.MinValue;
	public int hp = int.MinValue;
	public int level = int.MinValue;
	public int exp = int.MinValue;
	public int levelup_exp = int.MinValue;
	public int plus_attack = int.MinValue;
	public int plus_hp = int.MinValue;
}
/// <summary>ユニット合成実行確認閲覧API</summary>
public class HttpUnitMergeConfirmRes : WebAPIResponseBase 
{
	/// <summary>ユニット情報</summary>
	public UnitDataInfo merg_unit;

	/// <summary>取得経験値</summary>
	public int up_exp = int.MinValue;

	/// <summary>レベルアップ量</summary>
	public int up_level = int.MinValue;

	/// <summary>体力増加量</summary>
	public int up_hp = int.MinValue;

	/// <summary>攻撃力増加量</summary>
	public int up_attack = int.MinValue;

	/// <summary>幸福度増加量</summary>
	public int up_happiness = int.MinValue;

	/// <summary>合成金増加量</summary>
	public int merg_money = int.MinValue;

	/// <summary>魔法石</summary>
	public int virtual_money = int.MinValue;

}
