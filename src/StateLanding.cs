/*
 * Entry and drop-in state for units. With fewer than three arguments, it plays an appearance (a
 * fly-in motion for bosses, a gate motion otherwise) with a smoke effect, and it returns to the
 * default state when its timer ends. Otherwise the arguments give a mode, throw destination,
 * vertical offset and effect flag, and the throw starts with a 0.5-second timer. Throwing then
 * becomes Rise with a landing effect, camera shake and sound, and Rise ends in the default state.
 * Disapper instead restores the unit's panel slot and dismisses it.
 */
using UnityEngine;

/// <summary>
/// 着弾状態.
/// </summary>
public class StateLanding : StateAbstract
{
    public enum eMode
    {
        Appear,
        Throwing,
        Rise,
        Disapper,
    }

    private eMode mode;
	private float counter;
    private bool landingEffFlag;

    //========================================
    // Public.
    //========================================
    public StateLanding()
    {
    }
    public override void Initialize(UnitController unit, params object[] args)
    {
        //----------------------
        // Base.
        base.Initialize(unit);
        myState = eUnitState.Landing;
        //----------------------
        
        if (args.Length < 3)
        {
            mode = eMode.Appear;
            if (myUnit.parameter.enemyInfo != null && myUnit.parameter.enemyInfo.IsBoss())
            {
                string modelName = myUnit.model.SetState(UnitModel.eState.AppearFly);
                // The boss timer ends 0.3 seconds before its motion does; a 2-second motion gives
                // 1.7.
                counter = myUnit.model.GetMotionLength(modelName) - 0.3f;
            }
            else
            {
                myUnit.model.SetState(UnitModel.eState.AppearGate);
                counter = 2f;
            }
            EffectManager.Get().Create3DEffect(new EffectDesc("Effect/Prefabs/CmnEff_smoke", myUnit));
        }
        else
        {
			// The mode comes from the caller, so a thrown unit can start in Throwing or in
			// Disapper.
			mode = (eMode)args[0];
            Vector3 pos = (Vector3)args[1];
            float offsety = (float)args[2];
            landingEffFlag = (bool)args[3];

            // The throw lasts 0.5 seconds whatever mode was passed.
            counter = 0.5f;
            myUnit.model.SetThrowing(pos, offsety);
        }
    }
    
    public override void Execute()
    {
        base.Execute();

        switch(mode)
        {
            case eMode.Appear:
                counter -= BattleManager.Get().GetDeltaTime();
                if(counter <= 0f){
                    // The target is cleared so the default state starts its own search.
                    myUnit.targetUnit = null;
					myUnit.SetState(myUnit.parameter.defState);
				}
                break;

            case eMode.Throwing:
                counter -= BattleManager.Get().GetDeltaTime();
                if(counter <= 0f){
                    mode = eMode.Rise;
                    string modelName = myUnit.model.SetState(UnitModel.eState.Rise);
                    // Rise also ends 0.3 seconds before its motion finishes.
                    counter = myUnit.model.GetMotionLength(modelName) - 0.3f;
                    // The flag chooses an aura effect over the usual smoke for the landing.
                    if(landingEffFlag){
                        EffectManager.Get().Create3DEffect(new EffectDesc("Effect/Prefabs/BtlEff_aura_s2", myUnit));
                    }else{
                        EffectManager.Get().Create3DEffect(new EffectDesc("Effect/Prefabs/CmnEff_smoke", myUnit));
                    }
                    CameraManager.Get().SetShake(0.3f, 0.3f);
                    Singleton<SoundManager>.GetInstance().PlaySE(eSound.POITTO_LANDING);
                }
                break;

            case eMode.Rise:
                counter -= BattleManager.Get().GetDeltaTime();
                if(counter <= 0f){
                    myUnit.targetUnit = null;
					myUnit.SetState(myUnit.parameter.defState);
				}
                break;

            case eMode.Disapper:
                counter -= BattleManager.Get().GetDeltaTime();
				if(counter <= 0f){
					// The slot is looked up by data id; when found, it is marked alive in its slot
					// again before the unit is removed.
					PanelSlotInfo slotInfo = PlayerManager.Get().GetSlotInfoByDataId(myUnit.parameter.dataId);
					if(slotInfo != null){
						slotInfo.SetStatus(PanelSlotInfo.eStatus.InSlotAlive);
					}
					myUnit.Dismiss();
				}
                break;

            default:
                break;
        }
    }

    public override bool IsTargeted()
    {
        // Units that are landing or appearing cannot be targeted.
        return false;
    }

    public override bool IsOperated()
    {
        // 降りてくるモーション中はエラーを示す、赤い色にする.
        if (mode == eMode.Rise)
        {
            return true;
        }
        return false;
    }

    public override bool IsCanceled(bool bForceCancel = false)
    {
        // Even a forced cancel is refused while landing.
        return false;
    }
}
