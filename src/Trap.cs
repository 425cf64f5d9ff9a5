/*
 * Places a timed area hazard for an active skill. CreateTrap spawns the skill's effect, attaches a
 * Trap to it and configures it from the skill's parameters. Every damage interval, Update gathers
 * units inside the radius and passes each to ExecAttack, which spends one charge per hit. The trap
 * destroys its game object when its lifetime runs out, its charges reach zero or its parent unit
 * is null.
 */
using System.Collections.Generic;
using UnityEngine;


//-------------------------------------------------------------------------
/// <summary>
/// トラップクラス。
/// </summary>
public class Trap : MonoBehaviour
{
    //-------------------------------------------------------------------------
    //  Member.
    //-------------------------------------------------------------------------
    protected UnitController parentUnit;
    protected ActiveSkillInfo pActiveSkill;
    protected int sComboNum;

    /// <summary>
    /// Remaining hits. It is set from act_param_i1, and the trap is destroyed once it reaches zero.
    /// </summary>
    protected int sTrapCount = 1; //!< 対象にかかれる回数
    private long parent_user_id;
    private Transform myTransform;
    private AttackDesc atkDesc = null;
    private float lifeTime = 0;
    /// <summary>
    /// dmgTime starts at 0, so the first Update checks at once; after that a check happens every
    /// dmgTimeMax seconds of battle time.
    /// </summary>
    private float dmgTime = 0, dmgTimeMax = 0;
    private float radius = 0;
	//-------------------------------------------------------------------------
	//  Static method.
	//-------------------------------------------------------------------------
    public static void CreateTrap(UnitController parent, ActiveSkillInfo skill, int comboNum)
    {
		// act_param_s1 names the effect prefab; if the effect cannot be created, no trap is made.
		Transform myTransform = EffectManager.Get().Create3DEffect( new EffectDesc( "Effect/Prefabs/" + skill.act_param_s1, true) );
		if (myTransform == null) {
			Debug.LogError("pTrans is Null...");
			return;
		}

		GameObject pParentGO = myTransform.gameObject;
        Trap pScript = pParentGO.AddComponent<Trap>();
        Vector3 pos = parent.myTransform.position;
        // tgt_param_f3 and tgt_param_f4 offset the trap from the caster. act_param_f2 becomes the
        // lifetime, act_param_f3 the check interval and tgt_param_f1 the radius.
        pos.x += skill.tgt_param_f3;
        pos.y += skill.tgt_param_f4;
        pScript.Initialize(parent.parameter.userId, pos, skill.act_param_f2, skill.act_param_f3, skill.tgt_param_f1, parent, skill, comboNum);
    }

    //-------------------------------------------------------------------------
    //  Public method.
    //-------------------------------------------------------------------------
    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize( long room_user_data_id, Vector3 pos, float lifetime, float dmgtime, float rad, UnitController parent, ActiveSkillInfo skill, int comboNum ){
        parent_user_id = room_user_data_id;
        myTransform = this.transform;
        // Z is forced to the map-effect depth, whatever pos.z was.
        pos.z = StageManager.Get().OffsetZEffectMap;
        myTransform.position = pos;
        // The effect is scaled to the diameter, twice the radius.
        ParticleScale.SetParticleScale( myTransform, rad * 2 );

        atkDesc = null;
        lifeTime = lifetime;
        dmgTime = 0;
        dmgTimeMax = dmgtime;
        radius = rad;

        sTrapCount = skill.act_param_i1;
        parentUnit = parent;
        pActiveSkill = skill;
        sComboNum = comboNum;
    }

    //-------------------------------------------------------------------------
    /// <summary
    /// なるべくmonobehaviorは使わないようにする
    /// </summary>
    private void Update()
    {
        // 時限式なので毎回チェック
        lifeTime -= BattleManager.Get().GetDeltaTime();

        dmgTime -= BattleManager.Get().GetDeltaTime();

        if( dmgTime <= 0 ){
            // Adding the interval instead of resetting keeps the cadence: with interval 0.5 and
            // dmgTime -0.1 it becomes 0.4. An interval of 0 checks every frame.
            dmgTime += dmgTimeMax;

            // dmgtimeごとに全体を判定
            List<UnitSearch> targetList;
            if( parentUnit != null ){
                eSkillTargetAtv skillTarget = (eSkillTargetAtv)pActiveSkill.target;
                // Only EnemyArea and PlayerArea targets are searched; any other target type hits
                // no one.
                if( skillTarget == eSkillTargetAtv.EnemyArea ){
                    targetList = BattleManager.Get().FindNearUnitList(eUnitType.Player, eUnitType.Enemy, new Vector2(myTransform.position.x, myTransform.position.y), eAttackRangeType.Circle, radius, radius, false,false, true);
                } else if( skillTarget == eSkillTargetAtv.PlayerArea ){
                    targetList = BattleManager.Get().FindNearUnitList(eUnitType.Enemy, eUnitType.Player, new Vector2(myTransform.position.x, myTransform.position.y), eAttackRangeType.Circle, radius, radius, false,false, true);
                } else {
                    Debug.Log( "--[TRAP.CS] SkillTarget is NOT supported!! --> " + skillTarget.ToString() );
					targetList = new List<UnitSearch>();
				}
            } else {
                Debug.Log( "--[TRAP.CS] ParentUnit is NULL/DEAD!!" );
				targetList = new List<UnitSearch>();
				// With no parent the trap expires in this same frame.
				lifeTime = 0;
			}
            foreach( UnitSearch unitSearch in targetList ){
                ExecAttack( unitSearch.unit );
            }
        }

        // トラップ消滅
        if(lifeTime <= 0 || sTrapCount <= 0){
            // Both limits are checked after the hit pass, so the hit that spends the last charge
            // still lands.
            GameObject.Destroy(gameObject);
        }
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// 攻撃実行
    /// </summary>
	void ExecAttack( UnitController target ){
		// Units for which IsTrapped(this) is true are skipped. Each hit marks the unit with
		// SetTrap and spends one charge.
		if( !target.IsTrapped(this) && sTrapCount > 0 && parentUnit != null ){
            atkDesc = StateSpecial.CreateAttackDesc(parentUnit, target, pActiveSkill, sComboNum );

            parentUnit.Attack(atkDesc, target);
            target.SetTrap(this);
            sTrapCount--;
		}
	}
}
