/// <summary>
/// Pairs a deck array with a last-used deck id for snapshot comparison.
/// </summary>
public class DeckTmpInfo : ObjectUtil<DeckTmpInfo>
{
	public DeckDataInfo[] deck_info;
	public int last_deck_data_id;
}
