using Xunit;

/// <summary>The shop job: the footer's Shop lists what the server sells; an item is bought with crystals; the crystal
/// store lists its packs, whose purchase is never paid.</summary>
public class ShopJobTests
{
	// the route to Home of BootJobTests, then the information web view closed
	internal static readonly string[] Home = PlayerRun.ToHome();

	[Fact]
	public void ShopSellsAnItemForCrystalsButNoCrystals()
	{
		using var server = StandInServer.Start();
		string output = PlayerRun.Run(server, [.. Home,
			"click FooterController/Shop OnClickFooter",
			"frames 300",
			"screen",
			// the first visit's guide (drama 1001) ends with a tap on its message
			"click DramaMessageWindow(Clone) OnClick",
			"frames 100",
			"click InMenuObject OnClickShopItem",
			"frames 100",
			"screen",
			"click ShopItemListInfo(Clone) OnClickPlusBtn",
			"click ShopItemListInfo(Clone) ShopItemCallback",
			"frames 60",
			"screen",
			"click CommonDialog(Clone) OnClickOk",
			"frames 100",
			"screen",
			"click CommonDialog(Clone) OnClickOk",
			"frames 60",
			"click ShopItemDialog(Clone) OnClickClose",
			"frames 60",
			"click InMenuObject OnClickBuyCrystal",
			"frames 200",
			"screen",
			"click ShopPurchaseListInfo(Clone)#2 ProductItemCallback",
			"frames 60"]);
		output = output.Replace("\r", "").Replace("\0", "");
		Assert.Contains("m_labelMessage: ここはショップだにゃ！", output);
		Assert.Contains("m_list_grid/ShopItemListInfo(Clone)/m_shop_item_name: スタミナの実", output);
		// two at 5 crystals each: 50 -> 40, spent on the server, which answers the new balance
		Assert.Contains("CommonDialog(Clone)/m_param[1]/m_val: 50 → 40", output);
		Assert.Contains("CommonDialog(Clone)/labelMessage: アイテムを購入しました。", output);
		Assert.Contains("label InMenuObject/m_crystal_num: 40", output);
		// crystals themselves: the store's packs, the second with game_data/sale's 4 more; its purchase is not paid
		const string row = "ShopPurchaseDialog(Clone)/m_list_grid/ShopPurchaseListInfo(Clone)/";
		Assert.Contains(row + "m_product_item_name: クリスタル 5個", output);
		Assert.Contains(row + "m_product_item_name: クリスタル 26個(+4個増量!!)\nlabel InMenuObject/m_dialog_node/" + row + "m_price: ￥600", output);
		Assert.Contains("SystemDialog(Clone)/labelMessage: " + Message.GetMessageDesc(eMessageCode.PurchaseError).message, output);
		Assert.Equal(40, server.User(100000001).crystal);
	}
}
