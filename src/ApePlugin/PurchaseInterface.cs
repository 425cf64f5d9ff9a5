using System;
using UnityEngine;

namespace ApePlugin
{
	/// <summary>
	/// 課金ネイティブプラグイン(端末側). この環境にはストアが無いので、商品は無く、購入はされない.
	/// 結果は "1" が成功、それ以外はエラー内容. 結果はネイティブからのメッセージと同じく次のフレームで返る.
	/// </summary>
	public class PurchaseInterface : MonoBehaviour
	{
		private const string NotAvailable = "store is not available";

		public void InitPurchase()
		{
		}

		// 商品リスト (PurchaseProductInfo の JSON 配列)
		public void ReqPurchaseList( Action<string> callback )
		{
			StartCoroutine( Answer( callback, "[]" ) );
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
			yield return null;
			callback( result );
		}

		// 未消費の購入があるか
		public bool CheckConsumeTransaction()
		{
			return false;
		}
	}
}
