/*
 * Stands in for the store plugin: the product list answers a JSON array of three fixed crystal
 * packs, while buying and consuming always answer the not-available text, so no purchase succeeds.
 * Every answer goes through a coroutine, so the callback runs on a later frame, never inside the
 * request call.
 */
using System;
using UnityEngine;
using MiniJSON;

namespace ApePlugin
{
	/// <summary>
	/// 課金ネイティブプラグイン(端末側). この環境のストアはクリスタルのパックをいくつか並べるが、購入は支払われない
	/// (いつもエラー). 結果は "1" が成功、それ以外はエラー内容. 結果はネイティブからのメッセージと同じく次のフレームで返る.
	/// </summary>
	public class PurchaseInterface : MonoBehaviour
	{
		private const string NotAvailable = "store is not available";

		// ストアの商品: ID、名前、価格 (円)、クリスタル数
		private static readonly PurchaseProductInfo[] Products =
		{
			new PurchaseProductInfo { product_id = "crystal_pack_5", title = "クリスタル 5個", price = "120", point = "5", description = "クリスタル 5個です。" },
			new PurchaseProductInfo { product_id = "crystal_pack_26", title = "クリスタル 26個", price = "600", point = "26", description = "クリスタル 26個です。" },
			new PurchaseProductInfo { product_id = "crystal_pack_55", title = "クリスタル 55個", price = "1200", point = "55", description = "クリスタル 55個です。" },
		};

		public void InitPurchase()
		{
		}

		// 商品リスト (PurchaseProductInfo の JSON 配列)
		public void ReqPurchaseList( Action<string> callback )
		{
			StartCoroutine( Answer( callback, Json.Serialize( Products ) ) );
		}

		public void ReqBuyProduct( string product_id, Action<string> callback )
		{
			StartCoroutine( Answer( callback, NotAvailable ) );
		}

		public void ReqConsumePurchase( Action<string> callback )
		{
			StartCoroutine( Answer( callback, NotAvailable ) );
		}

		private System.Collections.IEnumerator Answer( Action<string> callback, string result )
		{
			// Waits one frame; StartCoroutine needs this component's GameObject active, or no
			// answer arrives.
			yield return null;
			callback( result );
		}

		// 未消費の購入があるか
		public bool CheckConsumeTransaction()
		{
			// Always false, so callers see no pending purchase to consume.
			return false;
		}
	}
}
