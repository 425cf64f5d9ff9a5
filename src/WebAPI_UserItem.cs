/*
 * Payloads for using an item and for using an area-unlock item. The item-use response overrides
 * AutoUpdate to copy crystal, stamina and EX ticket counts, their update times and the used-item
 * lists into the shared user data.
 */
using MiniJSON;

/// <summary>アイテム使用API</summary>
public class HttpUseItemReq : WebAPIRequestBase 
{
	/// <summary>アイテム効果種別</summary>
	public eItemEffectType item_effect_type = eItemEffectType.None;

	/// <summary>アイテム情報</summary>
	public ItemInfo item_info = new ItemInfo();

}


/// <summary>アイテム使用API</summary>
public class HttpUseItemRes : WebAPIResponseBase 
{
	/// <summary>使用アイテムリスト</summary>
	public ItemInfo[] used_item_info;

	/// <summary>効果情報リスト</summary>
	public ItemEffectInfo[] used_item_effect_info;

	/// <summary>無償魔石数</summary>
	public int crystal = int.MinValue;

	/// <summary>スタミナ数</summary>
	public int stamina = int.MinValue;

	/// <summary>スタミナ更新日時</summary>
	public long stamina_updated = long.MinValue;

	/// <summary>EXチケット数</summary>
	public int ex_ticket = int.MinValue;

	/// <summary>EXチケット更新日時</summary>
	public long ex_ticket_updated = long.MinValue;

	/// <summary>
	/// Runs from SetResponse only for result 0 or -5, after cookie and access-time handling. Each
	/// assignment is unconditional, so whatever the parsed response holds, an int.MinValue sentinel
	/// included, overwrites the stored value.
	/// </summary>
	public override void AutoUpdate()
	{
		DataManager.user.crystal                 = crystal;
		DataManager.user.stamina                 = stamina;
		DataManager.user.stamina_updated         = stamina_updated;
		
		DataManager.user.ex_ticket				 = ex_ticket;
		DataManager.user.ex_ticket_updated		 = ex_ticket_updated;
		
		DataManager.user.used_item_info          = used_item_info;
		DataManager.user.used_item_effect_info   = used_item_effect_info;
	}
}


/// <summary>エリア解放アイテム使用API</summary>
public class HttpUseOpenAreaItemReq : WebAPIRequestBase 
{
	/// <summary>AREA_MST.id</summary>
	public int area_mst_id = int.MinValue;

}


/// <summary>エリア解放アイテム使用API</summary>
public class HttpUseOpenAreaItemRes : WebAPIResponseBase 
{
	/// <summary>使用アイテム情報</summary>
	public ItemInfo[] used_item_info;

	/// <summary>効果情報</summary>
	public ItemEffectInfo[] used_item_effect_info;

	/// <summary>使用したアイテム</summary>
	public int item_mst_id = int.MinValue;

	/// <summary>使用したアイテムの個数</summary>
	public int num = int.MinValue;

	/// <summary>エリアの開放期間</summary>
	public long end_time = long.MinValue;

}
