// データ受信用パケット構造体をここに置いておく

public class PacketUserData{
    /// <summary>
    /// Room users are identified both by a long record id and by an int number; the packet types
    /// below repeat this pair to tie units and flags to a user.
    /// </summary>
    public long room_user_data_id = 0;
    public int room_user_no = 0;
    public int uid = 0;
    public string name = string.Empty;
    /// <summary>
    /// hp and max_hp default to 100 and level to 1 when left unset.
    /// </summary>
    public int hp = 100;
    public int max_hp = 100;
    public int level = 1;
}

public class PacketUserStatus{
    public long id = 0;
    public int no = 0;
    public int s = 0; // status
}

public class PacketFlagData{
    public int flag_mst_id = 0;
    public long unit_player_data_id = 0;
    public int unit_player_mst_id = 0;
    public int hp = 0;
    public int max_hp = 0;
    public int attack = 0;
    public int defense = 0;
    public long room_user_data_id = 0;
    public int room_user_no = 0;
}

public class PacketUnitData{
    public int unit_player_mst_id = 0;
    public long unit_player_data_id = 0;
    public int hp = 0;
    public int max_hp = 0;
    public int unit_unionskill_mst_id = 0;
    public int uid = 0;
    public int room_user_no = 0;
    public long room_user_data_id = 0;
    public int prepro_union_no = 0;
}

public class PacketEnemyUnitData{
    public int unit_enemy_mst_id = 0;
    public long bs_enemy_info_mst_id = 0;
    public float pos_x = 0;
    public float pos_y = 0;
    public int route_id = 0;
}

public class PacketCommonUnitData{
    /// <summary>
    /// t has no initializer, so it starts at 0 through the C# field default.
    /// </summary>
    public int t; // コマンドフラグ
    // Createの場合はエネミーマスターIDを指定
    public int m = 0; // mst_id
    // Changeの場合はエネミーIDを指定
    public long d = 0; // id
    // Changeのときにのみ座標指定
    public float x = 0; // position_x
    public float y = 0; // position_y
    public int r = 0; // Roomno
    public int f = 0; // 向き
    public int a = 0; // アクション
    public int h = 0; // ヒットポイント
    // Createのときに必要で、表示の向きとゲージのフラグを含む
    public int sc = 1; // Createの時に、0なら向きを、1なら左、2なら右（表向き）.
    public int sg = 1; // Createの時にゲージ表示を行うかどうか. 0 = 表示なし, 1 = 表示あり
}

public class PacketAction{
    public int k = 1; // アクション情報のカウンタ
    public int h = 0; // 移動が発生する場合は、5秒後か10秒後か
    public int[] p = null; // 移動が発生するときに、どこを通過するlist
    /// <summary>
    /// s and d are allocated in their field initializers, so a new PacketAction can be filled
    /// directly, while p stays null until assigned.
    /// </summary>
    public PacketCommonUnitData s = new PacketCommonUnitData(); // source
    public PacketCommonUnitData d = new PacketCommonUnitData(); // destination
}

public class PacketVoiceData{
    public long room_user_data_id = 0;
    public float pos_x = 0;
    public float pos_y = 0;
    public float pos_z = 0;
    public string text = "hoge";
}

public class PacketContinueUserData{
    public long room_user_data_id = 0;
    public int room_user_no = 0;
    public int uid = 0;
    /// <summary>
    /// name defaults to null here, unlike PacketUserData.name, which defaults to an empty string,
    /// so readers must allow for null.
    /// </summary>
    public string name = null;
    public int is_continue = 0;
}

public class PacketClearMyPoint
{
    /// <summary>
    /// Player unit data ids are long, while rank, points and room numbers are int, matching the
    /// other packet classes.
    /// </summary>
    public long unit_player_data_id = 0;
    public int attack_point = 0;
    public int support_point = 0;
}

public class PacketClearTopRankData
{
    public int room_user_no = 0;
    public long unit_player_data_id = 0;
}

public class PacketClearMyRankData
{

    public long unit_player_data_id = 0;
    public int rank = 0;
}
