/*
 * Decides whether to show an interstitial for a scene and which ad to show. GetDispInterstitialAd
 * first asks IsDispInterstitial, then picks by weighted random choice among in-term,
 * positive-weight ads for the scene. IsDispScene maps page_id 1–3 to scene names.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class daInterstitialAd : WebAPIResponseBase
{
	public InterstitialAdFreqInfo[] interstitial_ad_frequency_list;
	public InterstitialAdInfo[] interstitial_ad_list;

	public bool IsDispInterstitial( string scene )
	{
		// page_idとシーン名をひもづける
		foreach ( var freq_info in interstitial_ad_frequency_list ) {
			// Entries are tried in order, so a failed roll on one entry still lets a later
			// matching entry pass. Page 1 always shows; for other pages, a ratio of 0.3 shows
			// roughly 30% of the time.
			if ( Util.IsOnTime( freq_info.start_date, freq_info.end_date ) &&
			     IsDispScene( scene, freq_info.page_id ) ) {
				// フリークエンシー表示
				if ( freq_info.page_id == 1 ) {
					// ホーム画面は強制表示
					return true;
				} else {
					// 抽選で表示
					if ( freq_info.ratio >= UnityEngine.Random.Range( 0f, 1f ) ) {
						// 抽選で表示
						return true;
					}
				}
			}
		}
		return false;
	}

	bool IsDispScene( string scene, int page_id )
	{
		switch ( page_id ) {
		case 1:
			return ( scene == "Home" );
		case 2:
			return ( scene == "FieldSpArea" );
		case 3:
			return ( scene == "FieldArea" );
		default:
			return false;
		}
	}

	public InterstitialAdInfo GetDispInterstitialAd( string scene )
	{
		List<InterstitialAdInfo> dispList = new List<InterstitialAdInfo> ();
		dispList.Clear ();
		int sum = 0;

		if ( IsDispInterstitial( scene ) ) {
			// 表示を決定
			foreach ( var info in interstitial_ad_list ) {
				if ( Util.IsOnTime( info.start_date, info.end_date ) &&
				     IsDispScene( scene, info.page_id ) &&
				     info.weight > 0 ) {
					// 重みをリストに積む
					dispList.Add( info );
					sum += info.weight;
				}
			}
		}

		if ( dispList.Count > 0 ) {
			System.Random rdm = new System.Random ();
			// Weighted pick: with weights 3, 5 and 2 (sum 10), a draw of 4 skips the first entry
			// (4-3=1) and returns the second, since 1 < 5.
			int randomNum = rdm.Next ( sum );
			
			// 重みをひとつずつ引いていく
			foreach ( var dispData in dispList ) {
				if (randomNum < dispData.weight)
				{
					//当選した数値が重み値未満なので、当選アイテムを返す
					return dispData;
				}
 
				//重み値を引いて、次の数値へそろそろ進みましょう。
				randomNum -= dispData.weight;
			}

			// バグ回避のために、重みをみたしていなかったら、最後の値を返す。
			return dispList[dispList.Count - 1];
		}

		return null;
	}
}
