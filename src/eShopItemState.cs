public enum eShopItemState
{
	Cancel = 0,
	BuyCrystal = 1,
	// Shop's callers tell only BuyItem from the rest: a close by × ends the item shop as a purchase does
	// (the display updated), and BuyCrystal alone opens the crystal store.
	BuyItem = Cancel,
}
