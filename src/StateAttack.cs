/*
 * Runs a unit's basic attack as a two-phase state. Initialize reads optional arguments, aims at
 * the unit's current target through SetTarget, and then either starts the attack motion at once or
 * waits in PreWait until the attack interval allows it. Execute advances the phases, and when the
 * attack motion stops, ExecAttack applies the hit once, guarded by isAttack, before the unit
 * returns to its default state. While the state runs, a regeneration timer can also heal the unit;
 * the amount healed on the own player's units is accumulated and flushed as a self-heal packet
 * every two seconds and on Terminate.
 */
using UnityEngine;

/// <summary>
/// 攻撃状態.
/// </summary>
public class StateAttack :
    StateAbstract
{
	private float wait_cnt;
    private eMode mode;
    /// <summary>
    /// Target captured by SetTarget; ExecAttack compares it with the unit's live target and drops
    /// the hit on a unit that is no longer targeted.
    /// </summary>
    private UnitController targetUnit = null;
    private UnitCollision targetCollision = null;
    private float powerRate;
    private string motName;
    private bool isMulti;
    private bool isGoal;
    /// <summary>
    /// Goal attack id read from the parameters when the attack starts, later passed to AttackGoal.
    /// </summary>
    private int goalAttackId;
    /// <summary>
    /// Set by ExecAttack, so the end-of-motion branch in Execute does not apply the attack a second
    /// time if ExecAttack already ran while the motion played.
    /// </summary>
    private bool isAttack;

    /// <summary>
    /// 自動回復.
    /// </summary>
    public int   autoHealVal;
    /// <summary>
    /// Seconds until the next regeneration tick; it counts down by battle delta time and is
    /// refilled from ComputeHealTime_Passive66.
    /// </summary>
    public float autoHealCnt;
    /// <summary>
    /// Seconds since the accumulated heal was last sent; a flush happens once it passes 2.
    /// </summary>
    public float autoHealSendTiming;


    //========================================
    // Public.
    //========================================
    public StateAttack()
    {
    }

    public override void Initialize(UnitController unit, params object[] args)
    {
        //----------------------
        // Base.
        base.Initialize(unit);
        myState = eUnitState.Attack;
        //----------------------

		powerRate = 1f;
        motName = null;
        isMulti = false;
        isGoal = false;

        // 引数1 : 攻撃力補正.
        if (args.Length >= 1) {
            // Arguments are cast directly, so a value of the wrong type throws; for example args
            // (1.5f, "ATK2") gives powerRate 1.5 and motName "ATK2" and leaves isMulti and isGoal
            // false.
            powerRate = (float)args[0];
        }
        // 引数2 : モーション名.
        if (args.Length >= 2) {
            motName = (string)args[1];
        }
        // 引数3 : マルチ攻撃フラグ.
        if (args.Length >= 3) {
            isMulti = (bool)args[2];
        }
        // 引数4 : ゴール攻撃フラグ.
        if (args.Length >= 4) {
            isGoal = (bool)args[3];
        }

        // Also turns the unit toward the target or goal; the returned elevation angle is handed to
        // the attack motion.
        float angle = SetTarget();

        // 攻撃間隔制限なし OR 有りでカウンタが限度を越えている.
        if (myUnit.parameter.IsEnableAttackTime()) {
            mode = eMode.Action;

            myUnit.model.SetState(UnitModel.eState.Attack, motName, angle);

            myUnit.parameter.StartAttack();
            if (isGoal) {
                // Goal attacks record the id that is current when the attack starts, so ExecAttack
                // reports against that id.
                goalAttackId = myUnit.parameter.curGoalAttackId;
            }
        } else {
            mode = eMode.PreWait;

            myUnit.model.SetState(UnitModel.eState.Ready);
            if (myUnit.parameter.IsPinch()) {
                // A unit in pinch overrides the Ready pose with the pinch wait pose while it
                // waits.
                myUnit.model.SetState(UnitModel.eState.Wait_Pinch);
            }
        }
        // Cleared on every entry, so each attack state applies its hit once.
        isAttack = false;

        // The first regeneration tick comes one full interval after entering the state.
        autoHealCnt = myUnit.ComputeHealTime_Passive66();
    }

    public override void Execute()
    { 
        base.Execute();

        switch (mode) {
        case eMode.PreWait:
            if (myUnit.parameter.IsEnableAttackTime()) {
                float angle = SetTarget();

                // The target is re-read when the interval opens; with no target and no goal
                // attack, the state is abandoned instead of swinging at nothing.
                if (targetUnit != null || isGoal) {
				    mode = eMode.Action;

				    myUnit.model.SetState(UnitModel.eState.Attack, motName, angle);

				    myUnit.parameter.StartAttack();
                    if (isGoal) {
                        goalAttackId = myUnit.parameter.curGoalAttackId;
                    }
                } else {
                    myUnit.SetState(myUnit.parameter.defState);
                }
            } else if (myUnit.targetUnit == null && !isGoal) {
                // Losing the target while still waiting also ends the state early, except for goal
                // attacks.
                myUnit.SetState(myUnit.parameter.defState);
            }
			break;
		
		case eMode.Action:
			// The Action phase ends only when the model reports that no motion is playing.
			if (!myUnit.model.IsPlayMotion()){
                if (!isAttack) {
			        ExecAttack();
                }

				// Ready is set before the state change, so the default state starts from the idle
				// pose.
				myUnit.model.SetState(UnitModel.eState.Ready);

				myUnit.SetState(myUnit.parameter.defState);
			}
			break;
		}

        // 通常時の自動回復.
        if (myUnit.parameter.IsEnableAutoHealWhenAttacking()) {
            autoHealCnt -= BattleManager.Get().GetDeltaTime();
            if (autoHealCnt <= 0f) {
                // Adding the interval instead of assigning it keeps the overshoot; with an
                // interval of 3 and a counter at -0.02, the next tick is 2.98 seconds away.
                autoHealCnt += myUnit.ComputeHealTime_Passive66();
                if (myUnit.parameter.hpView < myUnit.parameter.hpMax) {
                    // One percent of max HP, at least 1: hpMax 250 heals 2, while hpMax 50 gives 0
                    // and is raised to 1.
                    int val = Mathf.Max((int)(myUnit.parameter.hpMax * 0.01f), 1);
                    // Capped at the missing HP, so hpMax 250 with hpView 249 heals only 1 and
                    // never overfills.
                    val = Mathf.Min(val, myUnit.parameter.hpMax - myUnit.parameter.hpView);
                    myUnit.parameter.hpView += val;

                    // Only units owned by the local player accumulate the healed amount for
                    // sending.
                    if (PlayerManager.Get().IsOwn(myUnit.parameter.userId)) {
                        autoHealVal += val;
                    }
				}
            }

            autoHealSendTiming += BattleManager.Get().GetDeltaTime();
            if (autoHealSendTiming > 2f) {
                sendAutoHeal();
                // Subtracting 2 instead of resetting keeps the leftover time, so flushes stay on a
                // two-second rhythm.
                autoHealSendTiming -= 2f;
            }
        }
    }

    /// <summary>
    /// ターゲットを設定する.
    /// </summary>
    private float SetTarget()
    {
        // Stays 0 for goal attacks and when there is no target, which gives a level swing.
        float angle = 0f;

        // ターゲットを取得.
        targetUnit = myUnit.targetUnit;
        targetCollision = myUnit.targetCollision;

        if (isGoal) {
            GoalController goal = BattleManager.Get().FindNearTargetGoal(myUnit.myTransform.position);
            // The unit faces the goal's x position; when the x values are equal, the facing is
            // left unchanged.
            if (myUnit.myTransform.position.x < goal.point.posx) {
                myUnit.SetDirection(eUnitDirection.Right);
            } else if (myUnit.myTransform.position.x > goal.point.posx) {
                myUnit.SetDirection(eUnitDirection.Left);
            }
        } else if (targetUnit != null) {
            // 向きと角度を設定.
            Vector3 pos = targetUnit.myTransform.position;
            // When the target collision has a node transform, the unit aims at that node's x and y
            // instead of the target's root position.
            if (targetCollision.nodeTransform != null) {
                pos.x = targetCollision.nodePosition.x;
                pos.y = targetCollision.nodePosition.y;
            }
            myUnit.SetDirection((myUnit.myTransform.position.x < pos.x) ? eUnitDirection.Right : eUnitDirection.Left);
            // Atan2 of the height difference over the absolute horizontal distance, in degrees,
            // positive when the target is lower; a unit at (0,2) aiming at (2,0) gets 45.
            angle = 180.0f / Mathf.PI * Mathf.Atan2(myUnit.myTransform.position.y - pos.y,
			                                        Mathf.Abs(myUnit.myTransform.position.x - pos.x));
        }
        return angle;
    }

    public override void ExecAttack(float time = 0f)
	{
        isAttack = true;

        // ターゲットが変わっていたら攻撃を無効にする.
        if (targetUnit != myUnit.targetUnit || targetCollision != myUnit.targetCollision) {
            targetUnit = null;
        }

        if (isGoal) {
            myUnit.AttackGoal(goalAttackId, BattleManager.Get().FindNearTargetGoal(myUnit.myTransform.position), true);
        } else {
            // 攻撃.
		    AttackDesc attackDesc = new AttackDesc(0);
		    // The status list and hit flags are built before the damage, which each branch fills
		    // in later.
		    attackDesc.param_list = UnitSkillEffect.CreateAttackStatusList(myUnit, targetUnit);
		    attackDesc = UnitSkillEffect.CreateAttackHitFlagList(myUnit, targetUnit, attackDesc);

		    // 遠距離.
		    if (myUnit.parameter.bullet_info != null) {
			    attackDesc.attackType = eAttackType.Long;

			    // 前に発射口が存在する前提とする.
			    Vector3 bulletPos = myUnit.myTransform.position;
			    // The bullet spawns ahead by the larger of the two attack ranges; ranges 1.5 and 2
			    // facing left give x minus 2.
			    bulletPos.x += Mathf.Max(myUnit.parameter.attack_range0, myUnit.parameter.attack_range1) *
				    ((myUnit.parameter.direction == eUnitDirection.Right) ? 1.0f : (-1.0f));

			    Bullet bullet = Bullet.CreateBullet(myUnit.parameter.bullet_info, myUnit,
				    attackDesc, targetUnit, bulletPos, isMulti);
			    if(bullet != null){
				    // 発射位置を正しい物にする為、初回更新を呼び出しておく.
				    bullet.UpdateBullet(false);
			    }
		    // 近距離.
		    } else if (targetUnit != null) {
                attackDesc.tgtCollision = targetCollision;

                // A gun weapon marks the hit as long range even though it resolves here without a
                // bullet.
                if (myUnit.parameter.weapon == eUnitWeapon.Gun) {
				    attackDesc.attackType = eAttackType.Long;
			    }

                // 通常攻撃.
			    if (isMulti == true) {
					// The same AttackDesc is reused for each entry in targetList, and its damage
					// is overwritten per target from GetAttack against that unit times powerRate.
					foreach(UnitSearch info in myUnit.targetList){
						attackDesc.damage = MathUtil.RoundToIntDigit3(myUnit.parameter.GetAttack(info.unit) * powerRate);
                        myUnit.Attack(attackDesc, info.unit);
					}
			    } else {
					attackDesc.damage = MathUtil.RoundToIntDigit3(myUnit.parameter.GetAttack(targetUnit) * powerRate);
                    myUnit.Attack(attackDesc, targetUnit);
			    }
		    }
        }
	}

    /// <summary>
    /// Sends any heal still accumulated so leaving the state does not lose it.
    /// </summary>
    public override void Terminate() 
    { 
        base.Terminate();

        // 溜まっている自動回復を先に送る.
        sendAutoHeal();       
    }

    /// <summary>
    /// Sends nothing when no heal is pending; otherwise it queues a self-targeted heal action and
    /// clears the pending amount.
    /// </summary>
    private void sendAutoHeal() {
        if (autoHealVal > 0) {      
			    BattlePacketManager.Get().UnitActionPacketAdd(myUnit, myUnit, new AttackDesc(autoHealVal, eAttackType.Heal));
                autoHealVal = 0;
        }
    }

    /// <summary>
    /// 溜めている自動回復量をリセットする。
    /// </summary>
    public int ResetAutoHealValue() {
        // Hands the pending amount to the caller and clears both the amount and the send timer, so
        // sendAutoHeal will not send it again.
        int prvVal = autoHealVal;
        autoHealVal = 0;
        autoHealSendTiming = 0f;

        return prvVal;
    }
    
    /// <summary>
    /// 状態.
    /// </summary>
	private enum eMode{
		/// <summary>
		/// Waiting for the attack interval to allow an attack.
		/// </summary>
		PreWait,
		/// <summary>
		/// The attack motion is playing and the hit comes when it stops.
		/// </summary>
		Action,
	}
}
