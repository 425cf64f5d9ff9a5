public enum eShopItemState
{
	Cancel = 0,
	BuyCrystal = 1,
	BuyItem = 2,
}
