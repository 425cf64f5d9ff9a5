/// <summary>
/// Request and response messages for battle start, continue confirmation, the continue choice,
/// ping, errors and player close. Each derives from PacketBase, and its constructor does nothing
/// but set cmdKey to a command name. Requests end in Req and responses in Res, and matching pairs
/// share a stem, such as battleStartReq and battleStartRes. Several replies carry an int result,
/// and user lists use the shared packet data arrays, which stay null until filled. ErrorRetPacket
/// and CloseRetPacket have no request class here.
/// </summary>
public class BattleStartPacket : PacketBase
{
    public BattleStartPacket() : base()
    {
        cmdKey = "battleStartReq";
    }
}
public class BattleStartRetPacket : PacketBase
{
    public int result = 0;
    public PacketUserData[] user_data = null;
    public BattleStartRetPacket() : base()
    {
        cmdKey = "battleStartRes";
    }
}
public class ContinueConfirmPacket : PacketBase
{
    public ContinueConfirmPacket() : base()
    {
        cmdKey = "continueConfirmReq";
    }
}
public class ContinueConfirmRetPacket : PacketBase
{
    public int result = 0;
    public PacketContinueUserData continue_user_data = null;
    public ContinueConfirmRetPacket() : base()
    {
        cmdKey = "continueConfirmRes";
    }
}
public class ContinuePacket : PacketBase
{
    public int is_continue = 0;
    public int continue_id = 0;
    public ContinuePacket() : base()
    {
        cmdKey = "continueReq";
    }
}
public class ContinueRetPacket : PacketBase
{
    public int result = 0;
    // 順番は mst_no
    public int battle_start = 0;
    public int continue_uid = 0;
    public PacketContinueUserData[] user_data = null;
    public ContinueRetPacket() : base()
    {
        cmdKey = "continueRes";
    }
}

public class PingPacket : PacketBase
{
    public int s = 0; // state = status
    public PingPacket() : base()
    {
        cmdKey = "pingReq";
    }
}
public class PingRetPacket : PacketBase
{
    public PacketUserStatus[] u = null;
    public PingRetPacket() : base()
    {
        cmdKey = "pingRes";
    }
}
public class ErrorRetPacket : PacketBase
{
    public int err_code = 0;
    public ErrorRetPacket() : base()
    {
        cmdKey = "errorInfoRes";
    }
}
public class CloseRetPacket : PacketBase
{
    public long room_user_data_id = 0;
    public int uid = 0;
    public CloseRetPacket() : base()
    {
        cmdKey = "playerCloseRes";
    }
}
