/*
 * Turns the attacking unit's passive skills into extra attack effects. CreateAttackStatusList
 * takes every AddStatusWhenAttacking skill that applies between unit and target, builds a status
 * entry for each, and packs the entries one after another into a single int array.
 * CreateAttackHitFlagList adds drain and knockback hit flags to the given desc and keeps the
 * largest rate or distance across the skills.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 通常攻撃・回復に乗るパッシブスキルの追加効果.
/// </summary>
public static class UnitSkillEffect
{
	/// <summary>
	/// 攻撃時に相手へ与える状態(AddStatusWhenAttacking)をパケット用の並びにする.
	/// param_i1:持続の種類 param_i2:持続値 param_i3:状態フラグ
	/// param_f1:スロー率 param_f2:毒ダメージ率(攻撃力比) param_f3:毒の間隔 param_atk/def/atime:各倍率
	/// 該当なしは空の並び.
	/// </summary>
	public static int[] CreateAttackStatusList( UnitController unit, UnitController target )
	{
		int[] paramList = new int[0];
		// If either unit is missing, the result is the empty array, never null.
		if( unit == null || target == null )
			return paramList;

		List<PassiveSkillInfo> skillList = unit.parameter.GetPassiveSkill( eUnitPsvSkill.AddStatusWhenAttacking, unit, target );
		foreach( PassiveSkillInfo skill in skillList )
		{
			AttackStatusTime atsTime = new AttackStatusTime();
			atsTime.type = (eAttackStatusTime)skill.param_i1;
			atsTime.value = skill.param_i2;

			int poisonDmg = 0;
			if( BattleDefine.IsAttackStatusFlag( skill.param_i3, eAttackStatusFlag.Poison ) )
				poisonDmg = MathUtil.RoundToIntDigit3( unit.parameter.GetAttack( target ) * skill.param_f2 );

			int[] paramList2 = unit.CreateActionStatus( skill.param_i3, 0, true, atsTime,
				poisonDmg, skill.param_f3, skill.param_f1,
				skill.param_atk, skill.param_def, skill.param_def, skill.param_atime,
				0, 0, 0, target, true );
			// Each skill's entries are added after those of earlier skills, so their order follows
			// the list from GetPassiveSkill.
			paramList = unit.PackingActionStatus( paramList, paramList2 );
		}
		return paramList;
	}

	/// <summary>
	/// 攻撃に乗る効果(吸収・ノックバック)を desc に足して返す.
	/// AddDrainEffect:param_f1 吸収率  AddKnockbackEffect:param_f1 距離
	/// </summary>
	public static AttackDesc CreateAttackHitFlagList( UnitController unit, UnitController target, AttackDesc desc )
	{
		// With no attacker, desc comes back unchanged. A null target is still passed on to
		// GetPassiveSkill.
		if( unit == null )
			return desc;

		foreach( PassiveSkillInfo skill in unit.parameter.GetPassiveSkill( eUnitPsvSkill.AddDrainEffect, unit, target ) )
		{
			desc.atkHitFlag = BattleDefine.AddAttackHitFlag( desc.atkHitFlag, eAttackHitFlag.HPSteal );
			// Max rather than a sum: two drain skills of 0.1 and 0.2 give a rate of 0.2, not 0.3.
			desc.stealRate = Mathf.Max( desc.stealRate, skill.param_f1 );
		}
		foreach( PassiveSkillInfo skill in unit.parameter.GetPassiveSkill( eUnitPsvSkill.AddKnockbackEffect, unit, target ) )
		{
			desc.atkHitFlag = BattleDefine.AddAttackHitFlag( desc.atkHitFlag, eAttackHitFlag.KnockBack );
			// Knockback works the same way: the longest distance among the skills wins.
			desc.knockLength = Mathf.Max( desc.knockLength, skill.param_f1 );
		}
		return desc;
	}
}
