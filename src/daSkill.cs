/*
 * Holds skill master data: active skills with their effect and sound timelines, passive skills,
 * and the daSkill response that keeps both arrays and looks rows up through three dictionaries.
 * Each lookup checks a dictionary first. On a miss it scans the array and stores the first match,
 * so later queries for the same id stop scanning. The Clone methods copy field by field into the
 * receiving instance and allocate new element objects for each nested array, so the receiver
 * shares no element objects with the source.
 */
using System.Collections.Generic;
using UnityEngine;

using RENLELIA.System.Data.Structure.Skill;

public class SkillEffectInfo
{
	public int type;
	public float time;
	public string name = null;
	public float param_f1;
	public float param_f2;
	
	public bool is_move = false;	// ここからはクライアント側で使用しているフィールド
	public float vec_x;
	public float vec_y;
	public int dir = 0;
	public float scale = 1.0f;
	public bool mdl_scale = false;

	/// <summary>
	/// Copies every field of pCopy into this instance. All of them are values or strings, so the
	/// two stay independent afterward.
	/// </summary>
	public void Clone(SkillEffectInfo pCopy)
	{
		this.type = pCopy.type;
		this.time = pCopy.time;
		this.name = pCopy.name;
		this.param_f1 = pCopy.param_f1;
		this.param_f2 = pCopy.param_f2;
		
		this.is_move = pCopy.is_move;
		this.vec_x = pCopy.vec_x;
		this.vec_y = pCopy.vec_y;
		this.dir = pCopy.dir;
		this.scale = pCopy.scale;
		this.mdl_scale = pCopy.mdl_scale;
	}
}

public class SkillSoundInfo
{
	public float time;
	public string name = null;
	
	public void Clone(SkillSoundInfo pCopy)
	{
		this.time = pCopy.time;
		this.name = pCopy.name;
	}
}

public class ActiveSkillInfo
{
	/// <summary>
	/// Numeric fields start at their type's MinValue, and strings and arrays start at null, until
	/// they are filled.
	/// </summary>
	public int activeskill_mst_id = int.MinValue;
	public int set_id = int.MinValue;
	public int level = int.MinValue;
	public string name = null;
	public string note = null;
	public string lv_up_comment = null;
	public int indicator_id1 = int.MinValue;					///!< 条件指標ID1
	public int indicator_point1 = int.MinValue;					///!< 条件指標値1
	public int indicator_id2 = int.MinValue;					///!< 条件指標ID2
	public int indicator_point2 = int.MinValue;					///!< 条件指標値2
	public int indicator_id3 = int.MinValue;					///!< 条件指標ID3
	public int indicator_point3 = int.MinValue;					///!< 条件指標値3
	public int arousal_type = int.MinValue;						///!< 覚醒効果タイプ
	public int attack_value = int.MinValue;						///!< 攻撃力上昇値
	public float attack_ratio = float.MinValue;					///!< 攻撃力上昇倍率
	public int hp_value = int.MinValue;							///!< HP上昇値
	public float hp_ratio = float.MinValue;						///!< HP上昇倍率
	public int mana_cost = int.MinValue;						///!< マナ消費数
	public int support_pt = int.MinValue;						///!< スキル発動に必要なサポートPT
	public bool is_bullet = false;								///!< 飛翔発射エフェクト
	public int max_level = int.MinValue;						///!< スキル強化限界Lv
	public int target = int.MinValue;							/// < 基本的なスキル対象
	public int tgt_param_i1 = int.MinValue;						/// < スキル対象絞込みパラメータ１
	public float tgt_param_f1 = float.MinValue;					/// < ポテンシャルスキルパラメータ１
	public float tgt_param_f2 = float.MinValue;					/// < ポテンシャルスキルパラメータ２
	public float tgt_param_f3 = float.MinValue;					/// < ポテンシャルスキルパラメータ３
	public float tgt_param_f4 = float.MinValue;					/// < ポテンシャルスキルパラメータ４
	public bool tgt_param_b1 = false;							/// < ポテンシャルスキルパラメータ フラグ
	public int action = int.MinValue;							/// < 具体的な処理ID
	public float act_param_f1 = float.MinValue;					/// < act_param_f1
	public float act_param_f2 = float.MinValue;					/// < act_param_f2
	public float act_param_f3 = float.MinValue;					/// < act_param_f3
	public float act_param_f4 = float.MinValue;					/// < act_param_f4
	public float act_param_f5 = float.MinValue;					/// < act_param_f5
	public float act_param_f6 = float.MinValue;					/// < act_param_f6
	public float act_param_f7 = float.MinValue;					/// < act_param_f7
	public string act_param_s1 = null;							///!< ゲーム中使われる文字列パラメータ
	public int act_param_i1 = int.MinValue;						/// < act_param_i1
	public string mot_name = null;
	public SkillEffectInfo[] eff_list = null;
	public SkillSoundInfo[] snd_list = null;
	
