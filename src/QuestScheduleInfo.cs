/// <summary>
/// Schedule row for one quest. start_time and end_time bound the whole period in Unix seconds, and
/// repeat_type 0 to 5 with param and the repeat times picks the recurring window that daField
/// evaluates.
/// </summary>
public class QuestScheduleInfo
{
	// quest_mst_id.
	public int quest_mst_id = int.MinValue;

	// schedule_no.
	public int schedule_no = int.MinValue;

	// repeat_type.
	public int repeat_type = int.MinValue;

	// param.
	public int param = int.MinValue;

	// start_repeat_time.
	public long start_repeat_time = long.MinValue;

	// end_repeat_time.
	public long end_repeat_time = long.MinValue;

	// start_time.
	public long start_time = long.MinValue;

	// end_time.
	public long end_time = long.MinValue;
}
