/*
 * Holds one attack or heal and settles its critical and guard result. Clone is MemberwiseClone, a
 * shallow copy, so a copy shares param_list and tgtCollision with the original; assign a new array
 * rather than editing its elements.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 1回の攻撃・回復の内容.
/// 受けた側(UnitController.Attacked)は Clone した写しを書き換えて使う.
/// </summary>
public class AttackDesc : ICloneable
{
	public int damage;							// 攻撃力(回復量)
	public eAttackType attackType;				// 攻撃の種類
	public int atkHitFlag = 0;					// eAttackHitFlag のビット
	public int[] param_list = new int[0];		// パケットで送る状態異常情報(CreateActionStatus; none: empty, as SetActionStatus and PackingActionStatus read it)
	public UnitCollision tgtCollision = null;	// 当たった部位
	public float stopTime = 0.0f;				// Shock の停止時間
	public float knockLength = 0.0f;			// KnockBack の距離
	public float stealRate = 0.0f;				// HPSteal の吸収率
	public int goalAttackId = 0;				// ゴール攻撃のID
	public string se_attack = null;				// 個別の攻撃SE

	// クリティカル・ガード(ComputeCriticalAndGuard で決まる)
	public bool bIsCritical = false;
	public float fCriticalDmg = 1.0f;
	public bool bIsGuard = false;
	public float fGuardDmg = 1.0f;

	public AttackDesc( int dmg, eAttackType type = eAttackType.Normal )
	{
		damage = dmg;
		attackType = type;
	}

	public object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// 攻撃側のクリティカル、受ける側のガードをパッシブスキルと各ユニットの乱数で決める.
	/// param_f1 が発生率(%)、param_f2 がダメージ倍率.
	/// </summary>
	public void ComputeCriticalAndGuard( UnitController attacker, UnitController target )
	{
		// Reset first so a reused desc never keeps an earlier roll; with a null side it stays at
		// no critical, no guard, and multipliers of 1.
		bIsCritical = false;
		fCriticalDmg = 1.0f;
		bIsGuard = false;
		fGuardDmg = 1.0f;

		if( attacker == null || target == null )
			return;

		// クリティカル
		float chance = 0.0f;
		float rate = 0.0f;
		// Chances add up while the multiplier is the largest param_f2: skills of 10%/1.5 and
		// 15%/2.0 give 25% at 2.0. CriticalAddDmg 0.3 makes 2.3, the target's CriticalReduceChance
		// 5 leaves 20, and a roll of 20 or less crits.
		foreach( PassiveSkillInfo info in attacker.parameter.GetPassiveSkill( eUnitPsvSkill.Critical, attacker, target ) )
		{
			chance += info.param_f1;
			rate = Mathf.Max( rate, info.param_f2 );
		}
		if( chance > 0.0f )
		{
			foreach( PassiveSkillInfo info in attacker.parameter.GetPassiveSkill( eUnitPsvSkill.CriticalAddDmg, attacker, target ) )
			{
				rate += info.param_f1;
			}
			foreach( PassiveSkillInfo info in target.parameter.GetPassiveSkill( eUnitPsvSkill.CriticalReduceChance, target, attacker ) )
			{
				chance -= info.param_f1;
			}
			int roll = attacker.parameter.GetOmniRandom( eUnitParamRandom.CRITICAL ).RangeInt( 1, 100 );
			if( roll <= chance )
			{
				bIsCritical = true;
				fCriticalDmg = rate;
			}
		}

		// ガード
		chance = 0.0f;
		// Guard starts at 1 and takes the smallest param_f2, so it can only lower damage;
		// GuardAddDmg subtracts, floored at 0, e.g. 0.6 minus 0.2 gives 0.4.
		rate = 1.0f;
		foreach( PassiveSkillInfo info in target.parameter.GetPassiveSkill( eUnitPsvSkill.Guard, target, attacker ) )
		{
			chance += info.param_f1;
			rate = Mathf.Min( rate, info.param_f2 );
		}
		if( chance > 0.0f )
		{
			foreach( PassiveSkillInfo info in target.parameter.GetPassiveSkill( eUnitPsvSkill.GuardAddDmg, target, attacker ) )
			{
				rate = Mathf.Max( rate - info.param_f1, 0.0f );
			}
			// Each side rolls its own unit's stream: critical from the attacker, guard from the
			// target.
			int roll = target.parameter.GetOmniRandom( eUnitParamRandom.GUARD ).RangeInt( 1, 100 );
			if( roll <= chance )
			{
				bIsGuard = true;
				fGuardDmg = rate;
			}
		}
	}
}
