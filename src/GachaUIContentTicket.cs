/// <summary>
/// Shows one ticket-priced gacha entry. SetGachaInfo shows the shared gacha info, caps pulls at 10,
/// refreshes the pull button, writes the owned ticket count into the "Quantity" label and starts
/// loading the asset bundle. The button count is how many whole ticket costs the user owns, clamped
/// to the cap, and the confirm text reports owned, spent and remaining tickets.
/// </summary>
public class GachaUIContentTicket : GachaUIContent {
    public UnityEngine.GameObject ticketQuantity;

    public override void SetGachaInfo(GachaInfo gachaInfo) {
        ShowCommonGachaInfo(gachaInfo);
        // Must be set before UpdateGachaButton, because GetGachaEnableCount clamps against this
        // cap.
        gachaCountMax = 10;
        UpdateGachaButton();
        UILabel quantityLabel = ((UnityEngine.Component)ticketQuantity.transform.Find("Quantity")).GetComponent<UILabel>();
        quantityLabel.text = string.Empty +DataManager.user.GetItemNum(m_gachaInfo.purchase_item.value);
        StartLoadAssetBundle();
    }

    public override void UpdateGachaButton() {
        gachaEnableCountMax = GetGachaEnableCount();
        if (gachaEnableCountMax == 0) {
            gachaEnableCountMax = gachaCountMax;
        }
        ShowGachaButton();
    }

    public override int GetGachaEnableCount() {
        ItemInfo purchaseItem = m_gachaInfo.purchase_item;
        // Integer division drops partial pulls: 25 tickets at 3 per pull gives 8, and 40 tickets
        // at 3 gives 13, which is clamped to 10.
        int enableCount = DataManager.user.GetItemNum(purchaseItem.value) / purchaseItem.num;
        if (enableCount > gachaCountMax) {
            enableCount = gachaCountMax;
        }
        return enableCount;
    }

    public override eMessageCode GetConfirmMessage() {
        return eMessageCode.GachaExecConfirm_5;
    }

    public override MessageExDesc GetConfirmItemText(int gachaCount) {
        MessageExDesc messageExDesc = new MessageExDesc();
        ItemInfo purchaseItem = m_gachaInfo.purchase_item;
        messageExDesc.param_1 = DataManager.user.GetItemNum(purchaseItem.value);
        messageExDesc.param_3 = purchaseItem.num * gachaCount;
        // Remaining is owned minus spent: owning 12 with a cost of 3 per pull and 2 pulls gives
        // param_3 = 6 and param_2 = 6.
        messageExDesc.param_2 = messageExDesc.param_1 - messageExDesc.param_3;
        messageExDesc.param_4 = gachaCount;
        messageExDesc.itemType = purchaseItem.type;
        messageExDesc.itemValue = purchaseItem.value;
        ItemMstInfo itemMstInfo = DataManager.item.GetItemMstInfo((eItemType)purchaseItem.type, purchaseItem.value);
        // When no master entry is found, itemName keeps whatever MessageExDesc set it to.
        if (itemMstInfo != null) {
            messageExDesc.itemName = itemMstInfo.name;
        }
        return messageExDesc;
    }
}
