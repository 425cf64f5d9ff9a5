/*
 * Straight-line flight to a given point. The arguments give a route id, target x and y, and a
 * speed. On entry the state plays FlyOut and, for a non-negative route id, registers the unit's
 * route position at its starting point. Each Execute moves toward the target and switches to Wait
 * on arrival while the speed decays.
 */
using UnityEngine;

/// <summary>
/// 直線移動状態.
/// </summary>
public class StateMoveTarget :
    StateAbstract
{
    private Vector2 current;
    private Vector2 target;
    private float speed;		// Units/Sec.

    //========================================
    // Public.
    //========================================
    public StateMoveTarget()
    {
    }

    public override void Initialize(UnitController unit, params object[] args)
    {
        // All four arguments are required and cast directly; a wrong type or a missing one throws.
        int routeMstId = (int)args[0];
        float tx = (float)args[1];
        float ty = (float)args[2];
        float moveSpeed = (float)args[3];

        //----------------------
        // Base.
        base.Initialize(unit);
        myState = eUnitState.MoveTarget;
        //----------------------

        current = new Vector2(myUnit.myTransform.position.x, myUnit.myTransform.position.y);
        target = new Vector2(tx, ty);
        speed = moveSpeed;

    	// モデルの状態は移動状態へ.
        myUnit.model.SetState(UnitModel.eState.FlyOut);

		if(routeMstId >= 0){
			// A negative route id skips route registration.
			myUnit.SetRoutePosition(routeMstId, current.x, current.y);
		}
    }

    public override void Execute()
    { 
        base.Execute();

        if (myUnit.MoveTo(target, speed)) {
            myUnit.SetState(eUnitState.Wait);
        }
        // Speed drops by the real frame time after each move and never goes below 1; a speed of 5
        // falls to about 3 after two seconds.
        speed = Mathf.Max(speed - Time.deltaTime, 1);
	}

    public override bool IsTargeted()
    {
        // A unit in this flight cannot be targeted.
        return false;
    }
}
