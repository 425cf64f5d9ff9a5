/*
 * Holds the home-screen response and answers campaign and shop queries from it. Beginner campaigns
 * count only while beginner_campaign_data is in term. During that term, their area campaigns are
 * merged with the regular area_campaign_list per campaign type, keeping the entry with the higher
 * rate_type. Area lookups go through a private overload that builds a type-to-campaign map for
 * each source list, and the public overload combines the two maps. AutoUpdate pushes present_num
 * into DataManager.user.
 */
using System;
using System.Collections.Generic;

public class daHome : WebAPIResponseBase
{
	public BannerInfo[] banner_list;
	public AreaCampaignInfo[] area_campaign_list;
	public UnitCampaignInfo[] unit_campaign_list;
	public BeginnerCampaignInfo beginner_campaign_data;
	public ItemShopProductInfo[] shop_list;
	public int share_count = int.MinValue;
	public int add_gacha_point = int.MinValue;
	public int present_num = int.MinValue;
	
	/// <summary>
	/// Indexed by the eCampaignRateType ordinal, so its five entries must stay in the enum's order.
	/// GetCamaignRateStr throws IndexOutOfRangeException for ordinals outside 0..4.
	/// </summary>
	static readonly string[] s_CampaignRateArr = {
		"0",
		"1.5",
		"2",
		"1/2",
		"1/4",
	};
	
	public static string GetCamaignRateStr( eCampaignRateType e )
	{
		return s_CampaignRateArr[( int )e];
	}
	
	/// <summary>
	/// True as soon as any shop entry reports IsSale; a null or empty shop_list gives false.
	/// </summary>
	public bool IsOpenItemShop()
	{
		if ( this.shop_list == null ) {
			return false;
		}
		foreach ( var info in this.shop_list ) {
			if ( info.IsSale() ) {
				return true;
			}
		}
		
		return false;
	}
	
	// ビギナーキャンペーン開催有無
	public bool IsBeginnerCampaign()
	{
		bool ret = false;
		
		if ( this.beginner_campaign_data != null && this.beginner_campaign_data.CheckCampaignTerm() ) {
			ret = true;
		}
		
		return ret;
	}
	
