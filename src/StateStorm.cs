using UnityEngine;

/// <summary>
/// 嵐状態
/// </summary>

public class StateStorm : StateAbstract
{
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize(UnitController unit, params object[] args)
	{
		base.Initialize(unit);
		// Units in a storm cannot be targeted.
		myState = eUnitState.Storm;
		myUnit.model.SetState(UnitModel.eState.Storm);
	}
	
	/// <summary>
	/// 実行
	/// </summary>
	public override void Execute()
	{
		base.Execute();
	}

	/// <summary>
	/// タゲられるか
	/// </summary>
	public override bool IsTargeted()
	{
		return false;
	}
}
