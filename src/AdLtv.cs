/*
 * Records three ad-attribution milestones, tutorial end, first multiplayer play and purchase, only
 * as debug log lines, written only while DLEF.Plugin is true.
 */
using UnityEngine;

/// <summary>
/// 広告効果(LTV)計測の成果通知. 計測SDKは無いのでデバッグログにだけ出す.
/// </summary>
public static class AdLtv
{
	public static void TutorialEndLtv()
	{
		if( DLEF.Plugin ) Debug.Log( "ltv: tutorial end" );
	}

	public static void FirstMultiPlayLtv()
	{
		if( DLEF.Plugin ) Debug.Log( "ltv: first multi play" );
	}

	public static void PurchaseLtv( string title, double fee, string product_id, string currency_code )
	{
		if( DLEF.Plugin ) Debug.Log( "ltv: purchase " + product_id + " " + title + " " + fee + currency_code );
	}
}
