/// <summary>
/// Pairs an area_mst_id with its saved difficulty mode. daLocalSave keeps an array of these, one
/// per area.
/// </summary>
public class QuestMode
{
	public eQuestDifficultMode mode;
	public int area_mst_id = int.MinValue;
}
