/*
 * Idle state that, while the unit has a positive heal interval, restores 1% of max HP each
 * interval and adds the amount to a pending total for the owning player's units. That total is
 * queued as a heal packet every two seconds and again when the state ends. Each tick also swaps
 * the wait animation when the pinch flag changes and leaves for Attack or Heal once a target
 * exists. ResetAutoHealValue hands the pending total to the caller and restarts the send timer.
 */
using UnityEngine;

/// <summary>
/// 待機状態
/// </summary>
public class StateStandby : StateAbstract
{
	//============================================================
	// local.
	//============================================================
	public int autoHealVal;
	/// <summary>
	/// Countdown to the next heal, seeded with the interval in Initialize.
	/// </summary>
	public float autoHealCnt;
	public float autoHealSendTiming;
	public bool isPinch;

	//============================================================
	//============================================================
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize(UnitController unit,params object[] args)
	{
		base.Initialize(unit);
		
		this.myState = eUnitState.Standby;
		autoHealCnt=myUnit.ComputeHealTime_Passive66();
		isPinch=false;
		
		// モーション.
		myUnit.model.SetState(UnitModel.eState.Wait_Normal);
	}
	
	
	/// <summary>
	/// 実行
	/// </summary>
	public override void Execute()
	{
		base.Execute();
		
		// 自然回復.
		if(myUnit.ComputeHealTime_Passive66()>0f){
			autoHealCnt-=BattleManager.Get().GetDeltaTime();
			// The floor of -10 limits catch-up: with interval 3 and a counter at -10, it reaches
			// -7, then -4, then -1, healing once per frame until it turns positive.
			autoHealCnt=Mathf.Max(-10f,autoHealCnt);
			if(autoHealCnt<=0f){
				autoHealCnt+=myUnit.ComputeHealTime_Passive66();

				if(myUnit.parameter.hpView<myUnit.parameter.hpMax){
					// Example: hpMax 1000 gives 10, but if only 4 HP is missing the heal is capped
					// at 4.
					int val=MathUtil.RoundToIntDigit3(myUnit.parameter.hpMax*0.01f);
					val=Mathf.Max(val,1);
					val=Mathf.Min(val,myUnit.parameter.hpMax-myUnit.parameter.hpView);
					myUnit.parameter.hpView+=val;
					
					// value.
					if(PlayerManager.Get().IsOwn(myUnit.parameter.userId)){
						// Other players' units heal locally but never add to the sent total.
						autoHealVal+=val;
					}
				}
			}

			// send.
			autoHealSendTiming+=BattleManager.Get().GetDeltaTime();
			if(autoHealSendTiming>2f){
				sendAutoHeal();
				// Subtracting rather than zeroing keeps the overshoot for the next interval.
				autoHealSendTiming-=2f;
			}
		}
		
		// ピンチ状態か締刹檀.
		var isPinchNow=myUnit.parameter.IsPinch();
		// isPinch starts false, so a unit already in pinch switches animation on its first tick.
		if(isPinch!=isPinchNow){
			isPinch=isPinchNow;	
			myUnit.model.SetState(isPinch ? UnitModel.eState.Wait_Pinch : UnitModel.eState.Wait_Normal);
		}
		
		// 他にも移行乗件があれば.
		if(myUnit.targetUnit!=null){
			// A target takes priority over a heal target.
			myUnit.SetState(eUnitState.Attack);
		} else if(myUnit.healUnit!=null){
			myUnit.SetState(eUnitState.Heal);
		}
	}
	
	/// <summary>
	/// 終了時処理
	/// </summary>
	public override void Terminate()
	{
		base.Terminate();
		
		// Queues whatever is still pending so it goes out when the state is left.
		sendAutoHeal();
	}
	private void sendAutoHeal(){
		// ネットワークに送信タリー.
		if(autoHealVal>0){
			BattlePacketManager.Get().UnitActionPacketAdd(
				myUnit,
				myUnit,
				new AttackDesc(autoHealVal,eAttackType.Heal)
			);

			// Zeroed after queuing so the same amount is not sent twice.
			autoHealVal=0;
		}
		
	}
	/// <summary>
	/// The caller takes over the returned amount; this state will not send it.
	/// </summary>
	public int ResetAutoHealValue(){
		int val=autoHealVal;
		autoHealVal=0;
		autoHealSendTiming = 0f;
  		return val;
	}
}
