public class GachaUIContentTicket : GachaUIContent {
    public UnityEngine.GameObject ticketQuantity;

    /// <summary>
    /// Shows the ticket count the player holds, capped at ten draws per purchase.
    /// </summary>
    public override void SetGachaInfo(GachaInfo gachaInfo) {
        ShowCommonGachaInfo(gachaInfo);
        gachaCountMax = 10;
        UpdateGachaButton();
        UILabel a = ((UnityEngine.Component)ticketQuantity.transform.Find("Quantity")).GetComponent<UILabel>();
        a.text = string.Empty +DataManager.user.GetItemNum(m_gachaInfo.purchase_item.value);
        StartLoadAssetBundle();
    }

    /// <summary>
    /// When the player cannot afford even one draw, the button still offers up to gachaCountMax
    /// draws instead of none.
    /// </summary>
    public override void UpdateGachaButton() {
        gachaEnableCountMax = GetGachaEnableCount();
        if (gachaEnableCountMax == 0) {
            gachaEnableCountMax = gachaCountMax;
        }
        ShowGachaButton();
    }

    public override int GetGachaEnableCount() {
        ItemInfo a = m_gachaInfo.purchase_item;
        // Integer division floors, e.g. 25 tickets at 10 per draw gives 2 draws. A zero num here
        // would throw.
        int b = DataManager.user.GetItemNum(a.value) / a.num;
        if (b > gachaCountMax) {
            b = gachaCountMax;
        }
        return b;
    }

    public override eMessageCode GetConfirmMessage() {
        return eMessageCode.GachaExecConfirm_5;
    }

    public override MessageExDesc GetConfirmItemText(int gachaCount) {
        MessageExDesc a = new MessageExDesc();
        ItemInfo b = m_gachaInfo.purchase_item;
        a.param_1 = DataManager.user.GetItemNum(b.value);
        a.param_3 = b.num * gachaCount;
        // param_2 is the balance left after the draws and can go negative when the cost exceeds
        // the held count.
        a.param_2 = a.param_1 - a.param_3;
        a.param_4 = gachaCount;
        a.itemType = b.type;
        a.itemValue = b.value;
        ItemMstInfo c = DataManager.item.GetItemMstInfo((eItemType)b.type, b.value);
        if (c != null) {
            a.itemName = c.name;
        }
        return a;
    }
}
