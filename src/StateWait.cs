/*
 * Timed pause that shows the wait or pinch animation and returns the unit to its default state
 * when the time runs out.
 */
using UnityEngine;

public class StateWait : StateAbstract
{
	private float waitTime;
	
	public override void Initialize(UnitController unit, params object[] args)
	{
		base.Initialize(unit);
		this.myState = eUnitState.Wait;
		this.waitTime = 1.0f;

		if (args.Length == 1)
		{
			// Unboxing needs a boxed float; any other type throws here.
			this.waitTime = (float)args[0];
		}

		this.myUnit.model.SetState(UnitModel.eState.Wait_Normal);
		if (this.myUnit.parameter.IsPinch())
		{
			this.myUnit.model.SetState(UnitModel.eState.Wait_Pinch);
		}
	}

	public override void Execute()
	{
		base.Execute();
		
		// 再移行処理.
		if(this.waitTime>0f){
			this.waitTime-=BattleManager.Get().GetDeltaTime();
			if(this.waitTime<=0f){
				this.myUnit.SetState(myUnit.parameter.defState);
			}
		} else {
			// With no time left, it stays put until IsEnemyStop returns false, then waits a
			// further 0.1 seconds.
			if(!BattleManager.Get().battleTutorial.IsEnemyStop()){
				this.waitTime=0.1f;
			}
		}
	}
}