	// ビギナー購入キャンペーン開催有無
	public bool IsBeginnerPurchaseCampaign()
	{
		// The beginner term must be active first. After that every purchase campaign must be in
		// term, and a null or empty list yields true.
		if ( false == IsBeginnerCampaign() ) {
			return false;
		}
		PurchaseCampaignInfo[] pTable = this.beginner_campaign_data.purchase_campaign_list;
		if (pTable != null) {
			for ( int i = 0; i < pTable.Length; i++ ) {
				if ( false == pTable[i].CheckCampaignTerm() ) {
					return false;
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// Returns the first purchase campaign's end_time as-is. It expects beginner_campaign_data and
	/// a non-empty purchase_campaign_list.
	/// </summary>
	public long getPurchaseCampaignTime()
	{
		long unixtime = this.beginner_campaign_data.purchase_campaign_list[0].getRemainCampaignTime();
		return unixtime;
	}
	
	// エリアキャンペーン開催有無
	public bool IsAreaCampaign( int area_mst_id )
	{
		// Passing None collects every campaign type, so any in-term campaign for the area makes
		// this true.
		List<AreaCampaignInfo> resultList = this.GetAreaCampaignInfo( area_mst_id, eCampaignType.None );
		
		bool ret = resultList.Count > 0;
		
		return ret;
	}
	
	// 指定エリアのキャンペーン情報を取得（ただし最もレートの高いキャンペーンを1種類だけ）
	public List<AreaCampaignInfo> GetAreaCampaignInfo( int area_mst_id, eCampaignType type = eCampaignType.None )
	{
		// Beginner area campaigns join only during the beginner term; outside it an empty table
		// yields an empty map.
		List<AreaCampaignInfo> resultList = new List<AreaCampaignInfo>();
		
		AreaCampaignInfo[] beginnerCampaignTable = null;
		if ( IsBeginnerCampaign() ) {
			beginnerCampaignTable = this.beginner_campaign_data != null ? this.beginner_campaign_data.area_campaign_list : new AreaCampaignInfo[0];
		} else {
			beginnerCampaignTable = new AreaCampaignInfo[0];
		}
		Dictionary<eCampaignType, AreaCampaignInfo> beginnerResultMap = GetAreaCampaignInfo( beginnerCampaignTable, area_mst_id, type );
		Dictionary<eCampaignType, AreaCampaignInfo> areaResultMap = GetAreaCampaignInfo( this.area_campaign_list, area_mst_id, type );

		// Walks eCampaignType ordinals 0..5. A type present in both maps contributes only the
		// entry CompareCampaignRate picks, so each type appears at most once in the result.
		for ( int i = 0 ; i < 6 ; ++i )
		{
			bool hasBeginner = beginnerResultMap.ContainsKey((eCampaignType)i);
			bool hasArea = areaResultMap.ContainsKey((eCampaignType)i);
			
			if ( hasBeginner && hasArea )
			{
				AreaCampaignInfo beginnerInfo = beginnerResultMap[ (eCampaignType)i ];
				AreaCampaignInfo areaInfo = areaResultMap[ (eCampaignType)i ];
			
				AreaCampaignInfo info = CompareCampaignRate (beginnerInfo, areaInfo, (eCampaignType)i);
				resultList.Add( info );
			}
			else
			{
				if ( hasBeginner )
					resultList.Add( beginnerResultMap[ (eCampaignType)i ] );
				if ( hasArea )
					resultList.Add( areaResultMap[ (eCampaignType)i ] );
			}
		}
		
		return resultList;
	}
	
	/// <summary>
	/// Returns info2 when its rate_type ordinal is equal or greater, so ties favour the regular
	/// area campaign. For example, beginner Second (2) against area First (1) keeps the beginner
	/// entry.
	/// </summary>
	AreaCampaignInfo CompareCampaignRate(AreaCampaignInfo info1, AreaCampaignInfo info2, eCampaignType type)
	{
		AreaCampaignInfo returnInfo = info1;
		if (info1.rate_type <= info2.rate_type)
			returnInfo = info2;
		
		return returnInfo;
	}
	
	/// <summary>
	/// A null list yields an empty map, which also covers a beginner campaign without an
	/// area_campaign_list.
	/// </summary>
	Dictionary<eCampaignType, AreaCampaignInfo> GetAreaCampaignInfo(AreaCampaignInfo[] area_campaign_list, int area_mst_id, eCampaignType campaign_type)
	{
		Dictionary<eCampaignType, AreaCampaignInfo> resultMap = new Dictionary<eCampaignType, AreaCampaignInfo>();

		if ( area_campaign_list == null ) {
			return resultMap;
		}
		
		for ( int i = 0 ; i < area_campaign_list.Length ; i++ )
		{
			// 終了時間が過ぎたものは除外
			if ( campaign_type == eCampaignType.None )
			{
				// With None, the first in-term campaign of each type for the area is kept; later
				// entries of the same type are ignored.
				if ( area_campaign_list[ i ].area_mst_id == area_mst_id &&
				     area_campaign_list[ i ].CheckAreaCampaignTerm() ) 
				{
					if ( false == resultMap.ContainsKey ( area_campaign_list[ i ].type ) )
						resultMap.Add( area_campaign_list[ i ].type, area_campaign_list[ i ] );
				}
			}
			else
			{
				// With a specific type, only the first matching in-term entry is kept and scanning
				// stops.
				if ( area_campaign_list[ i ].area_mst_id == area_mst_id &&
				     area_campaign_list[ i ].type == campaign_type &&
				     area_campaign_list[ i ].CheckAreaCampaignTerm() )
				{
					resultMap.Add( campaign_type, area_campaign_list[ i ] );
					break;
				}
			}
		}
		return resultMap;
	}

	// 後から他処理でUserInfoが更新されることを考慮して自動反映させる
	public override void AutoUpdate()
	{
		// Skipped when no user is loaded; otherwise the user's present_num is overwritten with
		// this response's value.
		if ( DataManager.user != null ) {
			DataManager.user.present_num = this.present_num;
		}
	}
	
	// speusを参照しているフィールド
	public override bool IsCheckField( string labelName, string fieldName )
	{
		// beginner_campaign_data is the only field reported false; every other name returns true.
		if ( fieldName.Equals( "beginner_campaign_data" ) ) {
			return false;
		}

		return true;
	}
}