	public void Clone(ActiveSkillInfo pCopy)
	{
		this.activeskill_mst_id = pCopy.activeskill_mst_id;
		this.set_id = pCopy.set_id;
		this.level = pCopy.level;
		this.name = pCopy.name;
		this.note = pCopy.note;
		this.lv_up_comment = pCopy.lv_up_comment;
		this.indicator_id1 = pCopy.indicator_id1;
		this.indicator_point1 = pCopy.indicator_point1;
		this.indicator_id2 = pCopy.indicator_id2;
		this.indicator_point2 = pCopy.indicator_point2;
		this.indicator_id3 = pCopy.indicator_id3;
		this.indicator_point3 = pCopy.indicator_point3;
		this.arousal_type = pCopy.arousal_type;
		this.attack_value = pCopy.attack_value;
		this.attack_ratio = pCopy.attack_ratio;
		this.hp_value = pCopy.hp_value;
		this.hp_ratio = pCopy.hp_ratio;
		this.mana_cost = pCopy.mana_cost;
		this.support_pt = pCopy.support_pt;
		this.is_bullet = pCopy.is_bullet;
		this.max_level = pCopy.max_level;
		this.target = pCopy.target;
		this.tgt_param_i1 = pCopy.tgt_param_i1;
		this.tgt_param_f1 = pCopy.tgt_param_f1;
		this.tgt_param_f2 = pCopy.tgt_param_f2;
		this.tgt_param_f3 = pCopy.tgt_param_f3;
		this.tgt_param_f4 = pCopy.tgt_param_f4;
		this.tgt_param_b1 = pCopy.tgt_param_b1;
		this.action = pCopy.action;
		this.act_param_f1 = pCopy.act_param_f1;
		this.act_param_f2 = pCopy.act_param_f2;
		this.act_param_f3 = pCopy.act_param_f3;
		this.act_param_f4 = pCopy.act_param_f4;
		this.act_param_f5 = pCopy.act_param_f5;
		this.act_param_f6 = pCopy.act_param_f6;
		this.act_param_f7 = pCopy.act_param_f7;
		this.act_param_s1 = pCopy.act_param_s1;
		this.act_param_i1 = pCopy.act_param_i1;
		
		this.mot_name = pCopy.mot_name;
		// pCopy.eff_list and pCopy.snd_list must both be non-null, or Length throws. Each element
		// gets a new object filled by its own Clone, so later edits to one skill's effects or
		// sounds don't reach the other.
		this.eff_list = new SkillEffectInfo[pCopy.eff_list.Length];
		for (int i = 0; i < this.eff_list.Length; ++i)
		{
			this.eff_list[i] = new SkillEffectInfo();
			this.eff_list[i].Clone(pCopy.eff_list[i]);
		}
		
		this.snd_list = new SkillSoundInfo[pCopy.snd_list.Length];
		for (int i = 0; i < this.snd_list.Length; ++i)
		{
			this.snd_list[i] = new SkillSoundInfo();
			this.snd_list[i].Clone(pCopy.snd_list[i]);
		}
	}
	
	public string GetArousalTypeString()
	{
		// Only ArousalType.ActiveSkill and ArousalType.Status produce a label. Any other value,
		// including the int.MinValue default, returns string.Empty.
		switch((ArousalType)this.arousal_type)
		{
		case ArousalType.ActiveSkill:
			return "【スキル】";
		case ArousalType.Status:
			return "【ステータス】";
		}
		
		return string.Empty;
	}
}

