/*
 * Supplies the shop's character lines and works out sale timing from product lists: the earliest
 * end time among item packs still purchasable, the end time of the first purchasable crystal sale,
 * and whether any item pack is buyable. The remaining-count checks read the user's purchase
 * history from DataManager.
 */
using System.Collections.Generic;
using System;

// 定数定義
// センテンスはシーン毎にランダムで1個返します
public static class ShopDefine
{
	// ユニット拡張費用
	public const int UNIT_EXT_NEED_CRYSTAL = 1;

	// ユニット拡張時の上限数
	public const int UNIT_EXT_UP_SPACE 	= 5;

	static string[] m_shop_sentence_table = new string[]{
		"素敵な品物がいっぱいだにゃ！何を買いにきたにゃ？",
		"クリスタルの特売やってるにゃ！ぜひ見て行ってにゃ。",
		"ボックス拡張をして、たくさんヒーローを手に入れてにゃ。",
		"アイテムパックを買って、準備を整えていってにゃ！",
	};

	static string m_noah_navi_message = "お客さんにお得な情報を教えてあげるにゃ♪";

	// ショップ画面に表示するセンテンスを参照で取得
	public static string GetMessage()
	{
		// A new Random per call picks any of the four lines with equal chance.
		System.Random rand = new System.Random();
		int length = m_shop_sentence_table.Length;
		string ret = m_shop_sentence_table[rand.Next(0, length)];

		return ret;
	}

	public static string GetNoahMessage()
	{
		return m_noah_navi_message;
	}

	/// <summary>
	/// アイテムパックの表示終了時間を取得
	/// </summary>
	public static long GetItemSaleEndTime(ItemShopProductInfo[] shop_info)
	{
		// Returns -1 when nothing qualifies. On-sale entries with limit_num 0 always count;
		// limited ones count while purchases remain and end_date is above -1. Example: qualifying
		// end dates 500 and 300 sort to give 300.
		long fin_date = -1;
		List<long> list = new List<long>();

		for (int i = 0; i < shop_info.Length; i++)
		{
			// セール中かどうか
			if (shop_info[i].IsSale())
			{
				if (shop_info[i].limit_num == 0)
				{	// 制限数なし
					list.Add(shop_info[i].end_date);
					continue;
				}
				if (shop_info[i].limit_num - DataManager.user.GetNumBuyShopItem(shop_info[i].shop_mst_id) > 0 &&
					fin_date < shop_info[i].end_date)
				{	// 制限数あり　制限数超えていない　終了日が後ろだったら
					list.Add(shop_info[i].end_date);
				}
			}
		}

		// リストの中で一番早い日付が表示する販売終了時間となる
		if (list.Count > 0)
		{
			list.Sort();
			return list[0];
		}
		
		return fin_date;
	}

	public static bool IsPurchaseItemShopProducts( ItemShopProductInfo[] shop_info )
	{
		foreach( ItemShopProductInfo info in shop_info )
		{
			if( IsPurchaseItemShopProduct( info ) == true )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Same test as GetItemSaleEndTime: on sale, and either unlimited or with purchases left.
	/// </summary>
	private static bool IsPurchaseItemShopProduct( ItemShopProductInfo info )
	{
		if (info.IsSale())
		{
			if (info.limit_num == 0)
			{	// 制限数なし
				return true;
			}
			long fin_date = -1;
			if (info.limit_num - DataManager.user.GetNumBuyShopItem(info.shop_mst_id) > 0 &&
				fin_date < info.end_date)
			{	// 制限数あり　制限数超えていない　終了日が後ろだったら
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// クリスタルパックの表示終了時間を取得
	/// </summary>
	public static long GetPurchaseSaleEndTime( PurchaseShopSaleInfo[] sale_info )
	{
		// Stops at the first on-sale entry with purchases left, so array order decides which end
		// time is returned; -1 means none.
		long fin_date = -1;

		for (int i = 0; i < sale_info.Length; i++)
		{
			// セール中かどうか
			if (sale_info[i].IsSale())
			{
				// 制限数を越えてないかどうか
				if (sale_info[i].limit_num - DataManager.user.GetNumBuyPurchaseSaleItem(sale_info[i].sale_mst_id) > 0 &&
					fin_date < sale_info[i].end_time)
				{
					fin_date = sale_info[i].end_time;
					break;
				}
			}
		}

		return fin_date;
	}
}


public class UserBuyItemInfo : ItemShopProductInfo
{
	public int buy_count;
}
