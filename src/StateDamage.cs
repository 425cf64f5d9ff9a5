/*
 * Hit-reaction state. It plays the generic damage motion, or a part-specific motion prefixed with
 * "DMG_" when a name is given. After the motion ends, it goes to the default state, or to Wait for
 * the given stiffness time.
 */
using UnityEngine;

/// <summary>
/// ダメージ状態.
/// </summary>
public class StateDamage :
    StateAbstract
{
	private float counter;
	private string pMotName;

    public StateDamage()
    {
    }

    public override void Initialize(UnitController unit, params object[] args)
    {
		// The arguments are read before base.Initialize: args[0] is the stiffness time and args[1]
		// the part motion name.
		counter = 0.0f;
        pMotName = string.Empty;
        if (args.Length >= 1) {
            counter = (float)args[0];
            if (args.Length > 1) {
                pMotName = (string)args[1];
            }
        }

        //----------------------
        // Base.
        base.Initialize(unit);
        //----------------------

        if (pMotName == string.Empty) {
            myState = eUnitState.Damage;

            myUnit.model.SetState(UnitModel.eState.Damage); 
        }
        else {
            // A non-empty name selects the part-damage state; for example "ARM" plays "DMG_ARM".
            myState = eUnitState.DamagePart;
            myUnit.model.SetState(UnitModel.eState.Damage, "DMG_"+pMotName);
        }
    }

    public override void Execute()
    { 
        base.Execute();

        if(!myUnit.model.IsPlayMotion()){
			// 硬直時間が未設定の場合.
			if(counter <= 0.0f){
				myUnit.SetState(myUnit.parameter.defState);

			// 硬直時間が設定されている時.
			} else {
				// A positive stiffness time is handed on to Wait as its duration.
				myUnit.SetState(eUnitState.Wait, counter);
			}
        }
    }
}
