/*
 * Stun state that plays the stun animation and knockout sound on entry, refuses operation, and
 * sends the unit back to its default state once the stun status flag clears.
 */
using UnityEngine;


/// <summary>
/// スタン(気絶)状態
/// </summary>
public class StateStun : StateAbstract
{
	
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize(UnitController unit, params object[] args)
	{
		base.Initialize(unit);
		myState = eUnitState.Stun;
		
		myUnit.model.SetState(UnitModel.eState.Stun);
		SoundManager.GetInstance().PlaySE(eSound.KNOCK_OUT);
	}
	
	/// <summary>
	/// 実行
	/// </summary>
	public override void Execute()
	{
		base.Execute();
		
		// Checked every frame, so the unit leaves on the first frame the flag is gone.
		if(myUnit.parameter.IsStatus(eAttackStatusFlag.Stun)==false){
			myUnit.SetState(myUnit.parameter.defState);
		}
	}

	/// <summary>
	/// タゲられるか
	/// </summary>
	public override bool IsTargeted()
	{
		// プレイヤーは踊行考え.
		if(myUnit.parameter.type==eUnitType.Player){
			// Stunned player units cannot be targeted; every other unit type can.
			return false;
		}
		return true;
	}

	/// <summary>
	/// 操作を受け付けるか
	/// </summary>
	public override bool IsOperated()
	{
		return false;
	}
}
