/*
 * Describes one ranking and its two kinds of reward rows as master data: rewards granted on
 * reaching a point total, rewards granted from a border rank at tally time, and the ranking itself
 * with three period checks. Every int field starts at int.MinValue, so a RankingMaster whose dates
 * were never filled in reports its start, end and reward deadline as already passed.
 */
using UnityEngine;


namespace RENLELIA.System.Data.Structure.SummonersRanking
{
	// ポイントの報酬MST
	public class PointRewardMaster
	{
		public int 		summoners_ranking_point_reward_mst_id 	= int.MinValue;	///	闘神ランキングポイント報酬マスタID
		public int 		summoners_ranking_mst_id 				= int.MinValue;	///	闘神ランキングマスタID
		public int 		arrival_point		 					= int.MinValue;	///	到達ポイント
		public int 		type									= int.MinValue;	///	報酬種別
		public int 		value									= int.MinValue;	///	報酬値
		public int 		num										= int.MinValue;	///	個数
		public int 		comp_plus								= int.MinValue;	///	compo合成数
		public int 		plus_hp									= int.MinValue;	///	HP加算(キャラ)
		public int 		plus_attack								= int.MinValue;	///	攻撃加算(キャラ)
		public int 		happiness								= int.MinValue;	///	好感度加算(キャラ)
	}
	
	// ランキングの報酬MST
	public class RankingRewardMaster
	{
		public int 		summoners_ranking_reward_mst_id 		= int.MinValue;	///	闘神ランキング報酬マスタID
		public int 		summoners_ranking_mst_id				= int.MinValue;	///	闘神ランキングマスタID
		public int 		border_rank								= int.MinValue;	///	集計時点の報酬スタートボーダーランク
		public int 		type									= int.MinValue;	///	報酬種別
		public int 		value									= int.MinValue;	///	報酬値
		public int 		num										= int.MinValue;	///	個数
		public int 		comp_plus								= int.MinValue;	///	compo合成数
		public int 		plus_hp									= int.MinValue;	///	HP加算(キャラ)
		public int 		plus_attack								= int.MinValue;	///	攻撃加算(キャラ)
		public int 		happiness								= int.MinValue;	///	好感度加算(キャラ)
	}
	
	// ランキングMST c_a_ranking_master
	public class RankingMaster
	{
		public int 		summoners_ranking_mst_id 				= int.MinValue;	///	闘神ランキングマスタID
		public string 	ranking_name							= string.Empty;	///	ランキング名
		public int 		start_date								= int.MinValue;	///	ランキング開始時刻
		public int 		end_date								= int.MinValue;	///	ランキング解放終了時刻
		public int 		ranking_reward_end_date					= int.MinValue;	///	ランキング報酬受け取り期限
		public int 		priority								= int.MinValue;	///	優先度
		public int 		ranking_type							= int.MinValue;	///	ランキング種別(ブロンズ,シルバー,ゴールド,プラチナという扱い。)
		
		/// <summary>
		/// Widens the stored int time to long and compares it with the current Unix time. Only a
		/// strictly earlier time counts as over. Example: time 1000 with now 1001 gives true, but
		/// with now 1000 it gives false.
		/// </summary>
		private bool	isOver( int time )
		{
			long now_time = TimeUtil.GetUnixtime( TimeUtil.Now );
			return ( time < now_time );
		}
		
		/// <summary>
		/// The three public checks differ only in which stored time they pass to isOver.
		/// </summary>
		public bool IsStart()
		{
			return this.isOver( this.start_date );
		}
		
		public bool IsEnd()
		{
			return this.isOver( this.end_date );
		}
		
		public bool IsRewardEnd()
		{
			return this.isOver( this.ranking_reward_end_date );
		}
	}
}
