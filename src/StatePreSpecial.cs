/*
 * Wind-up before a special skill. The arguments give a skill master id, a no-warning flag, a flag
 * to ignore the attack interval and a wind-up time. The state waits in Wait until the interval
 * allows, unless told to ignore it. In Warning it shows the boss warning panel and danger icons on
 * the flags the skill hits, counts down, and then switches to Special with the skill. For skills
 * with action 200, each frame also requests the stage warning and shows the goal's direction
 * arrow; Terminate removes the panel, the icons and the arrow.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// スペシャル前の静止状態.
/// </summary>
public class StatePreSpecial :
    StateAbstract
{
    private enum eMode
    {
        Wait,
        Warning
    }

    /// <summary>
    /// Flags whose danger icon was turned on, kept so Terminate can turn the icons off again.
    /// </summary>
    private List<FlagController> flagList = new List<FlagController>();
    private eMode mode;
	private float counter;
    private PanelBossWarning warningInfo;
    private ActiveSkillInfo skill;
    private bool isNoWarning;
    private bool isNoAttackTime;

    //========================================
    // Public.
    //========================================
    public StatePreSpecial()
    {
    }

    public override void Initialize(UnitController unit, params object[] args)
    {
        //----------------------
        // Base.
        base.Initialize(unit);
        myState = eUnitState.PreSpecial;
        //----------------------

        DebugUtils.Assert(args.Length >= 2, "StatePreSpecial arg error!");

        skill = DataManager.skill.GetActiveSkillByMstID((int)args[0]);
        isNoWarning = (bool)args[1];
        isNoAttackTime = (bool)args[2];
        // Wind-up time in seconds; a value of zero or less skips the warning panel and leads
        // straight to Special.
        counter = (float)args[3];

        if(skill == null)
        {
            // If the id does not match an active skill, the unit's own active skill is used.
            skill = myUnit.parameter.atvSkillInfo;            
        }

		// 攻撃間隔制限無し OR 間隔制限有りでカウンタが限度を越えている.
		if(myUnit.parameter.IsEnableAttackTime() || isNoAttackTime)
        {
			mode = eMode.Warning;
			myUnit.model.SetState(UnitModel.eState.PreSpecial);

			CreateWarningInfo();
		}else{
			mode = eMode.Wait;
			myUnit.model.SetState(UnitModel.eState.Ready);
		}
    }

    public override void Execute()
    { 
        base.Execute();

		switch(mode){
		case eMode.Wait:
            if(myUnit.parameter.IsEnableAttackTime()){
				mode = eMode.Warning;
				myUnit.model.SetState(UnitModel.eState.PreSpecial);

				CreateWarningInfo();
			}
			break;
		
		case eMode.Warning:
		    // スキル演出へ!
		    counter -= BattleManager.Get().GetDeltaTime();
		    if(counter <= 0.0f){
				// Enters Special with the Normal type; the goal checks below still run in this
				// same frame.
				myUnit.SetState(eUnitState.Special, StateSpecial.eSpecialType.Normal, skill);
			}

            // Goal行動車は演出中にGoalの予兆を発動とする。
            // 行動待機の時間が２秒なので詠唱時間に合わせたので出る.
            if (skill.action == 200)
            {
                // Called on every Warning frame while the skill's action is 200, not just once.
                StageManager.Get().ReqWarning();
            }

            // Goal行動者はGoalに行動矢印を表示する
            if (skill.action == 200)
            {
                GoalController goalCont = StageManager.Get().GetGoalController();
                if (goalCont != null) {
                    goalCont.StatusDirection_Visibility(true);
                }
            }
		    
		    break;
		}
    }

    public override void Terminate() 
    { 
        base.Terminate();

        if (warningInfo != null){
            warningInfo.Dismiss();
        }

        foreach(FlagController flagCont in flagList){
            flagCont.SetDangerIcon(false);
        }

        // Goalの行動方向エフェクトの表示を消す
        GoalController goalCont2 = StageManager.Get().GetGoalController();
        if (goalCont2 != null) {
            goalCont2.StatusDirection_Visibility(false);
        }
    }

    private void CreateWarningInfo()
    {
        // 演出時間０秒の場合は予兆サインを出さない.
        if (counter <= 0.0f)
        {
            return;
        }

        // 予兆無しの場合は出さない.
        if (isNoWarning)
        {
            return;
        }

        // 警告を作成する.
        warningInfo = InterfaceManager.Get().SetBossWarning();
        warningInfo.InitWarning(PanelBossWarning.eType.WARNING, skill);

        // ステージの特定ポイントに当たり判定設定.
        if (skill.action >= 50 && skill.action <= 55) {
            foreach (FlagController flagCont in StageManager.Get().GetFlagControllerList()) {
                // Only for actions 50 to 55, each stage flag whose point matches the skill's
                // target parameter is marked and remembered.
                if (flagCont.point.CheckBossAttack(skill.tgt_param_i1)) {
                    flagList.Add(flagCont);
                    flagCont.SetDangerIcon(true);
                }
            }
        }
    }

    public override bool IsCanceled(bool bForceCancel = false)
    {
        // Cancels only when forced.
        return bForceCancel;
    }
}
