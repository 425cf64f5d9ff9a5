/// <summary>
/// Its only member takes its numeric value from eItemType.UsedItem.
/// </summary>
public enum ITEM_TYPE
{
	ITEM = (int)eItemType.UsedItem,
}
