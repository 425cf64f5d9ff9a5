/*
 * Healer counterpart of the attack state. It reads the unit's heal target, faces it and plays the
 * attack motion, either at once when the attack interval allows or after PreWait, and it returns
 * to the default state when the motion stops. The heal itself is applied by ExecAttack, which this
 * state's Execute does not call. ExecAttack heals the ally by the healer's rounded attack value,
 * then PowerUpSelf gives the healer buffs from heal-linked passive skills through a zero-amount
 * heal on itself.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 治癒状態.
/// </summary>
public class StateHeal :
    StateAbstract
{
	private float wait_cnt;
    private eMode mode;
    /// <summary>
    /// Heal target captured by SetTarget; ExecAttack drops the heal if the unit's live heal target
    /// differs.
    /// </summary>
    private UnitController healUnit = null;

    //========================================
    // Public.
    //========================================
    public StateHeal()
    {
    }

    public override void Initialize(UnitController unit, params object[] args)
    {
        //----------------------
        // Base.
        base.Initialize(unit);
        myState = eUnitState.Heal;
        //----------------------

        float angle = SetTarget();

        // 攻撃間隔制限なし OR 有りでカウンタが限度を越えている.
        if (myUnit.parameter.IsEnableAttackTime()) {
            mode = eMode.Action;

            // A null motion name plays the unit's default attack motion for the heal.
            myUnit.model.SetState(UnitModel.eState.Attack, null, angle);

            myUnit.parameter.StartAttack();
        } else {
            mode = eMode.PreWait;

            myUnit.model.SetState(UnitModel.eState.Ready);
        }
    }

    public override void Execute()
    { 
        base.Execute();

        switch (mode) {
        case eMode.PreWait:
            if (myUnit.parameter.IsEnableAttackTime()) {
                float angle = SetTarget();

                // With no heal target when the interval opens, the state is abandoned.
                if (healUnit != null) {
				    mode = eMode.Action;

				    myUnit.model.SetState(UnitModel.eState.Attack, null, angle);

				    myUnit.parameter.StartAttack();
                } else {
                    myUnit.SetState(myUnit.parameter.defState);
                }
            } else if (myUnit.healUnit == null) {
                // Losing the heal target while still waiting also ends the state.
                myUnit.SetState(myUnit.parameter.defState);
            }
			break;
		
		case eMode.Action:
			// Unlike the attack state, the end of the motion only returns to the default state and
			// applies no heal here.
			if (!myUnit.model.IsPlayMotion()){
				myUnit.model.SetState(UnitModel.eState.Ready);

				myUnit.SetState(myUnit.parameter.defState);
			}
			break;
		}
    }

    /// <summary>
    /// ターゲットを設定する.
    /// </summary>
    private float SetTarget()
    {
        float angle = 0f;

        // ターゲットを取得.
        healUnit = myUnit.healUnit;

		// 向きと角度を設定.
		if(healUnit != null){
			// Faces the ally, and the angle uses the same formula as the attack state: the height
			// difference over the absolute horizontal distance, in degrees.
			myUnit.SetDirection((myUnit.myTransform.position.x < healUnit.myTransform.position.x) 
				? eUnitDirection.Right : eUnitDirection.Left);
			angle = 180.0f / Mathf.PI * Mathf.Atan2(myUnit.myTransform.position.y - healUnit.myTransform.position.y,
			                                        Mathf.Abs(myUnit.myTransform.position.x - healUnit.myTransform.position.x));
		}
        return angle;
    }

	public override void ExecAttack(float time = 0f)
	{
        // ターゲットが変わっていたら攻撃を無効にする.
        if (healUnit != myUnit.healUnit) {
            // A changed heal target cancels the heal and the self buffs.
            healUnit = null;
        }

        // 攻撃.
		if (healUnit != null){
			// 回復値計算.
			int damage = MathUtil.RoundToIntDigit3(myUnit.parameter.GetAttack(healUnit));
			AttackDesc attackDesc = new AttackDesc(damage, eAttackType.Heal);
			attackDesc.param_list = UnitSkillEffect.CreateAttackStatusList(myUnit, healUnit);
			myUnit.Heal(attackDesc, healUnit);

            // 自己強化.
            PowerUpSelf();
        }
	}

    /// <summary>
    /// Collects buffs from three passive-skill kinds (attack, defense and attack time). Each skill
    /// gives one status entry, whose flag names the stat and whose duration type and value come
    /// from param_i1 and param_i2, and PackingActionStatus merges the entries into one list that
    /// starts empty.
    /// </summary>
    private void PowerUpSelf()
    {
        int[] paramList = new int[0];

        List<PassiveSkillInfo> skillList = myUnit.parameter.GetPassiveSkill(eUnitPsvSkill.ChangeMyAtkPerHeal, myUnit);
        if (skillList.Count > 0) {
		    for (int cnt = 0; cnt < skillList.Count; cnt++) {

                PassiveSkillInfo skill = skillList[cnt];
			    int contFlag = BattleDefine.AddAttackStatusFlag(0, eAttackStatusFlag.AttackPow);

			    AttackStatusTime atsTime = new AttackStatusTime();
			    atsTime.type = (eAttackStatusTime)skill.param_i1;
			    atsTime.value = skill.param_i2;
			    float atk = skill.param_atk;
			    // The attack change goes in the attack slot of CreateActionStatus, and all other
			    // stat slots are zero.
			    int[] paramList2 = myUnit.CreateActionStatus(contFlag, 0, true, atsTime, 0, 0, 0, atk, 0, 0, 0, 0, 0, 0, myUnit);
			    paramList = myUnit.PackingActionStatus(paramList, paramList2);
            }
        }

        skillList = myUnit.parameter.GetPassiveSkill(eUnitPsvSkill.ChangeMyDefPerHeal, myUnit);
        if (skillList.Count > 0) {
		    for (int cnt = 0; cnt < skillList.Count; cnt++) {

                PassiveSkillInfo skill = skillList[cnt];
			    int contFlag = BattleDefine.AddAttackStatusFlag(0, eAttackStatusFlag.Defense);

			    AttackStatusTime atsTime = new AttackStatusTime();
			    atsTime.type = (eAttackStatusTime)skill.param_i1;
			    atsTime.value = skill.param_i2;
			    float def = skill.param_def;
			    // The defense value is passed in two slots side by side.
			    int[] paramList2 = myUnit.CreateActionStatus(contFlag, 0, true, atsTime, 0, 0, 0, 0, def, def, 0, 0, 0, 0, myUnit);
			    paramList = myUnit.PackingActionStatus(paramList, paramList2);
            }
        }

        skillList = myUnit.parameter.GetPassiveSkill(eUnitPsvSkill.ChangeMyAtkTimePerHeal, myUnit);
        if (skillList.Count > 0) {
		    for (int cnt = 0; cnt < skillList.Count; cnt++) {

                PassiveSkillInfo skill = skillList[cnt];
			    int contFlag = BattleDefine.AddAttackStatusFlag(0, eAttackStatusFlag.AtkSpeed);

			    AttackStatusTime atsTime = new AttackStatusTime();
			    atsTime.type = (eAttackStatusTime)skill.param_i1;
			    atsTime.value = skill.param_i2;
                float atime = skill.param_atime;
			    // The attack-time change goes in its own slot, and the attack and defense slots
			    // are zero.
			    int[] paramList2 = myUnit.CreateActionStatus(contFlag, 0, true, atsTime, 0, 0, 0, 0, 0, 0, atime, 0, 0, 0, myUnit);
			    paramList = myUnit.PackingActionStatus(paramList, paramList2);
            }
        }

		AttackDesc attackDesc = new AttackDesc(0, eAttackType.Heal);
		attackDesc.param_list = paramList;
        // The self heal is sent even when no matching skills exist, and then it carries an empty
        // status list.
        myUnit.Heal(attackDesc, myUnit);
    }

    /// <summary>
    /// 状態.
    /// </summary>
	private enum eMode{
		/// <summary>
		/// Waiting for the attack interval before the heal motion.
		/// </summary>
		PreWait,
		/// <summary>
		/// The heal motion is playing.
		/// </summary>
		Action,
	}
}
