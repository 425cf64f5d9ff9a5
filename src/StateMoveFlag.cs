/*
 * Walks the unit toward its current flag's point at its move speed, with the move motion playing.
 * When MoveTo reports arrival, it returns to the default state.
 */
using UnityEngine;

/// <summary>
/// 移動状態.
/// </summary>
public class StateMoveFlag :
    StateAbstract
{
    private bool isFlont;

    //========================================
    // Public.
    //========================================
    public StateMoveFlag()
    {
    }

    public override void Initialize(UnitController unit, params object[] args)
    {
        //----------------------
        // Base.
        base.Initialize(unit);
        myState = eUnitState.MoveFlag;
        //----------------------

        // モデルの状態は移動状態へ.
        myUnit.model.SetState(UnitModel.eState.Move);
    }

    public override void Execute()
    { 
        //----------------------
        // Base.
        base.Execute();
        //----------------------

        // ユニットを移動.
        if (myUnit.MoveTo(new Vector2(myUnit.curFlag.point.posx, myUnit.curFlag.point.posy), myUnit.parameter.GetMoveSpeed()))
        {
            // MoveTo returns true on arrival, so each frame before that only moves the unit.
            myUnit.SetState(myUnit.parameter.defState);
        }
    }
}
