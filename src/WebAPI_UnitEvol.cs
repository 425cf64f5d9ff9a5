/*
 * Payload types for the unit evolution call: the request sends a MergeInfo, and the response
 * returns the evolution result together with updated units, decks, catalog data and currency.
 */
using MiniJSON;

/// <summary>ユニット進化API</summary>
public class HttpUnitEvolReq : WebAPIRequestBase 
{
	public MergeInfo evol_info;
}


public class EvolResultInfo
{
	public int[] material_unit_player_mst_id_list;
	public bool is_new;
	/// <summary>
	/// long.MinValue marks the id as unset for the base-class field check.
	/// </summary>
	public long unit_player_data_id = long.MinValue;
}
/// <summary>ユニット進化API</summary>
public class HttpUnitEvolRes : WebAPIResponseBase 
{
	/// <summary>ユニット進化情報</summary>
	public EvolResultInfo evol_info;

	/// <summary>ユニット情報</summary>
	public UnitDataInfo[] unit_info;

	/// <summary>デッキ情報</summary>
	public DeckDataInfo[] deck_info;

	/// <summary>カタログ情報</summary>
	public int[] catalog_info;

	/// <summary>カタログボーナス情報</summary>
	public CatalogBonusUserInfo[] catalog_bonus_info;

	/// <summary>魔法石</summary>
	public int virtual_money = int.MinValue;

	/// <summary>主人公ユニットのID</summary>
	public long main_unit_player_data_id = long.MinValue;

	/// <summary>報酬出現数</summary>
	public int mission_reward_count = int.MinValue;

}
