/// <summary>
/// Per-area clear state with its quest clear records and drama flag.
/// </summary>
public class AreaClearInfo {
	public int area_mst_id = int.MinValue;
	public QuestClearInfo[] quest_info;
	public bool is_drama_play;	
}
