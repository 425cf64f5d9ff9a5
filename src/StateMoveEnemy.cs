/*
 * Placeholder movement for enemies. Each frame it does nothing except hand over to the Attack
 * state as soon as the unit has a target.
 */
using UnityEngine;

/// <summary>
/// 移動状態.
/// </summary>
public class StateMoveEnemy :
    StateAbstract
{
    private UnitController target;

    //========================================
    // Public.
    //========================================
    public StateMoveEnemy()
    {
    }

    public override void Initialize(UnitController unit, params object[] args)
    {
        //----------------------
        // Base.
        base.Initialize(unit);
        myState = eUnitState.MoveEnemy;
        //----------------------
    }

    public override void Execute()
    { 
        //----------------------
        // Base.
        base.Execute();
        //----------------------

        // 違うルートに移動しても見た目が敵視の様に見えるので、敵視は止めました。.
        // 攻撃対象探索.
        if (myUnit.targetUnit != null) {
            // Entered with no arguments, so the attack uses power rate 1, the default motion and a
            // single target.
            myUnit.SetState(eUnitState.Attack);
        }
    }
}
