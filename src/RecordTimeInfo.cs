/// <summary>
/// Record time for a quest.
/// </summary>
public class RecordTimeInfo {
	public int quest_mst_id = int.MinValue;
	public float record_time = float.MinValue;
}
