/*
 * Holds the used-item master list and resolves master data, icon names and display text for every
 * item type. GetItemMstInfo is the central lookup. UsedItem entries come from item_info and are
 * converted through UsedItemMstInfo.CreateMstInfo, while other types come from a fixed built-in
 * table. Static helpers query the current user's owned items and active effects through
 * DataManager.user, and build or test effect-type bit flags. SortItem groups owned items by effect
 * type into one ordered list.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class daItem : WebAPIResponseBase
{
	public UsedItemMstInfo[] item_info;
	
	/// <summary>
	/// Ordinals run 0..9 with SortAreaRelease aliased to SortGachaTicket (both 7), so
	/// SortMemoryStone is 8 and SortMax is 9.
	/// </summary>
	private enum eItemEffectTypeSort
	{
		SortExTicketRecovery,
		SortStaminaRecovery,
		SortStaminaReductionRate,
		SortDropRate,
		SortHeroExpRate,
		SortPlayerExpRate,
		SortBattleContinue,
		SortGachaTicket,
		SortAreaRelease = SortGachaTicket,
		SortMemoryStone,
		SortMax
	}

	/// <summary>
	/// Built-in masters for non-UsedItem types. value is never set here, so it stays 0.
	/// GetItemMstInfo therefore matches these by type plus value 0, except Emblem, which matches on
	/// type alone; for example, (Crystal, 0) finds the Crystal entry and (Crystal, 5) finds
	/// nothing.
	/// </summary>
	private ItemMstInfo[] m_item_table_except_useditem = new ItemMstInfo[] {
		new ItemMstInfo {
			type = eItemType.VirtualMoney,
			name = "ギル",
			image_url = "item_VirtualMoney",
			icon_image_url = string.Empty,
			effect_type = -1,
			sub_effect_value = 0,
			description = string.Empty,
			ext ="ギル"
		},
		new ItemMstInfo {
			type = eItemType.GachaPoint,
			name = "絆pt",
			image_url = "item_GachaPoint",
			icon_image_url = string.Empty,
			effect_type = -1,
			sub_effect_value = 0,
			description = string.Empty,
			ext = "絆pt"
		},
		new ItemMstInfo {
			type = eItemType.Crystal,
			name = "クリスタル",
			image_url = "item_Crystal",
			icon_image_url = string.Empty,
			effect_type = -1,
			sub_effect_value = 0,
			description = string.Empty,
			ext = "個"
		},
		new ItemMstInfo {
			type = eItemType.Unit,
			name = "ヒーロー",
			image_url = "item_Dummy",
			icon_image_url = string.Empty,
			effect_type = -1,
			sub_effect_value = 0,
			description = string.Empty,
			ext = "体"
		},
		new ItemMstInfo {
			type = eItemType.Emblem,
			name = "称号",
			image_url = "item_Emblem",
			icon_image_url = string.Empty,
			effect_type = -1,
			sub_effect_value = 0,
			description = string.Empty,
			ext = string.Empty,
		},
	};
	
	/// <summary>
	/// 指定した効果フラグが利用有効か判定.
	/// </summary>
	/// <param name="flag">効果フラグ</param>
	/// <param name="itemEffectType">eItemEffectType型も値.</param>
	public static bool CheckEnableEffectType( int flag, eItemEffectType itemEffectType )
	{
		// A zero flag means no restriction, so every effect type passes. Otherwise the type's bit
		// must be set; for example, flag 10 (bits 1 and 3) accepts type 3 but rejects type 2.
		if ( flag == 0 ) {
			return true;
		}
		
		if ( itemEffectType < 0 ) {
			return false;
		}
		
		if ( (flag & ( 1 << ( int )itemEffectType )) == 0 ) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// 効果タイプの登録されたフラグを作り出す.
	/// </summary>
	public static int CreateEffectTypeFlag( eItemEffectType[] itemEffectTypes )
	{
		// Sets bit n for each effect type n; for example, types 1 and 3 give 0b1010 = 10. Once bit
		// 31 makes flag negative, the remaining types are skipped.
		int flag = 0;
		foreach ( eItemEffectType itemEffectType in itemEffectTypes ) {
			if ( flag < 0 ) {
				continue;
			}
			flag |= 1 << ( int )itemEffectType;
		}
		
		return flag;
	}
	
	/// <summary>
	/// フレンド申請利用OKのポップアップが必要な、持っている使用アイテムの効果タイプかを判定
	/// </summary>
	public static bool CheckUsedItemType( eItemEffectType itemEffectType )
	{
		switch ( itemEffectType ) {
		case eItemEffectType.Begin:
		case eItemEffectType.StaminaReductionRate:
		case eItemEffectType.DropRate:
		case eItemEffectType.HeroExpRate:
		case eItemEffectType.PlayerExpRate:
		case eItemEffectType.ExTicketRecovery:
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// 有効残り時間が表示が必要な使用アイテムの効果タイプかを判定
	/// </summary>
	public static bool IsShowEffectTimeItemType( eItemEffectType itemEffectType )
	{
		// A subset of the CheckUsedItemType types: Begin and ExTicketRecovery are excluded here.
		switch ( itemEffectType ) {
		case eItemEffectType.StaminaReductionRate:
		case eItemEffectType.DropRate:
		case eItemEffectType.HeroExpRate:
		case eItemEffectType.PlayerExpRate:
			return true;
		}
		
		return false;
	}
	
	public static bool CheckEnableUsedItemType( eItemEffectType[] itemEffectTypes )
	{
		// Returns false when the user has no effect list or no types were requested. Otherwise it
		// returns true if any currently active effect matches any requested type.
		if ( DataManager.user.used_item_effect_info == null ) {
			return false;
		}
		
		if ( itemEffectTypes == null ) {
			return false;
		}
		
		if ( itemEffectTypes.Length == 0 ) {
			return false;
		}
		
		// The outer loop runs over the user's effects, so the first active effect matching any
		// requested type ends the search.
		foreach ( ItemEffectInfo effectInfo in DataManager.user.used_item_effect_info ) {
			if ( effectInfo.IsEffect() == false ) {
				// 効果無効
				continue;
			}
			
			foreach ( eItemEffectType itemEffectType in itemEffectTypes ) {
				if ( effectInfo.effect_type == ( int )itemEffectType ) {
					return true;
				}
			}
		}
		
		return false;
	}
	
	//指定の使用アイテムをもっているか
	public static bool CheckEnableUsedItemTypeAndValue( eItemEffectType itemEffectType, int value )
	{
		if ( DataManager.user.used_item_effect_info == null ) {
			return false;
		}
		
		// Only effects whose IsEffect window covers now are considered, and both effect_type and
		// effect_value must match.
		foreach ( ItemEffectInfo effectInfo in DataManager.user.used_item_effect_info ) {
			if ( effectInfo.IsEffect() == false ) {
				// 効果無効
				continue;
			}

			if ( effectInfo.effect_type == ( int )itemEffectType &&
			     effectInfo.effect_value == value )
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Maps rate types to drop-rate sprite names, with string.Empty for None, Third and fourth.
	/// </summary>
	static readonly Dictionary<eCampaignRateType, string> s_DropRateSprNameArr = new Dictionary<eCampaignRateType, string> {
		{ eCampaignRateType.None, string.Empty },
		{ eCampaignRateType.First, "icon_treasure15" },
		{ eCampaignRateType.Second, "icon_treasure2" },
		{ eCampaignRateType.Third, string.Empty },
		{ eCampaignRateType.fourth, string.Empty },
	};
	
	public static float getRateValue( eCampaignRateType rateType)
	{
		// Multiplier for a rate type; unlisted values log a warning and fall back to 1.
		switch (rateType) {
			case eCampaignRateType.None:
				return 1f;
			case eCampaignRateType.First:
				return 1.5f;
			case eCampaignRateType.Second:
				return 2f;
			case eCampaignRateType.Third:
				return (1f/2);
			case eCampaignRateType.fourth:
				return (1f/3);
			default:
				Debug.LogWarning( "↑登録ください:" + rateType );
				break;
		}
		return 1f;
	}	
	
	public static string getItemEffectTypeName( eItemEffectType itemEffectType )
	{
		switch ( itemEffectType ) {
		case eItemEffectType.None:
			return string.Empty;
		case eItemEffectType.Begin:
			return "スタミナ回復";
		case eItemEffectType.StaminaReductionRate:
			return "スタミナ消費減少";
		case eItemEffectType.DropRate:
			return "ドロップ率上昇";
		case eItemEffectType.HeroExpRate:
			return "ヒーロー経験上昇";
		case eItemEffectType.PlayerExpRate:
			return "プレイヤー経験値変化";
		}
		
		// Any type without a case logs a warning and gets an empty name.
		Debug.LogWarning( "↑登録ください:" + itemEffectType );
		return string.Empty;
	}

	// ドロップアイテム上昇・下降のスプライト名取得
	public static string GetDropRateSprName( int value )
	{
		string ret = null;
		
		// Keyed on effect value: 150 gives icon_treasure15, 200 and 300 both give icon_treasure2,
		// and anything else gives null.
		switch ( value ) {
		case 150:
			ret = "icon_treasure15";
			break;
		case 200:
			ret = "icon_treasure2";
			break;
		case 300:
			ret = "icon_treasure2";
			break;
		default:
			break;
		}
		
		return ret;
	}

	public string GetIconName( eItemType type, int value )
	{
		string ret = "Image/";
		
		// Falls back to the bare Image/ prefix when no master is found or its image_url is empty.
		ItemMstInfo mstInfo = this.GetItemMstInfo( type, value );
		if ( mstInfo != null &&
		     mstInfo.image_url.Length > 0 ) {
			return ret += mstInfo.image_url;
		}
		
		return ret;
	}

	public string GetIconImageUrl( ItemInfo itemInfo )
	{
		string url = "Image/item_Dummy";
		// itemInfo.type is an int, so each case casts the enum. Unlisted types keep
		// Image/item_Dummy, and UsedItem keeps it too when the master or its icon_image_url is
		// missing.
		switch ( itemInfo.type ) {
		case (int)eItemType.Crystal: {
			url = "Image/item_Crystal";
			break;
		}
		case (int)eItemType.GachaPoint: {
			url = "Image/item_GachaPoint";
			break;
		}
		case (int)eItemType.VirtualMoney: {
			url = "Image/item_VirtualMoney";
			break;
		}
		case (int)eItemType.UsedItem: {
			ItemMstInfo mstInfo = this.GetItemMstInfo( (eItemType)itemInfo.type, itemInfo.value );
			if ( mstInfo != null &&
			     mstInfo.icon_image_url.Length > 0 ) {
				url = "Image/" + mstInfo.icon_image_url;
			}
			break;
		}
		default:
			break;
		}
		
		return url;
	}

	public string GetTreasureIconName( int used_item_mst_id )
	{
		string ret = "Image/";
		
		// Matches a DropRate master whose effect_value equals the argument. Unlike GetIconName, no
		// match returns null rather than the bare prefix.
		foreach ( UsedItemMstInfo mstInfo in this.item_info ) {
			if ( mstInfo.effect_type == ( int )eItemEffectType.DropRate &&
			     mstInfo.effect_value == used_item_mst_id &&
			     mstInfo.icon_image_url.Length > 0 ) {
				ret += mstInfo.icon_image_url;
				return ret;
			}
		}
		
		return null;
	}

	public string GetIconSpriteName( eItemType type, int value )
	{
		switch ( type ) {
		case eItemType.Crystal:
			return "icon_Crystal";
		case eItemType.GachaPoint:
			return "icon_kizuna";
		case eItemType.VirtualMoney:
			return "icon_gil";
		case eItemType.UsedItem:
			// Value 4 is the only UsedItem with its own sprite; other UsedItems and unlisted types
			// get icon_Dummy.
			if ( value == 4 ) {  // メモリーストーンのみ
				return "icon_MemoryStone";
			}
			break;
		}
		return "icon_Dummy";
	}

	// 回数回復アイテムの取得
	public ItemInfo GetExTicketRecovery()
	{
		// Returns null when the user has no item list or owns no ExTicketRecovery item.
		List<ItemInfo> returnItemInfoList = new List<ItemInfo>();

		// 所持しているアイテムの効果種別による抽出
		if ( DataManager.user.used_item_info == null ) {
			return null;
		}
		foreach (var item_info in DataManager.user.used_item_info) {
			// Owned items with no master entry are skipped.
			ItemMstInfo mstInfo = this.GetItemMstInfo( (eItemType)item_info.type, item_info.value );
			// Owned items with no master entry are left out, so every item that reaches the sort
			// has a master.
			if  ( mstInfo != null && mstInfo.effect_type == (int)eItemEffectType.ExTicketRecovery)
			{
				returnItemInfoList.Add(item_info);
			}
		}

		// アイテムが存在した場合
		if (returnItemInfoList.Count > 0)
		{
			// 回復回数少ないもの順に並び替え
			returnItemInfoList.Sort((ItemInfo a, ItemInfo b) =>
		    {
				// Sorts ascending by master effect_value, so index 0 is the smallest recovery; for
				// example, values 3 and 1 return the item with 1.
				return GetItemMstInfo((eItemType)a.type, a.value).effect_value - GetItemMstInfo((eItemType)b.type, b.value).effect_value;
			});
	
			// 要素を0番目を返す
			return returnItemInfoList[0];
		}	
		else
		{
			return null;
		}
	}

	// 該当InfoがExTicketRecoveryItemだったらtrue
	public static bool IsExTicketRecoveryItem(ItemInfo info)
	{
		// Looks up through the global DataManager.item rather than this instance; unknown items
		// give false.
		var itemInfo = DataManager.item.GetItemMstInfo((eItemType)info.type, info.value);

		// 使用アイテム管理テーブルからIDが一致するデータを抽出する。
		if (itemInfo != null)
		{
			return itemInfo.effect_type == (int)eItemEffectType.ExTicketRecovery;
		}

		return false;
	}
	


	public class UsedItemMstInfo : ItemMstBaseInfo
	{
		public int item_mst_id;
		public int is_delete;
		
		/// <summary>
		/// Copies the shared fields into a new ItemMstInfo typed UsedItem with value item_mst_id.
		/// is_delete is not carried over, and each call returns a fresh object.
		/// </summary>
		public ItemMstInfo CreateMstInfo()
		{
			ItemMstInfo mstInfo = new ItemMstInfo {
				type = eItemType.UsedItem,
				value = item_mst_id,
				name = name,
				image_url = image_url,
				icon_image_url = icon_image_url,
				effect_type = effect_type,
				effect_time = effect_time,
				effect_value = effect_value,
                sub_effect_value = sub_effect_value,
				description = description,
				ext = ext
			};
			return mstInfo;
		}
	}

	// アイテムをマスターから取得
	public ItemMstInfo GetItemMstInfo( eItemType type, int value )
	{
		// UsedItem lookups scan item_info for item_mst_id and build a new master on each call;
		// other types scan the built-in table.
		if ( type == eItemType.UsedItem ) {
			foreach ( UsedItemMstInfo info in item_info ) {
				if ( info.item_mst_id == value ) {
					return info.CreateMstInfo();
				}
			}
		} else {
			foreach ( ItemMstInfo info in m_item_table_except_useditem ) {
				if ( info.type == type &&
				     ( info.value == value || type == eItemType.Emblem) ) {  // 称号の場合は値が異なってしまうため、タイプだけ指定する仕様とする
					return info;
				}
			}
		}
		return null;
	}

	public static ItemInfo CreateItemInfo( ItemMstInfo mst )
	{
		ItemInfo info = new ItemInfo ();
		// The result is always typed UsedItem whatever mst.type is, and num is the user's current
		// count for mst.value.
		info.type = (int)eItemType.UsedItem;
		info.value = mst.value;
		info.num = DataManager.user.GetItemNum( mst.value );
		return info;
	}

	// アイテム名を取得
	public string GetItemInfoName( eItemType type, int value ) 
	{
		// No master yields string.Empty here, whereas GetItemInfoExtName yields null.
		string itemName = string.Empty;

		ItemMstInfo itemInfo = GetItemMstInfo ( type, value ) ;

		if ( itemInfo != null )
		{
			itemName = itemInfo.name;
		}

		return itemName;
	}

	// アイテムの返すおまけを取得
	public string GetItemInfoExtName( eItemType type, int value ) 
	{
		string itemExtName = null;
		
		ItemMstInfo itemInfo = GetItemMstInfo ( type, value ) ;

		if ( itemInfo != null )
		{
			itemExtName = itemInfo.ext;
		}

		return itemExtName;
	}

	//デバック用
	public static ItemInfo GetEffectTypeItem(eItemEffectType effect_type)
	{
		//指定のアイテムリストを取り出す
		List<ItemInfo> checkList = new List<ItemInfo>();
		// Returns the first owned item, in used_item_info order, whose master has the given effect
		// type, or null if there is none.
		foreach(ItemInfo item_info in DataManager.user.used_item_info)
		{
			ItemMstInfo itemMast = DataManager.item.GetItemMstInfo((eItemType)item_info.type, item_info.value);
			if (itemMast != null && itemMast.effect_type == (int)effect_type)
			{
				checkList.Add(item_info);
			}
		}

		return checkList.Count > 0 ? checkList[0] : null;
	}

	//デバック用
	public static List<ItemInfo> GetEffectTypeItemList (eItemEffectType effect_type)
	{
		//指定のアイテムリストを取り出す
		List<ItemInfo> checkList = new List<ItemInfo>();
		// Uses the same filter as GetEffectTypeItem but keeps every match; items without a master
		// are dropped.
		foreach(ItemInfo item_info in DataManager.user.used_item_info)
		{
			ItemMstInfo itemMast = DataManager.item.GetItemMstInfo((eItemType)item_info.type, item_info.value);
			if (itemMast != null && itemMast.effect_type == (int)effect_type)
			{
				checkList.Add(item_info);
			}
		}
		return checkList;
	}

	//ソートした結果を返す
	public class ItemEffectTypeList
	{
		/// <summary>
		/// Pairs one effect type with the owned items of that type for SortItem.
		/// </summary>
		public eItemEffectType effect_type;
		public List<ItemInfo> item_list;
		
		public ItemEffectTypeList(eItemEffectType _effect_type, List<ItemInfo> _item_list)
		{
			effect_type = _effect_type;
			item_list = _item_list;
		}
	}
	
	//ソート
	public static List<ItemInfo> SortItem()
	{
		//ソートするリストを作成
		List<ItemEffectTypeList> list = 
			new List<ItemEffectTypeList>(){
				new ItemEffectTypeList(eItemEffectType.Begin, GetEffectTypeItemList(eItemEffectType.Begin)),
				new ItemEffectTypeList(eItemEffectType.DropRate, GetEffectTypeItemList(eItemEffectType.DropRate)),				
				new ItemEffectTypeList(eItemEffectType.PlayerExpRate, GetEffectTypeItemList(eItemEffectType.PlayerExpRate)),
				new ItemEffectTypeList(eItemEffectType.BattleContinue, GetEffectTypeItemList(eItemEffectType.BattleContinue)),
				new ItemEffectTypeList(eItemEffectType.GachaTicket, GetEffectTypeItemList(eItemEffectType.GachaTicket)),
				new ItemEffectTypeList(eItemEffectType.AreaRelease, GetEffectTypeItemList(eItemEffectType.AreaRelease)),
				new ItemEffectTypeList(eItemEffectType.ExTicketRecovery, GetEffectTypeItemList(eItemEffectType.ExTicketRecovery)),
				new ItemEffectTypeList(eItemEffectType.MemoryStone, GetEffectTypeItemList(eItemEffectType.MemoryStone)),
				
				};
		
		//ソートする
		list.Sort((ItemEffectTypeList a, ItemEffectTypeList b) =>
		          {
			// Orders groups by effect_type ordinal, descending, before they are concatenated, so
			// the group with the largest effect type comes first. Owned items whose effect type is
			// not among the eight listed groups are left out of the result.
			return ( int )b.effect_type - ( int )a.effect_type;
		});
		
		//１つのリストにして返す
		List<ItemInfo> returnList = new List<ItemInfo>();
		foreach(ItemEffectTypeList info in list)
		{
			returnList.AddRange(info.item_list);
		}

		Debug.Log(string.Empty);

		return returnList;
	}

	// speusを参照しているフィールド
	public override bool IsCheckField( string labelName, string fieldName )
	{
		// sub_effect_value is the only field reported false; all other names return true.
		if ( fieldName == "sub_effect_value" ) {
			return false;
		}
		return true;
	}
}
