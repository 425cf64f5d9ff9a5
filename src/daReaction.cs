/*
 * Describes reaction master data as a tree: a set holds a list of reactions, and each reaction has
 * one trigger, an array of limits and one action, all carried as numbered int, float and string
 * parameters. Every Clone builds fresh objects down the whole tree, so editing a copy never
 * changes the source. daReaction is the response that holds all sets and finds one by id.
 */
using UnityEngine;

/// <summary>
///  リアクション情報。
/// </summary>
public class ReactionTriggerInfo
{
	/// <summary>
	/// レスポンスデータ種別
	/// </summary>
	public int type;

	/// <summary>
	/// 条件パラメータINT
	/// </summary>
	public int param_i1;

	/// <summary>
	/// 条件パラメータINT
	/// </summary>
	public int param_i2;

	/// <summary>
	/// 条件パラメータFLOAT
	/// </summary>
	public float param_f1;

	/// <summary>
	/// 条件パラメータFLOAT
	/// </summary>
	public float param_f2;

	/// <summary>
	/// ワークパラメータINT
	/// </summary>
	public int work_i1;

	/// <summary>
	/// ワークパラメータFLOAT
	/// </summary>
	public float work_f1;

	public ReactionTriggerInfo()
	{
	}
	
	/// <summary>
	/// ディープクローン
	/// </summary>
	public ReactionTriggerInfo Clone()
	{
		// Only value fields exist here, so a member-wise copy into a new object is already a full
		// copy.
		return new ReactionTriggerInfo()
		{
			type = this.type,
			param_f1 = this.param_f1,
			param_f2 = this.param_f2,
			param_i1 = this.param_i1,
			param_i2 = this.param_i2,
			work_f1 = this.work_f1,
			work_i1 = this.work_i1,
		};
	}
}

/// <summary>
///  リアクション情報。
/// </summary>
public class ReactionLimitInfo
{
	/// <summary>
	/// レスポンスデータ種別
	/// </summary>
	public int type;

	/// <summary>
	/// 条件パラメータINT
	/// </summary>
	public int param_i1;

	/// <summary>
	/// 条件パラメータINT
	/// </summary>
	public int param_i2;

	/// <summary>
	/// 条件パラメータFLOAT
	/// </summary>
	public float param_f1;

	/// <summary>
	/// 条件パラメータFLOAT
	/// </summary>
	public float param_f2;

	public ReactionLimitInfo()
	{
	}

	/// <summary>
	/// ディープクローン
	/// </summary>
	public ReactionLimitInfo Clone()
	{
		return new ReactionLimitInfo()
		{
			type = this.type,
			param_f1 = this.param_f1,
			param_f2 = this.param_f2,
			param_i1 = this.param_i1,
			param_i2 = this.param_i2,
		};
	}
}

/// <summary>
///  リアクション情報。
/// </summary>
public class ReactionActionInfo
{
	/// <summary>
	/// レスポンスデータ種別
	/// </summary>
	public int type;

	public int param_i1;

	public int param_i2;

	public int param_i3;

	public int param_i4;

	public int param_i5;

	public float param_f1;

	public float param_f2;

	public float param_f3;

	public float param_f4;

	public float param_f5;

	public float param_f6;

	public float param_f7;

	public string param_s1;

	/// <summary>
	/// 何番目のアクションならば発動出来るか。
	/// </summary>
	public int act_num;

	/// <summary>
	/// 一定数起動後発動出来るか。
	/// </summary>
	public int act_cnt;

	public float fIntervalCount;

	public ReactionActionInfo()
	{
	}

	/// <summary>
	/// ディープクローン
	/// </summary>
	public ReactionActionInfo Clone()
	{
		// param_s1 is copied by reference, which is enough because strings are immutable.
		return new ReactionActionInfo()
		{
			type = this.type,
			param_i1 = this.param_i1,
			param_i2 = this.param_i2,
			param_i3 = this.param_i3,
			param_i4 = this.param_i4,
			param_i5 = this.param_i5,
			param_f1 = this.param_f1,
			param_f2 = this.param_f2,
			param_f3 = this.param_f3,
			param_f4 = this.param_f4,
			param_f5 = this.param_f5,
			param_f6 = this.param_f6,
			param_f7 = this.param_f7,
			param_s1 = this.param_s1,
			act_num = this.act_num,
			act_cnt = this.act_cnt,
			fIntervalCount = this.fIntervalCount
		};
	}
}

/// <summary>
///  リアクション情報。
/// </summary>
public class ReactionInfo
{
	/// <summary>
	/// The unary plus has no effect; the id starts at int.MinValue until it is filled.
	/// </summary>
	public int reaction_mst_id = + int.MinValue;

	public ReactionTriggerInfo trigger;

	public ReactionLimitInfo[] limit;

	public ReactionActionInfo action;

	public ReactionInfo()
	{
	}

	/// <summary>
	/// ディープクローン
	/// </summary>
	public ReactionInfo Clone()
	{
		ReactionInfo clone_info = new ReactionInfo();
		clone_info.reaction_mst_id = reaction_mst_id;

		// trigger, action and limit must all be non-null, and so must every limit element, or this
		// throws NullReferenceException.
		clone_info.trigger = trigger.Clone();
		clone_info.action = action.Clone();
		// A new array of the same length is filled with cloned elements, so the copy shares
		// neither the array nor its entries with the source.
		clone_info.limit = new ReactionLimitInfo[limit.Length];
		for( int i=0;i<limit.Length;i++ )
		{
			clone_info.limit[i] = limit[i].Clone();
		}
		return clone_info;
	}
}

/// <summary>
///  リアクションセット情報。
/// </summary>
public class ReactionSetInfo
{
	public int reaction_set_mst_id = + int.MinValue;

	public ReactionInfo[] reaction_list;

	public ReactionSetInfo()
	{
	}

	/// <summary>
	/// ディープクローン
	/// </summary>
	public ReactionSetInfo Clone()
	{
		ReactionSetInfo clone_info = new ReactionSetInfo();
		clone_info.reaction_set_mst_id = reaction_set_mst_id;
		// The same deep copy one level up: each ReactionInfo.Clone in turn copies its trigger,
		// action and limits. reaction_list and each of its entries must be non-null.
		clone_info.reaction_list = new ReactionInfo[reaction_list.Length];
		for( int i=0;i<reaction_list.Length;i++ )
		{
			clone_info.reaction_list[i] = reaction_list[i].Clone();
		}
		return clone_info;
	}
}

/// <summary>
/// 反応情報。
/// </summary>
public class daReaction : WebAPIResponseBase
{
	public ReactionSetInfo[] reaction_set_list;

	public daReaction()
	{
	}

	/// <summary>
	/// A linear scan that returns the first set whose id matches, or null when none does.
	/// reaction_set_list must be non-null, or the foreach throws.
	/// </summary>
	public ReactionSetInfo GetReactionSetInfo( int reaction_set_mst_id )
	{
		foreach( ReactionSetInfo rsinfo in reaction_set_list )
		{
			if( rsinfo.reaction_set_mst_id == reaction_set_mst_id )
			{
				return rsinfo;
			}
		}

		return null;
	}
	
	public override bool IsCheckField(string labelName, string fieldName)
	{
		// Only param_s1 is left out of the base class field check. labelName is not consulted, so
		// the exclusion holds wherever the field appears.
		if( fieldName == "param_s1" ){ return false; } //未実装なのでチェック除外。
		return true;
	}
}
