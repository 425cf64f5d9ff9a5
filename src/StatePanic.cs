/*
 * Panic state that plays the panic motion with a looping effect on the unit's transform and does
 * nothing more each frame; the unit cannot be targeted, and even a forced cancel is refused.
 */
using UnityEngine;

/// <summary>
/// 恐慌状態.
/// </summary>
public class StatePanic :
    StateAbstract
{
    //========================================
    // Public.
    //========================================

    public StatePanic()
    {
    }

    public override void Initialize(UnitController unit, params object[] args)
    {
        //----------------------
        // Base.
        base.Initialize(unit);
        myState = eUnitState.Panic;
        myUnit.model.SetState(UnitModel.eState.Panic);
        myUnit.model.SetLoopEffect("BtlEff_aseri",myUnit.myTransform);
        //----------------------
    }

    public override void Execute()
    {
        base.Execute();
    }

    public override bool IsTargeted()
    {
        return false;
    }

    public override bool IsCanceled(bool bForceCancel = false)
    {
        // Returns false regardless of bForceCancel.
        return false;
    }
}
