/// <summary>
/// Five states, 0 to 4, with Enable last; OutOfDate is the default 0.
/// </summary>
public enum eShopSaleState
{
	OutOfDate = 0,
	OutOfEvent = 1,
	LimitOfNum = 2,
	LackOfCrystal = 3,
	Enable = 4,
}
