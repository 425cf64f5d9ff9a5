/*
 * Death state. Entering it plays the death motion and a sound chosen by unit type, and for enemies
 * it reports a kill by tribe for missions. While dead, the unit cannot be targeted, operated or
 * cancelled. Once the death motion stops, Execute pays out the death bonus (mana, and a treasure
 * drop for enemies not killed by bombing) and dismisses the unit.
 */
using UnityEngine;

/// <summary>
/// 死亡状態.
/// </summary>
public class StateDead :
    StateAbstract
{
    private float counter;

    //========================================
    // Public.
    //========================================
    public StateDead()
    {
    }

    public override void Initialize(UnitController unit, params object[] args)
    {
        //----------------------
        // Base.
        base.Initialize(unit);
        myState = eUnitState.Dead;
        //----------------------

        counter = 0;

        myUnit.model.SetState(UnitModel.eState.Dead);

        ExecDeadEffect();

        if (myUnit.parameter.type == eUnitType.Enemy) {
            // Enemies play the defeat sound and every other unit type plays the other one.
            Singleton<SoundManager>.GetInstance().PlaySE(eSound.DEFEAT);
        } else {
            Singleton<SoundManager>.GetInstance().PlaySE(eSound.SALE);
        }
        
        // ミッション情報の送信.
        if (myUnit.parameter.type == eUnitType.Enemy) {           
            BattleManager.Get().MissionUpdateTribeKill(myUnit.parameter.tribe);
        }
    }

    public override bool IsTargeted()
    {
        return false;
    }

    public override bool IsOperated()
    {
        return false;
    }

    /// <summary>
    /// Returns false even when the cancel is forced, so dying cannot be interrupted.
    /// </summary>
    public override bool IsCanceled(bool bForceCancel = false)
    {
        return false;
    }

    public override void Execute()
    { 
        base.Execute();

        if (!myUnit.model.IsPlayMotion())
        {
            // The bonus is paid before Dismiss, while the unit's gauge and transform are still
            // used for positions.
            ExecDeadBonus();

            myUnit.Dismiss();
        }
    }

    /// <summary>
    /// 倒されるエフェクトを発動する.
    /// </summary>
    public void ExecDeadEffect()
    {
        if (myUnit.parameter.type == eUnitType.Player) {
        }
    }

    public void ExecDeadBonus()
    {
        // マナボール.
        if (myUnit.parameter.deadManaBonus > 0) {
            // Mana is only granted when the bonus is positive, and it appears at the unit's gauge
            // position.
            PlayerManager.Get().AddMana(myUnit.parameter.deadManaBonus, true, myUnit.gauge.GetPosition());
        }

        // お宝ドロップ.
        if (myUnit.parameter.type == eUnitType.Enemy && myUnit.parameter.isBombDead == false) {
            // The enemy's drop value is cast to the box type; only gold, silver and bronze produce
            // a drop, and any other value drops nothing.
            eTreasureBoxType boxType = (eTreasureBoxType)myUnit.parameter.enemyInfo.drop_treasure;
            if (boxType == eTreasureBoxType.Gold || boxType == eTreasureBoxType.Silver || boxType == eTreasureBoxType.Bronze) {
                DropItem(boxType);
            }
        }
    }

    public void DropItem(eTreasureBoxType boxType)
    {
        // 生成プレハブ名の決定.
        string prefabName = string.Empty;
        switch (boxType)
        {
            case eTreasureBoxType.Bronze:
                prefabName = "DropTreasureBronze";
                break;
            case eTreasureBoxType.Silver:
                prefabName = "DropTreasureSilver";
                break;
            case eTreasureBoxType.Gold:
                prefabName = "DropTreasureGold";
                break;
            default:
                break;
        }

        // 生成位置の決定.
        Vector3 vPos = myUnit.myTransform.position;
        // The drop lands within half a unit left or right of the unit, at the stage's effect
        // depth.
        vPos.x += Random.Range(-0.5f, 0.5f);
        vPos.z = StageManager.Get().OffsetZEffect;  // 目的の深度に置く.

        // オブジェクトの生成.
        GameObject obj = Object.Instantiate(Resources.Load("Stage/Prefabs/"+prefabName)) as GameObject;
        DropObject dropObj = obj.GetComponent<DropObject>();
        // The position is passed to Init rather than set on the instantiated object directly.
        dropObj.Init(boxType, vPos);
    }
}
