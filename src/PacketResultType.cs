/// <summary>
/// Packet result codes; only SUCCEED, value zero, exists.
/// </summary>
public enum PacketResultType
{
	SUCCEED = 0,
}
