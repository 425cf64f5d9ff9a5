/// <summary>
/// Play and clear counts of a quest, unset as MinValue.
/// </summary>
public class ClearDetailInfo {
	public int play_count = int.MinValue;	
	public int clear_count = int.MinValue;
}
