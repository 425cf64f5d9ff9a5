// ショップのアイテムを押した時: 購入するアイテムと個数
public delegate void ShopItemDelagate(UserBuyItemInfo select_info);
