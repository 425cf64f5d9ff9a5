/*
 * Self-destruct countdown. On entry the unit takes its pinch pose, and over two seconds Execute
 * ramps up shaking and a red flash as the counter runs down. When the counter reaches zero,
 * ExecBomb queues a GoalBomb action packet with no target and shows a cut-in comment, and the
 * state then stays in WaitNetwork doing nothing. ExecSoloMode runs the bomb again while it is in
 * that state, and Terminate clears the shake and flash.
 */
using UnityEngine;

/// <summary>
/// 自爆状態.
/// </summary>
public class StateBomb :
    StateAbstract
{
    public enum eState : int {
        Standby = 0,            //時間経過待ち.
        WaitNetwork,            //通信応答待ち.
    };

    /// <summary>
    /// Standby counts down, and WaitNetwork is entered after the bomb has been sent.
    /// </summary>
    private eState  state = eState.Standby;
    private float   counter;
    private float   counterMax;

    //========================================
    // Public.
    //========================================
    public StateBomb()
    {
    }

    public override void Initialize(UnitController unit, params object[] args)
    {
        //----------------------
        // Base.
        base.Initialize(unit);
        myState = eUnitState.Bomb;
        //----------------------

        state = eState.Standby;
        // counterMax keeps the starting time so Execute can turn the remaining time into a rate.
        counter = counterMax = 2f;
        myUnit.model.SetState(UnitModel.eState.Wait_Pinch);
    }

    public override void Terminate()
    {
        base.Terminate();
        // エフェクト系の後始末
        myUnit.model.SetShake(UnitModel.eShakeMode.None, 0.0f, 0.0f);
        myUnit.model.SetFlashEffect(false, Color.black);
    }

    public override void Execute()
    {
        base.Execute();

        counter -= BattleManager.Get().GetDeltaTime();

        switch (state) {
            case eState.Standby :
                if (counter <= 0.0f) {
                    ExecBomb();                   
                    state = eState.WaitNetwork;
                }
                else
                {
                    // The rate falls from 1 to 0; at 0.5 seconds left it is 0.25, which gives a
                    // shake strength of 0.015 and a red level of 0.75.
                    float rate = counter / counterMax;
                    myUnit.model.SetShake(UnitModel.eShakeMode.AllTime, 1.0f, ( 1.0f - rate ) * 0.02f);
                    myUnit.model.SetFlashEffect(true, new Color(1f - rate, 0.0f, 0.0f));
                }
                break;
            case eState.WaitNetwork:
                break;
        }
    }
    
    private void ExecBomb(bool bShowCutin = true)
    {
        // The bomb packet always carries a damage of 1.
        int damage = 1;

        // パケットの送信はサーバー参加の際に必ず1つ以上の応答が必要なため、Donへ送信
        BattlePacketManager.Get().UnitActionPacketAdd(myUnit, null, new AttackDesc(damage, eAttackType.GoalBomb));

        // カットイン表示
        if (bShowCutin) {
            long dataId = DataManager.room.room_user_data_id;
            InterfaceManager.Get().CreateAutoComment(InterfaceManager.eAutoComment.GoalAttacked, dataId, myUnit);
        }
    }

    /// <summary>
    /// ソロプレイ用の実行処理.
    /// 通信待ちで詰む際の対策.
    /// </summary>
    public override void ExecSoloMode()
    {
        base.ExecSoloMode();
        if (state == eState.WaitNetwork) {
            // Each solo-mode call made while waiting runs ExecBomb again, so repeated calls queue
            // more packets and cut-ins.
            ExecBomb();
        }
    }
}
