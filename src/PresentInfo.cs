/// <summary>
/// A present: id, item, comment text and date.
/// </summary>
public class PresentInfo {
	public int present_data_id = int.MinValue;
	public ItemInfo item_info;
	public string comment;
	public long date = long.MinValue;
}
