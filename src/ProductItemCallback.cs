// 課金商品を押した時: 購入確認に渡す内容
public delegate void ProductItemCallback(PurchaseConfirmInfo confirm_info);
