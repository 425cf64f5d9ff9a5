/// <summary>
/// Each member is cast from an eItemType value, so the two enums share numbers.
/// </summary>
public enum eItemTypes
{
	CRYSTAL = (int)eItemType.Crystal,
	ITEM = (int)eItemType.UsedItem,
	OWN_UNIT_MAX = (int)eItemType.Unit,
	UNIT_FRIENDSHIP = (int)eItemType.GachaPoint,
}
