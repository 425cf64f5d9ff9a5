/*
 * Route following. On entry, enemies face their next route point, other units face their current
 * one, and the move motion plays. When the tutorial stops enemies, each Execute parks the unit in
 * an unlimited Wait. Otherwise an enemy moves to nextRoute and, on arrival, advances curRoute,
 * looks up the following point in its pattern and updates the goal warning. An enemy that must
 * reverse pauses in Wait, and one with no next point either attacks the goal, if it is a boss, or
 * switches to Bomb.
 */
using UnityEngine;

/// <summary>
/// 移動状態.
/// </summary>
public class StateMoveRoute :
    StateAbstract
{
    //========================================
    // Public.
    //========================================
    public StateMoveRoute()
    {
    }

    public override void Initialize(UnitController unit, params object[] args)
    {
        //----------------------
        // Base.
        base.Initialize(unit);
        myState = eUnitState.MoveRoute;
        //----------------------

		// 現在地点の設定.
		if (myUnit.parameter.type == eUnitType.Enemy) {
        	if(myUnit.nextRoute != null){
				// 向きのセット.
				myUnit.SetDirection(new Vector2(myUnit.nextRoute.posx, myUnit.nextRoute.posy));
			}
		} else {
			if(myUnit.curRoute != null){
				// 向きのセット.
				myUnit.SetDirection(new Vector2(myUnit.curRoute.posx, myUnit.curRoute.posy));
			}
		}

        // モデルの状態は移動状態へ.
        myUnit.model.SetState(UnitModel.eState.Move);
    }

    public override void Execute()
    { 
        base.Execute();
        
        // 移動中.
        if (BattleManager.Get().battleTutorial.IsEnemyStop()) {
		    // A negative duration is passed to Wait while the tutorial holds enemies.
		    myUnit.SetState(eUnitState.Wait, -1f);
        
        } else {
            RoutePoint nextValidRoute = null;
		    // ユニットを移動.
		    if(myUnit.parameter.type == eUnitType.Enemy && myUnit.nextRoute != null 
			        && myUnit.MoveTo(new Vector2(myUnit.nextRoute.posx, myUnit.nextRoute.posy), myUnit.parameter.GetMoveSpeed())){
				    myUnit.curRoute = myUnit.nextRoute;
                    // An offset of 1 from the point just reached gives the next point, and a null
                    // result means the route has ended.
                    myUnit.nextRoute = StageManager.Get().GetPointByPatternOffset(myUnit.parameter.enemyInfo.pattern_mst_id, myUnit.curRoute.route_point_mst_id, 1);
                    nextValidRoute = myUnit.nextRoute;
				    // The warning turns on when no point exists two steps ahead, which means the
				    // point now being approached is the last one.
				    myUnit.parameter.isGoalWarning = StageManager.Get().GetPointByPatternOffset(myUnit.parameter.enemyInfo.pattern_mst_id, myUnit.curRoute.route_point_mst_id, 2) == null ? true : false;
			}

            // ２地点目に着いていたら方向転換.
            if (nextValidRoute != null) {
                Vector2 dir = new Vector2(nextValidRoute.posx - myUnit.myTransform.position.x, nextValidRoute.posy - myUnit.myTransform.position.y);

                if ((dir.x > 0f && myUnit.parameter.direction != eUnitDirection.Right) ||
                    (dir.x < 0f && myUnit.parameter.direction != eUnitDirection.Left)) {
                    // When the new point lies on the other side from the current facing, the unit
                    // switches to Wait instead of moving.
                    myUnit.SetState(eUnitState.Wait);
                }
            }

			// ルート終了判定.
			if(myUnit.nextRoute == null && myUnit.parameter.type == eUnitType.Enemy){
				// 特定の敵だけ強攻撃する.
				if(myUnit.parameter.enemyInfo.IsBoss()){
					// A boss being knocked back skips the goal attack this frame, and the check
					// runs again next frame.
					if(!myUnit.isKnockback()){
						// The attack arguments are power rate 1, default motion, single target and
						// goal attack.
						myUnit.SetState(eUnitState.Attack, 1.0f, null, false, true);
					}
				}else{
					// Non-boss enemies that reach the end of the route self-destruct.
					myUnit.SetState(eUnitState.Bomb);
				}
			}
        }
    }
}
