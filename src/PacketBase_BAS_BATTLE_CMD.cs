using System;

public class ClearPacket : PacketBase
{
    public int bs_no = 0;

    public PacketClearMyPoint[] unit_rank = null;
    
    public ClearPacket() : base()
    {
        cmdKey = "clearReq";
    }
}

public class ClearRetPacket : PacketBase
{
    public int bs_no = 0;
    public int is_quest_clear = 0;
    public int room_user_num = 0;

    public PacketClearTopRankData top_attack_rank = null;
    public PacketClearTopRankData top_support_rank = null;
    public PacketClearMyRankData my_attack = null;
    public PacketClearMyRankData my_support = null;
    public ClearRetPacket() : base()
    {
        cmdKey = "clearRes";
    }
}

#if true

public class UnitSetPacket : PacketBase{
    public int flag_mst_id = 0;
    public PacketUnitData unit_data = new PacketUnitData();
    public UnitSetPacket() : base(){
        cmdKey = "unitPositionReq";
    }
}

public class UnitSetRetPacket : PacketBase{
    public long room_user_data_id = 0;
    public int room_user_no = 0;
    public int uid = 0;
    public int flag_mst_id = 0;
    public int result = 0;
    public PacketUnitData unit_data = new PacketUnitData();
    public UnitSetRetPacket() : base(){
        cmdKey = "unitPositionRes";
    }
}

public class UnitUnsetPacket : PacketBase{
    public int flag_mst_id = 0;
    public PacketUnitData unit_data = new PacketUnitData();
    public UnitUnsetPacket() : base(){
        cmdKey = "unitReturnReq";
    }
}

public class UnitUnsetRetPacket : PacketBase{
    public int uid = 0;
    public long room_user_data_id = 0;
    public int flag_mst_id = 0;
    public int result = 0;
    public PacketUnitData unit_data = new PacketUnitData();
    public UnitUnsetRetPacket() : base(){
        cmdKey = "unitReturnRes";
    }
}

public class UnitMovePacket : PacketBase{
    public int flag_mst_id = 0;
    public int move_flag_mst_id = 0;
    public PacketUnitData unit_data = new PacketUnitData();
    public UnitMovePacket() : base(){
        cmdKey = "unitMoveReq";
    }
}

public class UnitMoveRetPacket : PacketBase{
    public int flag_mst_id = 0;
    public int move_flag_mst_id = 0; 
    public int result = 0;
    public UnitMoveRetPacket() : base(){
        cmdKey = "unitMoveRes";
    }
}

#endif

public class UnitUnionPacket : PacketBase{
    public int flag_mst_id = 0; // 置かれている複製体のマスタID
    public int combo = 0; // 何コンボ目の情報か
    public PacketUnitData target_unit = new PacketUnitData(); // ここには味方複製体情報が入る
    public PacketUnitData exec_unit = new PacketUnitData(); // ここには味方複製体情報が入る
    public UnitUnionPacket() : base(){
        cmdKey = "unitUnionReq";
    }
}

public class UnitUnionRetPacket : PacketBase{
    public int flag_mst_id = 0;
    public int combo = 0; // リクエストと同じものを、この情報に戻す
    public int result = 0;
    public PacketUnitData target_unit = new PacketUnitData(); // ここには味方複製体情報が入る
    public PacketUnitData exec_unit = new PacketUnitData(); // ここには味方複製体情報が入る
    public UnitUnionRetPacket() : base(){
        cmdKey = "unitUnionRes";
    }
}

public class UnitReactionPacket : PacketBase{
    // ここには敵複製体情報が入る
    public int bs_no = 0;
    public int reaction_mst_id = 0;
    public PacketEnemyUnitData unit_data = new PacketEnemyUnitData();
    public UnitReactionPacket() : base(){
        cmdKey = "unitReactionReq";
    }
};

public class UnitReactionRetPacket : PacketBase{
    // ここには敵複製体情報が入る
    public int reaction_mst_id = 0;
    public int result = 0;
    public PacketEnemyUnitData unit_data = new PacketEnemyUnitData();
    public UnitReactionRetPacket() : base(){
        cmdKey = "unitReactionRes";
    }
};

// ユニット情報・送信用
public class UnitActionPacket : PacketBase{
    public int b = 0;
    public PacketAction []a = null;
    public UnitActionPacket() : base(){
        cmdKey = "unitActReq";
    }
    public void Add(PacketAction action)
    {
        if (a == null)
        {
            a = new PacketAction [1];
            a[0] = action;
        }
        else
        {
            PacketAction []work = a;
            a = new PacketAction [a.Length + 1];
            Array.Copy( work, a, work.Length );
            a[work.Length] = action;
        }
    }
}

// ユニット情報・受信用
public class UnitActionRetPacket : PacketBase{
    public PacketAction []a = new PacketAction [0];
    public int b = 0;
    public int c = 0;
    public long id = 0;
    public int no = 0;
    public int uid = 0;

    public UnitActionRetPacket() : base(){
        cmdKey = "unitActRes";
    }
}

public class GoalActionPacket : PacketBase{
    public int damage = 0; // ゴールが受けたダメージ量
    public int goal_hp = 0; // ゴールの残りHP

    public GoalActionPacket() : base()
    {
        cmdKey = "goalActReq";
    }
}

public class GoalActionRetPacket : PacketBase
{
    public int goal_hp = 0; // ゴールの残りHP

    public GoalActionRetPacket() : base()
    {
        cmdKey = "goalActRes";
    }
}

public class VoicePacket : PacketBase{
    public PacketVoiceData[] voice_data = null;
    public VoicePacket() : base(){
        cmdKey = "voiceReq";
    }
}

public class VoiceRetPacket : PacketBase{
    public long room_user_data_id = 0;
    public int room_user_no = 0;
    public int uid = 0;
    public PacketVoiceData[] voice_data = null;
    public VoiceRetPacket() : base(){
        cmdKey = "voiceRes";
    }
}
