/// <summary>
/// ワーカースレッドの種類. 種類ごとに1本 (ThreadManager).
/// </summary>
public enum eThreadType
{
	HttpDataParser = 0,
	PacketDataParser,
	ResourceLoad,
	ResourceSave,
}
