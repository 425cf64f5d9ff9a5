using MiniJSON;

/// <summary>ガチャ情報</summary>
public class GachaInfo
{
	/// <summary>
	/// この回数連続でレアを外すと次回はレア確定になる
	/// </summary>
	public const int RARE_SUPPORT_MISS_COUNT = 9;

	/// <summary>GACHA_MST.id</summary>
	public int gacha_mst_id = int.MinValue;

	/// <summary>表示タブ</summary>
	public eGachaCategoryType tab_category_id;

	/// <summary>表示優先度</summary>
	public int priority = int.MinValue;

	/// <summary>開催開始日時(0:常設)</summary>
	public long start_time = long.MinValue;

	/// <summary>開催終了日時(0:常設)</summary>
	public long end_time = long.MinValue;

	/// <summary>1回分の消費アイテム</summary>
	public ItemInfo purchase_item;

	/// <summary>宣伝文</summary>
	public string adver_text;

	/// <summary>バナーのリソース名</summary>
	public string resource_name;

	/// <summary>連続で引ける最大回数</summary>
	public int successive_gacha_max = int.MinValue;

	/// <summary>残り回数(負なら無制限)</summary>
	public int remain_gacha_num = int.MinValue;

	/// <summary>連続でレアを外した回数</summary>
	public int rare_miss_count = int.MinValue;

	/// <summary>1回で溜まるマジカルポイント</summary>
	public int magical_point = int.MinValue;

	/// <summary>
	/// 次の1回がレア確定か
	/// </summary>
	public bool IsRareSupport()
	{
		return rare_miss_count >= RARE_SUPPORT_MISS_COUNT;
	}
}


/// <summary>ガチャで得たユニット</summary>
public class ResultOrbInfo
{
	/// <summary>ユニットマスタID</summary>
	public int unit_player_mst_id = int.MinValue;

	/// <summary>ユニットのプレイヤーデータID</summary>
	public long unit_player_data_id = long.MinValue;

	/// <summary>新規入手か</summary>
	public bool is_new;
}


/// <summary>ガチャ情報取得API</summary>
public class HttpGachaTopRes : WebAPIResponseBase 
{
	/// <summary>ガチャ一覧</summary>
	public GachaInfo[] gacha_info;

}


/// <summary>ガチャ実行API</summary>
public class HttpGachaProcessReq : WebAPIRequestBase 
{
	/// <summary>GACHA_MST.id</summary>
	public int gacha_mst_id = int.MinValue;

	/// <summary>回数</summary>
	public int num = int.MinValue;

}


/// <summary>ガチャ実行API</summary>
public class HttpGachaProcessRes : WebAPIResponseBase 
{
	/// <summary>実行したガチャのタブ</summary>
	public eGachaCategoryType tab_category_id;

	/// <summary>引いた結果</summary>
	public ResultOrbInfo[] result_orb_info;

	/// <summary>実行後のガチャ一覧</summary>
	public GachaInfo[] gacha_info;

	/// <summary>報酬出現数</summary>
	public int mission_reward_count = int.MinValue;

	/// <summary>実行後のユニット情報 (引いたユニットを含む)</summary>
	public UnitDataInfo[] unit_info;

	/// <summary>実行後の魔石・絆ポイント・所持アイテム</summary>
	public int crystal = int.MinValue;
	public int gacha_point = int.MinValue;
	public ItemInfo[] used_item_info;

	/// <summary>実行後のマジカルゲージ</summary>
	public GachaUserInfo user_gacha_info;

	/// <summary>実行後の図鑑と、それで得た図鑑報酬</summary>
	public int[] catalog_info;
	public CatalogBonusUserInfo[] catalog_bonus_info;

	/// <summary>
	/// The result screen looks the drawn units up in the user data (OrbSceneController: their icons, a hold's
	/// detail), and the gauge and the price labels read it again when the result closes; the heroes' menu reads the
	/// catalog and its earned rewards (its badge, the catalog's reward list).
	/// </summary>
	public override void AutoUpdate()
	{
		DataManager.user.unit_info = unit_info;
		DataManager.user.crystal = crystal;
		DataManager.user.gacha_point = gacha_point;
		DataManager.user.used_item_info = used_item_info;
		DataManager.user.gacha_info = user_gacha_info;
		DataManager.user.catalog_info = catalog_info;
		DataManager.user.catalog_bonus_info = catalog_bonus_info;
	}
}
