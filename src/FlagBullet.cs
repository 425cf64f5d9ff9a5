/*
 * Delays a skill hit from a flag or a goal. On initialisation it spawns the skill's effect at the
 * target and reads the delay from the skill; Update counts that delay down with battle time, then
 * attacks and destroys itself. One of the two initialisers must run first; without one, parentUnit
 * is null and the first Update destroys the object.
 */
using UnityEngine;

/// <summary>
/// 旗からの玉に使用
/// </summary>
public class FlagBullet : MonoBehaviour {

	private UnitController		parentUnit = null;
	private FlagController		targetFlag = null;
	private ActiveSkillInfo		skillInfo;
	private float				hitTime;
	private bool				bIsAttackGoal;			// ゴールスキル
	private int					sGoalAtkId;				// ゴールスキルに使用
	private GoalController		targetGoal = null;

	//=========================================================================
	// メンバー関数
	//=========================================================================
	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( UnitController parent, FlagController target, ActiveSkillInfo skill ) {
		parentUnit = parent;
		targetFlag = target;
		skillInfo = skill;
		hitTime = skill.act_param_f3;
		bIsAttackGoal = false;
		sGoalAtkId = 0;

		EffectDesc desc = new EffectDesc("Effect/Prefabs/" + skill.act_param_s1, targetFlag.GetRootTransform().position);
		EffectManager.Get().Create3DEffect(desc);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void InitializeForGoal(UnitController parent, GoalController goal, ActiveSkillInfo skill, int sGoalId) {
		parentUnit = parent;
		targetGoal = goal;
		skillInfo = skill;
		hitTime = skill.act_param_f3;

		bIsAttackGoal = true;
		sGoalAtkId = sGoalId;

		string Control = "Effect/Prefabs/" + skill.act_param_s1;
		EffectDesc desc = new EffectDesc(Control, targetGoal.GetPosition());
		Transform tran = EffectManager.Get().Create3DEffect(desc);
	}

	// Update is called once per frame
	void Update () {
		// 親が消えたら自身も消滅（エフェクトの後処理もできないので）
		if ( parentUnit == null || parentUnit.IsAlive() == false ) {
			Destroy( gameObject );
			return;
		}
		hitTime -= BattleManager.Get().GetDeltaTime();
		if ( hitTime <= 0 ) {
			if ( !bIsAttackGoal ) {
				// Hits whichever unit stands on the flag when the delay ends, not the one present
				// at launch; an empty flag gets no hit, but the bullet is still destroyed.
				if( targetFlag.controller != null ) {
					ExecAttack( targetFlag.controller );
				}
			} else if( targetGoal != null ) {
                ExecAttackGoal(targetGoal);
			}
			Destroy( gameObject );
		}
	}

	/// <summary>
	/// 攻撃の実行
	/// </summary>
	private void ExecAttack( UnitController targetUnit ) {
		AttackDesc desc = StateSpecial.CreateAttackDesc( parentUnit, targetUnit, skillInfo, 1 );
		parentUnit.Attack( desc, targetUnit );
	}

    private void ExecAttackGoal(GoalController pGoal)
    {
        // Uses the goal attack id given to InitializeForGoal.
        parentUnit.AttackGoal(sGoalAtkId, pGoal, true);
    }
};
