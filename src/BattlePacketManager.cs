/*
 * Relays battle events between this client and the battle socket server. Send methods fill in a
 * packet object and send it at once, except unit actions and goal damage, which are queued and
 * sent from Update in timed batches. ReceiveSocket takes the responses the NetworkManager has
 * collected and routes each one by its command string to a handler. Each handler decodes the
 * payload through PacketBase.GetObject with a callback and applies it to the player, enemy, stage,
 * battle or interface managers. Several send methods first put a panel slot into InSlotWaiting,
 * and the matching failure branches in the receive handlers move that slot back to a settled
 * status.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattlePacketManager : MonoBehaviour
{
    /// <summary>
    /// The first instance that runs Awake is stored here, and later instances do not replace it.
    /// Get returns null until then.
    /// </summary>
    static BattlePacketManager _inst = null;
    public static BattlePacketManager Get() {
        return _inst;
    }
    void Awake()
    {
        if (_inst == null) _inst = this;
        // Clears any pending goal damage so Update sends no goal packet until GoalActionPacketAdd
        // adds a positive amount.
        goalPacket.damage = 0;
    }

    // Use this for initialization
    void Start()
    {
        // The battle counts as offline only when a previous scene name is set and either the
        // tutorial is active or the current quest is found and is not a multiplayer quest. If the
        // quest lookup returns null, the battle stays online.
        bool isOfflineBattle = false;
        if(Singleton<SceneManager>.GetInstance().getPrevScene() != string.Empty)
        {
            var tm = Singleton<TutorialManager>.GetInstance();
            if(tm.IsTutorial()) 
            {
                isOfflineBattle = true;
            }
            else
            {
                var worldInfo = DataManager.worldInfo;
                var questInfo = worldInfo.GetQuestInfo(DataManager.room.quest_mst_id);
                if(questInfo != null && !questInfo.is_multi)
                    isOfflineBattle = true;
            }
        }
        
        // With both intervals at zero, queued actions and goal damage go out on the first frame
        // they exist instead of waiting about a second. A backlog of more than 30 actions still
        // drains in 0.1 second steps.
        if( isOfflineBattle )
        {
            ActionSendIntervalTime = 0f;
            GoalSendIntervalTime = 0f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The countdown stops once it reaches zero or below, so after an idle period a newly
        // queued action is sent in the next Update.
        if (actionSendTime > 0)
        {
            actionSendTime -= Time.deltaTime;
        }
        if (actionSendTime <= 0 && actionList.Count > 0)
        {
            // Example with a 1 second interval and 75 queued actions: 30 are sent and the timer is
            // set to 0.1; 0.1 s later 30 more are sent; 0.1 s after that the last 15 are sent. The
            // timer then stays at 1, so the next action waits up to a second.
            actionSendTime = ActionSendIntervalTime;

            var packet = new UnitActionPacket();
            // Uses the same section-count-plus-one value that SendReactionPacket puts in bs_no.
            packet.b = EnemyManager.Get().GetSectionCnt() + 1;
            var cnt = Mathf.Min(actionList.Count, 30);
            // Takes at most 30 actions from the front of the queue, oldest first. The copied array
            // goes into the packet, and those entries are removed from the queue only after Send
            // returns.
            packet.a = actionList.GetRange(0, cnt).ToArray();
            packet.Send();
            actionList.RemoveRange(0, cnt);

            if (actionList.Count > 0)
                actionSendTime = 0.1f;
        }

        if (goalSendTime > 0)
        {
            goalSendTime -= Time.deltaTime;
        }
        // All goal damage queued since the last send goes out as one packet with the summed damage
        // and the latest goal_hp. Example: adds of (5, 95) and (3, 92) within one interval produce
        // damage 8 and goal_hp 92. Only the damage is reset afterwards.
        if (goalSendTime <= 0 && goalPacket.damage > 0)
        {
            goalSendTime = GoalSendIntervalTime;
            goalPacket.Send();
            goalPacket.damage = 0;
        }
    }
    public void CloseSocket() {
        NetworkManager netMgr = Singleton<NetworkManager>.GetInstance();
		netMgr.CloseSocket();
    }
	public void SendBattleStartPacket() {
        var packet = new BattleStartPacket();
        packet.Send();
    }

    /// <summary>
    /// The status enum travels as its integer value.
    /// </summary>
    public void SendPingPacket(eBattleUserStatus stat)
    {
        var sendData = new PingPacket();

        // 送るデータの設定
        sendData.s = (int)stat;

        sendData.Send();
    }

    /// <summary>
    /// Sends one rank entry per panel slot, in the order of PlayerManager's slotList. Each entry
    /// holds the slot unit's data id plus its attack and support rank points. An empty slot list
    /// sends an empty array.
    /// </summary>
    public void SendClearPacket(int bs_no)
    {
        var sendData = new ClearPacket();

        sendData.bs_no = bs_no;
        List <PanelSlotInfo> slotList = PlayerManager.Get().slotList;
        int slotCnt = slotList.Count;
        sendData.unit_rank = new PacketClearMyPoint[slotCnt];
        for (int i = 0; i < slotCnt; i++)
        {
            PanelSlotInfo slot = slotList[i];
            sendData.unit_rank[i] = new PacketClearMyPoint();
            sendData.unit_rank[i].unit_player_data_id = slot.GetUnitDataInfo().unit_player_data_id;
            sendData.unit_rank[i].attack_point = slot.GetAttackRankPt();
            sendData.unit_rank[i].support_point = slot.GetSupportRankPt();
        }
        sendData.Send();
    }

    /// <summary>
    /// Places the local player's unit from a panel slot onto a flag. The sender's uid and room
    /// identity come from DataManager. The slot is marked InSlotWaiting before sending. The
    /// unitPositionRes reply either creates the unit or, on failure, sets the slot found by this
    /// unit's data id back to InSlotAlive.
    /// </summary>
    public void SendUnitSetPacket(FlagController flag, PanelSlotInfo slot, DragUnit dragUnit)
    {
        var unit = slot.GetUnitDataInfo();

        var sendData = new UnitSetPacket();

        sendData.flag_mst_id = flag.point.flag_mst_id;
        sendData.unit_data.unit_player_mst_id = unit.unit_player_mst_id;
        sendData.unit_data.unit_player_data_id = unit.unit_player_data_id;
        sendData.unit_data.hp = slot.GetUnitHp();
        sendData.unit_data.max_hp = slot.GetUnitHpMax();
        sendData.unit_data.uid = DataManager.user.uid;
        sendData.unit_data.room_user_data_id = DataManager.room.room_user_data_id;
        sendData.unit_data.room_user_no = DataManager.room.room_user_data_no;

        slot.SetStatus(PanelSlotInfo.eStatus.InSlotWaiting, dragUnit);

        sendData.Send();
    }

    /// <summary>
    /// Same request on behalf of the given UserStatus. The uid and room identity are taken from
    /// that user's info, not from DataManager, and no panel slot status is changed.
    /// </summary>
    public void SendUnitSetPacket(FlagController flag, UserStatus user, UnitDataInfo unit)
    {
        var sendData = new UnitSetPacket();

        sendData.flag_mst_id = flag.point.flag_mst_id;
        sendData.unit_data.unit_player_mst_id = unit.unit_player_mst_id;
        sendData.unit_data.unit_player_data_id = unit.unit_player_data_id;
        sendData.unit_data.hp = unit.hp;
        sendData.unit_data.max_hp = unit.hp;        // 名前の通りではないので注意
        sendData.unit_data.uid = user.userInfo.uid;
        sendData.unit_data.room_user_data_id = user.userInfo.room_user_data_id;
        sendData.unit_data.room_user_no = user.userInfo.room_user_data_no;

        sendData.Send();
    }

    /// <summary>
    /// Only the flag and the unit's ids are sent, with no hp. The unit must be standing on a flag,
    /// because its curFlag is read without a null check. If the reply reports failure, the slot of
    /// the unit still on that flag is set back to InField.
    /// </summary>
    public void SendUnitUnsetPacket(UnitController unit, PanelSlotInfo slot, DragUnit dragUnit)
    {
        var sendData = new UnitUnsetPacket();

        sendData.flag_mst_id = unit.curFlag.point.flag_mst_id;
        sendData.unit_data.unit_player_mst_id = unit.parameter.unitId;
        sendData.unit_data.unit_player_data_id = unit.parameter.dataId;

        slot.SetStatus(PanelSlotInfo.eStatus.InSlotWaiting, dragUnit);

        sendData.Send();
    }

    /// <summary>
    /// The moved unit's ids and hp are read from the controller on the source flag, so fromFlag
    /// must hold a unit. A failed reply returns that unit's slot to InField.
    /// </summary>
    public void SendUnitMovePacket(FlagController fromFlag, FlagController toFlag, PanelSlotInfo slot, DragUnit dragUnit)
    {
        var sendData = new UnitMovePacket();

        sendData.flag_mst_id = fromFlag.point.flag_mst_id;
        sendData.move_flag_mst_id = toFlag.point.flag_mst_id;
        sendData.unit_data.unit_player_mst_id = fromFlag.controller.parameter.unitId;
        sendData.unit_data.unit_player_data_id = fromFlag.controller.parameter.dataId;
        sendData.unit_data.hp = fromFlag.controller.parameter.hpReal;
        sendData.unit_data.max_hp = fromFlag.controller.parameter.hpMax;

        slot.SetStatus(PanelSlotInfo.eStatus.InSlotWaiting, dragUnit);

        sendData.Send();
    }

    /// <summary>
    /// Merges the slot's unit into a unit already on the field. The combo sent is the target flag's
    /// current skill combo plus one, capped at BattleDefine.SkillComboMax, so a flag already at the
    /// cap sends the cap again. The slot grade is sent as prepro_union_no. On failure, the reply
    /// handler returns the slot to InField if it still has a unit controller and to InSlotAlive
    /// otherwise.
    /// </summary>
    public void SendUnitUnionPacket(UnitController toUnit, PanelSlotInfo slot, DragUnit dragUnit)
    {
        var unit = slot.GetUnitDataInfo();

        var sendData = new UnitUnionPacket();

        sendData.flag_mst_id = toUnit.curFlag.point.flag_mst_id;
        sendData.combo = Mathf.Min(toUnit.curFlag.GetSkillCombo() + 1, BattleDefine.SkillComboMax);
        sendData.target_unit.unit_player_mst_id = toUnit.parameter.unitId;
        sendData.target_unit.unit_player_data_id = toUnit.parameter.dataId;
        sendData.target_unit.hp = toUnit.parameter.hpReal;
        sendData.target_unit.max_hp = toUnit.parameter.hpMax;
        sendData.exec_unit.unit_player_mst_id = unit.unit_player_mst_id;
        sendData.exec_unit.unit_player_data_id = unit.unit_player_data_id;
        sendData.exec_unit.hp = slot.GetUnitHp();
        sendData.exec_unit.max_hp = slot.GetUnitHpMax();
        sendData.exec_unit.prepro_union_no = slot.GetUnitGrade();
        sendData.exec_unit.room_user_data_id = DataManager.room.room_user_data_id;

        slot.SetStatus(PanelSlotInfo.eStatus.InSlotWaiting, dragUnit);

        sendData.Send();
    }

    /// <summary>
    /// Variant without a panel slot. Hp and ids come from the given UnitDataInfo, and no slot
    /// status is changed.
    /// </summary>
    public void SendUnitUnionPacket(UnitController toUnit, UnitDataInfo unitinfo)
    {
        var sendData = new UnitUnionPacket();

        sendData.flag_mst_id = toUnit.curFlag.point.flag_mst_id;
        sendData.combo = Mathf.Min(toUnit.curFlag.GetSkillCombo() + 1, BattleDefine.SkillComboMax);
        sendData.target_unit.unit_player_mst_id = toUnit.parameter.unitId;
        sendData.target_unit.unit_player_data_id = toUnit.parameter.dataId;
        sendData.target_unit.hp = toUnit.parameter.hpReal;
        sendData.target_unit.max_hp = toUnit.parameter.hpMax;
        sendData.exec_unit.unit_player_mst_id = unitinfo.unit_player_mst_id;
        sendData.exec_unit.unit_player_data_id = unitinfo.unit_player_data_id;
        sendData.exec_unit.hp = unitinfo.hp;
        sendData.exec_unit.max_hp = unitinfo.hp;        // 名前の通りではないので注意
        sendData.exec_unit.prepro_union_no = 0;     // グレードは当然関係ない
        sendData.exec_unit.room_user_data_id = DataManager.room.room_user_data_id;

        sendData.Send();
    }

    /// <summary>
    /// Builds one action record and only queues it; Update sends it later in a batch. Heal and
    /// SpHeal both map to Heal, GoalBomb and GoalAttack keep their own kinds, and every other
    /// attack type is sent as Damage.
    /// </summary>
    public void UnitActionPacketAdd(UnitController attacker, UnitController receiver, AttackDesc desc)
    {
        var sendData = new PacketAction();

        switch (desc.attackType)
        {
        case eAttackType.Heal:
        case eAttackType.SpHeal:
            sendData.k = (int)ePacketActionType.Heal;
            break;
        case eAttackType.GoalBomb:
            sendData.k = (int)ePacketActionType.GoalBomb;
            break;
        case eAttackType.GoalAttack:
            sendData.k = (int)ePacketActionType.GoalAttack;
            break;
        default:
            sendData.k = (int)ePacketActionType.Damage;
            break;
        }
        sendData.h = desc.damage;
        sendData.p = desc.param_list;

        // The source block carries the attacker's position, route and flag ids (0 when it has
        // none), hp values and its CRITICAL and GUARD random-stream seeds. The receiving side
        // writes those seeds into its copy of the unit. With no attacker, only God and Storm
        // attacks set a source type, and any other type leaves the source block unset.
        if(attacker != null)
        {
            sendData.s.t = (int)(attacker.parameter.type == eUnitType.Player ? ePacketCommonUnitType.Player : ePacketCommonUnitType.Enemy);
            sendData.s.m = attacker.parameter.unitId;
            sendData.s.d = attacker.parameter.dataId;
            sendData.s.x = attacker.myTransform.position.x;
            sendData.s.y = attacker.myTransform.position.y;
            sendData.s.r = attacker.curRoute != null ? attacker.curRoute.route_point_mst_id : 0;
            sendData.s.f = attacker.curFlag != null ? attacker.curFlag.point.flag_mst_id : 0;
            sendData.s.a = attacker.parameter.hpMax;
            sendData.s.h = attacker.parameter.hpView;
            sendData.s.sc = attacker.parameter.GetOmniRandom(eUnitParamRandom.CRITICAL).GetIterateSeed();
            sendData.s.sg = attacker.parameter.GetOmniRandom(eUnitParamRandom.GUARD).GetIterateSeed();
        }
        else if(desc.attackType == eAttackType.God)
        {
            sendData.s.t = (int)ePacketCommonUnitType.God;
        }
        else if(desc.attackType == eAttackType.Storm)
        {
            sendData.s.t = (int)ePacketCommonUnitType.Storm;
        }

        // The destination block carries the same fields as the source block, taken from the
        // receiver.
        if(receiver != null)
        {
            sendData.d.t = (int)(receiver.parameter.type == eUnitType.Player ? ePacketCommonUnitType.Player : ePacketCommonUnitType.Enemy);
            sendData.d.m = receiver.parameter.unitId;
            sendData.d.d = receiver.parameter.dataId;
            sendData.d.x = receiver.myTransform.position.x;
            sendData.d.y = receiver.myTransform.position.y;
            sendData.d.r = receiver.curRoute != null ? receiver.curRoute.route_point_mst_id : 0;
            sendData.d.f = receiver.curFlag != null ? receiver.curFlag.point.flag_mst_id : 0;
            sendData.d.a = receiver.parameter.hpMax;
            sendData.d.h = receiver.parameter.hpView;
            sendData.d.sc = receiver.parameter.GetOmniRandom(eUnitParamRandom.CRITICAL).GetIterateSeed();
            sendData.d.sg = receiver.parameter.GetOmniRandom(eUnitParamRandom.GUARD).GetIterateSeed();
        }
        else if (desc.attackType == eAttackType.GoalBomb || desc.attackType == eAttackType.GoalAttack)
        {
            sendData.d.t = (int)ePacketCommonUnitType.Goal;
            sendData.d.h = Mathf.Max(PlayerManager.Get().GetGoalHp() - sendData.h, 0);  // ゴールのHPだけは演算結果で送る
        }

        actionList.Add(sendData);
    }

    /// <summary>
    /// Damage adds up across calls until Update sends it, while goal_hp is overwritten, so the most
    /// recent hp wins.
    /// </summary>
    public void GoalActionPacketAdd(int damage, int hp)
    {
        goalPacket.damage += damage;
        goalPacket.goal_hp = hp;
    }

    /// <summary>
    /// Uses the unit's parameter ids as enemy ids. The reply handler finds the enemy again by
    /// bs_enemy_info_mst_id, which is the dataId sent here.
    /// </summary>
    public void SendReactionPacket(UnitController unit, int reaction_mst_id)
    {
        var sendData = new UnitReactionPacket();

        sendData.bs_no = EnemyManager.Get().GetSectionCnt() + 1;
        sendData.reaction_mst_id = reaction_mst_id;
        sendData.unit_data.unit_enemy_mst_id = unit.parameter.unitId;
        sendData.unit_data.bs_enemy_info_mst_id = unit.parameter.dataId;
        sendData.unit_data.pos_x = unit.myTransform.position.x;
        sendData.unit_data.pos_y = unit.myTransform.position.y;
        sendData.unit_data.route_id = unit.curRoute != null ? unit.curRoute.route_point_mst_id : 0;

        sendData.Send();
    }

    public void SendVoicePacket(PacketVoiceData[] datalist)
    {
        var sendData = new VoicePacket();
        sendData.voice_data = datalist;

        sendData.Send();
    }

    public void SendContinueConfirmPacket() {
        var sendData = new ContinueConfirmPacket();

        sendData.Send();
    }

    public void SendContinuePacket(int cont_id)
    {
        var sendData = new ContinuePacket();

        sendData.continue_id = cont_id;
        // Every continue request is sent with is_continue set to 1.
        sendData.is_continue = 1;

        sendData.Send();
    }

 	//	データの受信
	public void ReceiveSocket() {
		// Handles every response in the list in the order received. Unknown command strings are
		// only logged and skipped.
		NetworkManager netMgr = Singleton<NetworkManager>.GetInstance();

		List<SocketResponse> data = netMgr.GetReceiveData();
        for (int i = 0; i < data.Count; i++)
        {
            switch (data[i].m_cmd)
            {
                // バトルスタートレスポンス
                case "battleStartRes":
                    ReceiveBattleStartRetPacket(data[i]);
                    break;
                // プレイヤークローズレスポンス
                case "playerCloseRes":
                    ReceiveCloseRetPacket(data[i]);
                    break;
                // エラー通知
                case "errorInfoRes":
                    ReceiveErrorRetPacket(data[i]);
                    break;
                // ping応答
                case "pingRes":
                    ReceivePingRetPacket(data[i]);
                    break;
                // クリア描画情報取得
                case "clearRes":
                    ReceiveClearRetPacket(data[i]);
                    break;
                // ユニット配置通知
                case "unitPositionRes":
                    ReceiveUnitSetPacket(data[i]);
                    break;
                // ユニット解除通知
                case "unitReturnRes":
                    ReceiveUnitUnsetPacket(data[i]);
                    break;
                // ユニット移動通知
                case "unitMoveRes":
                    ReceiveUnitMovePacket(data[i]);
                    break;
                // ユニット合体通知
                case "unitUnionRes":
                    ReceiveUnitUnionPacket(data[i]);
                    break;
                // ユニットアクション通知
                case "unitActRes":
                    ReceiveUnitActionPacket(data[i]);
                    break;
                // ルートゴールアクション通知
                case "goalActRes":
                    ReceiveGoalActionPacket(data[i]);
                    break;
                // リアクション通知
                case "unitReactionRes" :
                    ReceiveReactionRetPacket(data[i]);
                    break;
                // ボイス通知
                case "voiceRes":
                    ReceiveVoiceRetPacket(data[i]);
                    break;
                // コンティニューコンファーム通知
                case "continueConfirmRes":
                    ReceiveContinueConfirmPacket(data[i]);
                    break;
                // コンティニュー通知
                case "continueRes":
                    ReceiveContinuePacket(data[i]);
                    break;
                default:
                    Debug.LogWarning("============unknown cmd : " + data[i].m_cmd);
                    break;
            }
        }
    }

    private void ReceiveBattleStartRetPacket(SocketResponse data)
    {
        // A result of 0 means success; any other result is only logged, and the battle is not
        // started here.
        var onRecv = new Action<PacketBase>(ret =>
        {
            var res = ret as BattleStartRetPacket;
            if( res.result == 0 )
            {
                // 初期設定
                var exArea = DataManager.field.GetExArea(DataManager.room.area_mst_id, DataManager.room.quest_mst_id);
                // When the room has a pass value other than -1 and the area has an extra area, the
                // code checks whether the room master's uid is among the returned users. If the
                // master is absent, ReadyBattleButExTicketNopayed runs instead of ReadyBattle, and
                // the early return skips the normal start.
                if( DataManager.room.pass != -1 
                 && exArea != null )
                {
                    bool isAttackPlayer = true;
                    foreach( var uData in res.user_data )
                    {
                        if ( uData.uid == DataManager.room.master_uid )
                            isAttackPlayer = false;
                    }
                    if( isAttackPlayer )
                    {
                        BattleManager.Get().ReadyBattleButExTicketNopayed();
                        return;
                    }
                }
                
                BattleManager.Get().ReadyBattle();
            }
            else
            {
                // 通信エラー表示
                Debug.LogWarning("===========Error(" + res.result + ") : ReceiveBattleStartRetPacket");
            }
            return;
        });

        PacketBase.GetObject(data, typeof(BattleStartRetPacket), onRecv);

    }

    /// <summary>
    /// Removes the closed user's data by room_user_data_id.
    /// </summary>
    private void ReceiveCloseRetPacket(SocketResponse data)
    {
        var onRecv = new Action<PacketBase>(ret =>
        {
            var res = ret as CloseRetPacket;
            PlayerManager.Get().RemoveData(res.room_user_data_id);
            return;
        });

        PacketBase.GetObject(data, typeof(CloseRetPacket), onRecv);

    }

    /// <summary>
    /// Any error notice, whatever its payload, sends the battle to the FieldArea scene.
    /// </summary>
    private void ReceiveErrorRetPacket(SocketResponse data)
    {
        BattleManager.Get().NextScene("FieldArea");
    }

    /// <summary>
    /// Refreshes player data from the user list in the ping reply.
    /// </summary>
    private void ReceivePingRetPacket(SocketResponse data)
    {
        var onRecv = new Action<PacketBase>(ret =>
        {
            var res = ret as PingRetPacket;
            PlayerManager.Get().UpdateData(res.u);
            return;
        });

        PacketBase.GetObject(data, typeof(PingRetPacket), onRecv);

    }

    /// <summary>
    /// Passes the clear reply to EnemyManager to start the next section.
    /// </summary>
    private void ReceiveClearRetPacket(SocketResponse data)
    {
        var onRecv = new Action<PacketBase>(ret =>
        {
            var res = ret as ClearRetPacket;
            EnemyManager.Get().StartNextSection(res);
            return;
        });

        PacketBase.GetObject(data, typeof(ClearRetPacket), onRecv);

    }

    private void ReceiveUnitSetPacket(SocketResponse data)
    {
        // The unit is created only when the server accepted it and the flag can still take a unit.
        // Any other case frees the waiting slot by returning it to InSlotAlive. If the data id
        // belongs to no local slot, the lookup returns null and nothing changes.
        var onRecv = new Action<PacketBase>(ret =>
        {
            var res = ret as UnitSetRetPacket;
            FlagController flag = StageManager.Get().GetFlagController(res.flag_mst_id);
            if (res.result == 0 && flag.CanSet())
            {
                long roomUserDataId = res.unit_data.room_user_data_id;
                int id = res.unit_data.unit_player_mst_id;
                long uniqueId = res.unit_data.unit_player_data_id;
                int hp = res.unit_data.hp;
                int max_hp = res.unit_data.max_hp;
                int grade = res.unit_data.prepro_union_no;
                // The reply's own room, unit and grade values are used. That way the same path
                // builds units placed by any user in the room.
                PlayerManager.Get().CreatePlayer(flag, id, roomUserDataId, uniqueId, hp, max_hp, -1, -1, grade);
            }
            else
            {
                Debug.LogWarning("===========Error(" + res.result + ") : ReceiveUnitSetPacket");
                // 例外処理
                PanelSlotInfo slot = PlayerManager.Get().GetSlotInfoByDataId(res.unit_data.unit_player_data_id); 
                if(slot != null)
                {
                    slot.SetStatus(PanelSlotInfo.eStatus.InSlotAlive, null);
                
                }
            }
            return;
        });

        PacketBase.GetObject(data, typeof(UnitSetRetPacket), onRecv);

    }

    private void ReceiveUnitUnsetPacket(SocketResponse data)
    {
        var onRecv = new Action<PacketBase>(ret =>
        {
            var res = ret as UnitUnsetRetPacket;

            // On failure the flag's current unit is treated as still on the field, and its slot
            // goes back to InField.
            if (res.result == 0)
            {
                FlagController flag = StageManager.Get().GetFlagController(res.flag_mst_id);
                PlayerManager.Get().UnsetPlayer(flag);
            }
            else
            {
                Debug.LogWarning("===========Error(" + res.result + ") : ReceiveUnitUnsetPacket");
                // 例外処理
                FlagController errFlag = StageManager.Get().GetFlagController(res.flag_mst_id);
                if (errFlag != null && errFlag.controller != null)
                {
                    PanelSlotInfo slot = PlayerManager.Get().GetSlotInfoByDataId(errFlag.controller.parameter.dataId);
                    if (slot != null)
                    {
                        slot.SetStatus(PanelSlotInfo.eStatus.InField, null);
                    }
                }
            }
            return;
        });

        PacketBase.GetObject(data, typeof(UnitUnsetRetPacket), onRecv);

    }

    private void ReceiveUnitMovePacket(SocketResponse data)
    {
        var onRecv = new Action<PacketBase>(ret =>
        {
            var res = ret as UnitMoveRetPacket;

            // Success moves whatever unit PlayerManager holds on the source flag to the target
            // flag. Failure restores the source unit's slot to InField.
            if (res.result == 0)
            {
                FlagController fromFlag = StageManager.Get().GetFlagController(res.flag_mst_id);
                FlagController toFlag = StageManager.Get().GetFlagController(res.move_flag_mst_id);
                PlayerManager.Get().MovePlayer(fromFlag, toFlag);
            }
            else
            {
                Debug.LogWarning("===========Error(" + res.result + ") : ReceiveUnitMovePacket");
                // 例外処理
                FlagController errFlag = StageManager.Get().GetFlagController(res.flag_mst_id);
                if (errFlag != null && errFlag.controller != null)
                {
                    PanelSlotInfo slot = PlayerManager.Get().GetSlotInfoByDataId(errFlag.controller.parameter.dataId);
                    if (slot != null)
                    {
                        slot.SetStatus(PanelSlotInfo.eStatus.InField, null);
                    }
                }
            }
            return;
        });

        PacketBase.GetObject(data, typeof(UnitMoveRetPacket), onRecv);

    }

    private void ReceiveUnitUnionPacket(SocketResponse data)
    {
        var onRecv = new Action<PacketBase>(ret =>
        {
            var res = ret as UnitUnionRetPacket;
            // The target is looked up as a player unit by its data id. The merged unit's values
            // all come from the reply, so the merge also works for unions started by other users.
            if (res.result == 0)
            {
                UnitController target_unit = BattleManager.Get().GetUnit(eUnitType.Player, res.target_unit.unit_player_data_id);
                PlayerManager.Get().UnionPlayer(target_unit, res.exec_unit.unit_player_mst_id, res.exec_unit.room_user_data_id, 
                                                res.exec_unit.unit_player_data_id, res.exec_unit.hp, res.exec_unit.max_hp, 
                                                res.exec_unit.prepro_union_no, res.combo);
            }
            else
            {
                Debug.LogWarning("===========Error(" + res.result + ") : ReceiveUnitUnionPacket");
                // 例外処理
                PanelSlotInfo slot = PlayerManager.Get().GetSlotInfoByDataId(res.exec_unit.unit_player_data_id);
                if(slot != null)
                {
                    slot.SetStatus(slot.GetUnitController() != null ? PanelSlotInfo.eStatus.InField : PanelSlotInfo.eStatus.InSlotAlive, 
                                    null);
                }
            }

            return;
        });

        PacketBase.GetObject(data, typeof(UnitUnionRetPacket), onRecv);

    }

    private void ReceiveUnitActionPacket(SocketResponse data)
    {
        // isPlayer tells whether the packet came from this client, according to
        // PlayerManager.IsOwn. Positions and attacker seeds are overwritten only for packets from
        // other clients.
        var onRecv = new Action<PacketBase>(ret =>
        {
            var res = ret as UnitActionRetPacket;

            bool isPlayer = PlayerManager.Get().IsOwn(res.id);

            foreach(var action in res.a)
            {
                UnitController attacker = null;
                UnitController receiver = null;
                eUnitType attackerType = eUnitType.Max;
                // Only Player and Enemy sources name a unit. God, Storm and other source types
                // leave the attacker null.
                if (action.s.t == (int)ePacketCommonUnitType.Player || action.s.t == (int)ePacketCommonUnitType.Enemy)
                {   // 攻撃者
                    attackerType = action.s.t == (int)ePacketCommonUnitType.Player ? eUnitType.Player : eUnitType.Enemy;
                    attacker = BattleManager.Get().GetUnit(attackerType, action.s.d);
                    if(attacker != null)
                    {
                        if(action.s.t == (int)ePacketCommonUnitType.Player && !isPlayer)
                        {   // 自分がアクションを起こした場合は、既に座標は同期しているが、ずれることがあるので位置更新。
                            attacker.SetRoutePosition(action.s.r, action.s.x, action.s.y);
                            attacker.parameter.GetOmniRandom(eUnitParamRandom.CRITICAL).SetIterateSeed(action.s.sc);
                            attacker.parameter.GetOmniRandom(eUnitParamRandom.GUARD).SetIterateSeed(action.s.sg);
                        }
                    }
                }
                // For a unit receiver, hp, action status and both random seeds are always applied.
                // Position is applied only for a player unit that is not being knocked back, and
                // only for packets from another client.
                if (action.d.t == (int)ePacketCommonUnitType.Player || action.d.t == (int)ePacketCommonUnitType.Enemy)
                {   // 防御者
                    eUnitType receiverType = action.d.t == (int)ePacketCommonUnitType.Player ? eUnitType.Player : eUnitType.Enemy;
                    receiver = BattleManager.Get().GetUnit(receiverType, action.d.d);
                    if (receiver != null)
                    {
                        if (receiver.parameter.type == eUnitType.Player && !isPlayer && !receiver.isKnockback())
                        {   // 自分が防御側の場合は、既に座標は同期しているが、ずれることがあるので位置更新。
                            receiver.SetRoutePosition(action.d.r, action.d.x, action.d.y);
                        }
                        receiver.SetRealHp((ePacketActionType)action.k, (ePacketCommonUnitType)action.s.t, action.d.h, attacker);
                        receiver.SetActionStatus(action.p, attacker);
                        receiver.parameter.GetOmniRandom(eUnitParamRandom.CRITICAL).SetIterateSeed(action.d.sc);
                        receiver.parameter.GetOmniRandom(eUnitParamRandom.GUARD).SetIterateSeed(action.d.sg);
                    }
                    else if(action.d.t == (int)ePacketCommonUnitType.Enemy 
                        && action.d.h <= 0)
                    {
                        EnemyManager.Get().CancelGenerate(action.d.d);
                    }
                }
                // A goal bomb passes the Goal type and hp 0 to the attacker itself, then sets the
                // goal hp from the reported destination hp. A missing attacker is logged as an
                // error, and the goal hp is still updated.
                if(action.k == (int)ePacketActionType.GoalBomb)
                {
                    if (attacker != null)
                        attacker.SetRealHp((ePacketActionType)action.k, ePacketCommonUnitType.Goal, 0, attacker);
                    else
                        Debug.LogError("attacker is null");
                    PlayerManager.Get().SetGoalHp(action.d.h);
                }
                // The goal-attack id is the first action parameter plus one, so p must hold at
                // least one value. A boss attacker is knocked back only when the packet came from
                // another client.
                if(action.k == (int)ePacketActionType.GoalAttack)
                {
                    if (attacker != null)
                    {   // 攻撃開始
                        attacker.parameter.curGoalAttackId = action.p[0] + 1;
                        attacker.parameter.StartAttack();
                    }
                    PlayerManager.Get().SetGoalHp(action.d.h);
                    if (!isPlayer && attacker != null && attacker.parameter.enemyInfo != null && attacker.parameter.enemyInfo.IsBoss())
                    {
                        attacker.SetKnockBack(3f, 1.5f, false);
                    }
                }
            }
            // A value of 1 in c asks EnemyManager to finish the section, after every action in the
            // packet has been applied.
            if(res.c == 1)
            {
                EnemyManager.Get().ReqFinishSection();
            }

            return;
        });

        PacketBase.GetObject(data, typeof(UnitActionRetPacket), onRecv);
    }

    private void ReceiveGoalActionPacket(SocketResponse data)
    {
        var onRecv = new Action<PacketBase>(ret =>
        {
            var res = ret as GoalActionRetPacket;
            // Overwrites the goal hp with the server's value.
            PlayerManager.Get().SetGoalHp(res.goal_hp);
            return;
        });

        PacketBase.GetObject(data, typeof(GoalActionRetPacket), onRecv);
    }
    #region アクション
    private void ReceiveReactionRetPacket(SocketResponse data)
    {
        var onRecv = new Action<PacketBase>(ret =>
        {
            var res = ret as UnitReactionRetPacket;

            if (res.result == 0)
            {
                // The enemy is found by bs_enemy_info_mst_id. A reply for an enemy that is not
                // present is ignored.
                UnitController unit = BattleManager.Get().GetUnit(eUnitType.Enemy, res.unit_data.bs_enemy_info_mst_id);

                if (unit != null)
                    unit.reaction.ExecAction(res);
            }
            else
            {
                Debug.LogWarning("===========Error(" + res.result + ") : ReceiveReactionRetPacket");
            }
            return;
        });

        PacketBase.GetObject(data, typeof(UnitReactionRetPacket), onRecv);
    }
    #endregion

    private void ReceiveVoiceRetPacket(SocketResponse data)
    {
        var onRecv = new Action<PacketBase>(ret =>
        {
            var res = ret as VoiceRetPacket;
            // Passes the decoded voice data to InterfaceManager.
            InterfaceManager.Get().ReceiveVoice(res);
            return;
        });

        PacketBase.GetObject(data, typeof(VoiceRetPacket), onRecv);
    }

    private void ReceiveContinueConfirmPacket(SocketResponse data)
    {
        var onRecv = new Action<PacketBase>(ret =>
        {
            var res = ret as ContinueConfirmRetPacket;
            // The continue confirmation is passed to InterfaceManager without inspection here.
            InterfaceManager.Get().ReceiveContinueConfirm(res);
            return;
        });

        PacketBase.GetObject(data, typeof(ContinueConfirmRetPacket), onRecv);
    }

    private void ReceiveContinuePacket(SocketResponse data)
    {
        var onRecv = new Action<PacketBase>(ret =>
        {
            var res = ret as ContinueRetPacket;
            // The continue result is passed to InterfaceManager without inspection here.
            InterfaceManager.Get().ReceiveContinue(res);
            return;
        });

        PacketBase.GetObject(data, typeof(ContinueRetPacket), onRecv);
    }

    /// <summary>
    /// Counts down the seconds until the next action batch may be sent. At zero or below, the next
    /// non-empty queue is sent.
    /// </summary>
    private float actionSendTime = 0f;
    private float goalSendTime = 0f;
    /// <summary>
    /// Both intervals default to one second and are set to zero in Start for offline battles.
    /// </summary>
    private float ActionSendIntervalTime = 1f;
    private float GoalSendIntervalTime = 1f;

    /// <summary>
    /// Queue of actions waiting to be sent, oldest first. UnitActionPacketAdd appends to it, and
    /// Update removes up to 30 at a time.
    /// </summary>
    List<PacketAction> actionList = new List<PacketAction>();
    /// <summary>
    /// One reusable goal packet that collects damage between sends. Its damage is cleared after
    /// each send, while its goal_hp keeps the last value added.
    /// </summary>
    GoalActionPacket goalPacket = new GoalActionPacket();
};