public class PassiveSkillInfo
{
	public int psvskill_mst_id = int.MinValue;
	public int category = int.MinValue;
	public string name = null;
	public string note = null;
	public int type = int.MinValue;
	public float param_f1 = float.MinValue;
	public float param_f2 = float.MinValue;
	public float param_f3 = float.MinValue;
	public float param_atk = float.MinValue;
	public float param_def = float.MinValue;
	public float param_atime = float.MinValue;
	public int param_i1 = int.MinValue;
	public int param_i2 = int.MinValue;
	public int param_i3 = int.MinValue;
	
	public void Clone(PassiveSkillInfo pCopy)
	{
		this.psvskill_mst_id = pCopy.psvskill_mst_id;
		this.category = pCopy.category;
		this.name = pCopy.name;
		this.note = pCopy.note;
		this.type = pCopy.type;
		this.param_f1 = pCopy.param_f1;
		this.param_f2 = pCopy.param_f2;
		this.param_f3 = pCopy.param_f3;
		this.param_atk = pCopy.param_atk;
		this.param_def = pCopy.param_def;
		this.param_atime = pCopy.param_atime;
		this.param_i1 = pCopy.param_i1;
		this.param_i2 = pCopy.param_i2;
		this.param_i3 = pCopy.param_i3;
	}
}

public class daSkill : WebAPIResponseBase
{
	public ActiveSkillInfo[] activeskill_info = null;
	public PassiveSkillInfo[] psvskill_info = null;
	
	/// <summary>
	/// Lookup caches keyed by active skill master id, by the combined set-and-level key, and by
	/// passive skill master id. They start as empty dictionaries and fill as lookups succeed.
	/// </summary>
	private Dictionary<int, ActiveSkillInfo> activeSkillCache = new Dictionary<int, ActiveSkillInfo>();
	private Dictionary<int, ActiveSkillInfo> activeSkillSetCache = new Dictionary<int, ActiveSkillInfo>();
	private Dictionary<int, PassiveSkillInfo> psvSkillInfoCache = new Dictionary<int, PassiveSkillInfo>();
	
	/**
	 * activeSkillとactiveSkillSetのキャッシュを作る
	 */
	private void checkCreateAllActiveSkillCache()
	{
		// While both dictionaries are non-null, which their initializers make them from
		// construction, this returns at once and the build below is skipped. The caches then fill
		// one entry per successful lookup instead.
		if (activeSkillCache != null && activeSkillSetCache != null)
		{
			return;
		}
		
		this.activeSkillCache = new Dictionary<int, ActiveSkillInfo>();
		this.activeSkillSetCache = new Dictionary<int, ActiveSkillInfo>();

		// The build requires activeskill_info to be non-null. Add throws ArgumentException on a
		// repeated mst id or set key, so every row must be unique on both.
		foreach (ActiveSkillInfo info in this.activeskill_info)
		{
			// Example: set_id 12 at level 3 gives key 123. The key is unique only while level
			// stays in 0..9; level 10 of set 12 gives 130, the same key as level 0 of set 13.
			int setCacheKey = info.set_id * 10 + info.level;
			
			this.activeSkillCache.Add(info.activeskill_mst_id, info);
			this.activeSkillSetCache.Add(setCacheKey, info);
		}
	}
	
	private void checkCreateAllPsvSkillInfoCache()
	{
		// Follows the active skill cache pattern: the build is skipped while the dictionary
		// exists, and a repeated psvskill_mst_id would make Add throw.
		if (this.psvSkillInfoCache != null)
		{
			return;
		}
		
		this.psvSkillInfoCache = new Dictionary<int, PassiveSkillInfo>();

		foreach (PassiveSkillInfo info in this.psvskill_info)
		{
			this.psvSkillInfoCache.Add(info.psvskill_mst_id, info);
		}
	}
	
