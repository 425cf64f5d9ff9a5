/// <summary>
/// Item kinds 1 to 6; CRYSTAL and ITEM are aliases of Crystal and UsedItem.
/// </summary>
public enum eItemType
{
	VirtualMoney = 1,
	GachaPoint = 2,
	Crystal = 3,
	UsedItem = 4,
	Emblem = 5,
	Unit = 6,
	CRYSTAL = Crystal,
	ITEM = UsedItem,
}
