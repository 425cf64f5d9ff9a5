/*---------------------------------------------------------------------------------------*/
//	何か処理する人
/*---------------------------------------------------------------------------------------*/

using System;
using UnityEngine;



/*---------------------------------------------------------------------------------------*/
/// <summary>
/// 初見殺しのクラス
/// 単発式でのモーション管理をするだけ
/// </summary>
public class StateAction : StateAbstract
{
	/// <summary>
	/// Set only when Initialize gets at least three arguments; otherwise it keeps the value from an
	/// earlier Initialize on this object, false at first.
	/// </summary>
	private bool isLoop;
	
	/*-----------------------------------------------------------------------------------*/
	//	生成
	/*-----------------------------------------------------------------------------------*/
	public StateAction()
	{
	}
	
	/*-----------------------------------------------------------------------------------*/
	//	初期化
	/*-----------------------------------------------------------------------------------*/
	override public void Initialize(UnitController unit, params object[] args )
	{
		UnitModel.eState state = UnitModel.eState.Action;
		string skey = null;
		// With fewer than three arguments the unit plays the Action state with a null key.
		// Otherwise args[0..2] must be a model state, a string and a bool, or the casts throw.
		if( args.Length >= 3 ){
			state = (UnitModel.eState)args[0];
			skey = (string)args[1];
			isLoop = (bool)args[2];
		}
		
		base.Initialize(unit);
		myState = eUnitState.Action;
		
		myUnit.model.SetState( state, skey, 0.0f );
	}

	/*-----------------------------------------------------------------------------------*/
	//	更新
	/*-----------------------------------------------------------------------------------*/
	override public void Execute()
	{
		base.Execute();
		
		
		// A looping action never ends here; a one-shot returns the unit to its default state once
		// the motion stops.
		if( !isLoop ){
			if( !myUnit.model.IsPlayMotion() ){	// モーションの場合はそっちを見ないとダメだろ！
				myUnit.SetState( myUnit.parameter.defState );
			}
		}
	}
	
}