	/// <summary>
	/// Replaces both arrays with deep copies of pCopy's arrays, which must be non-null. The three
	/// lookup dictionaries are left as they are, so entries already cached on this instance remain.
	/// </summary>
	public void Clone(daSkill pCopy)
	{
		this.activeskill_info = new ActiveSkillInfo[pCopy.activeskill_info.Length];
		for (int i = 0; i < this.activeskill_info.Length; ++i)
		{
			this.activeskill_info[i] = new ActiveSkillInfo();
			this.activeskill_info[i].Clone(pCopy.activeskill_info[i]);
		}
		
		this.psvskill_info = new PassiveSkillInfo[pCopy.psvskill_info.Length];
		for (int i = 0; i < this.psvskill_info.Length; ++i)
		{
			this.psvskill_info[i] = new PassiveSkillInfo();
			this.psvskill_info[i].Clone(pCopy.psvskill_info[i]);
		}
	}

    public ActiveSkillInfo GetActiveSkillByMstID(int activeskill_mst_id)
    {
		this.checkCreateAllActiveSkillCache();
		
		// A hit returns the cached row without scanning. A miss scans the array for the first row
		// with this id and caches it, or else returns null. A miss is not cached, so each later
		// miss scans again.
		if (this.activeSkillCache.ContainsKey(activeskill_mst_id))
		{
			return this.activeSkillCache[activeskill_mst_id];
		}
		
        // activeskill_info must be non-null here, or the foreach throws.
        foreach (ActiveSkillInfo info in this.activeskill_info)
        {
            if (info.activeskill_mst_id == activeskill_mst_id)
            {
				if (this.activeSkillCache.ContainsKey(activeskill_mst_id))
				{
					Debug.LogError("すでにキャッシュされている:" + activeskill_mst_id);
				}
				
				this.activeSkillCache.Add(activeskill_mst_id, info);

                return info;
            }
        }

		return null;
    }
	
	/**
	 * @return 該当なしの場合はnull
	 */
	public ActiveSkillInfo GetActiveSkillBySetID(int set_id, int level)
	{
		this.checkCreateAllActiveSkillCache();
		
		// Builds the same set_id * 10 + level key as the cache builder, so both code paths index
		// the same entries.
		int setCacheKey = set_id * 10 + level;
		if (this.activeSkillSetCache.ContainsKey(setCacheKey))
		{
			return this.activeSkillSetCache[setCacheKey];
		}
		
        foreach (ActiveSkillInfo info in this.activeskill_info)
        {
			if (info.set_id == set_id && info.level == level)
			{
				if (this.activeSkillSetCache.ContainsKey(setCacheKey))
				{
					Debug.LogError("すでにキャッシュされている:" + setCacheKey);
				}
				
				this.activeSkillSetCache.Add(setCacheKey, info);
				
				return info;
			}
        }
		
		// Every miss logs a warning here, including the level + 1 probe that IsMaxLv makes at the
		// top level.
		Debug.LogWarning(string.Format("Can't find ActiveSkillInfo set_id={0} level={1}",
										set_id, level));
		return null;
	}
	
	public bool IsMaxLv(int set_id, int level)
	{
		// Example: for set 12 with rows at levels 1 to 5, IsMaxLv(12, 5) is true because key 126
		// finds no row. IsMaxLv(12, 4) finds key 125 and gives false.
		return (GetActiveSkillBySetID(set_id, level + 1) == null);
	}
	
	public PassiveSkillInfo GetPassiveSkill( int psvskill_mst_id )
	{
		// Mirrors the active lookup: dictionary first, then a scan that caches the first matching
		// row. psvskill_info must be non-null on a miss, and the result is null with a logged
		// warning when nothing matches.
		this.checkCreateAllPsvSkillInfoCache();
		
		if (this.psvSkillInfoCache.ContainsKey(psvskill_mst_id))
		{
			return this.psvSkillInfoCache[psvskill_mst_id];
		}
		
        foreach( PassiveSkillInfo info in psvskill_info )
        {
            if( info.psvskill_mst_id == psvskill_mst_id )
            {
				if (this.psvSkillInfoCache.ContainsKey(psvskill_mst_id))
				{
					Debug.LogError("すでにキャッシュされている:" + psvskill_mst_id);
				}
				
				this.psvSkillInfoCache.Add(psvskill_mst_id, info);
				
                return info;
            }
        }
		
        Debug.LogWarning( string.Format( "No PassiveSkill mstid={0}" , psvskill_mst_id ) );
		
        return null;
	}
}
