/*
 * Ticket tab view that puts first the entries whose purchase item the user holds at least one of.
 * Each group keeps its incoming order, and the result is built from the ticket prefab.
 */
using System.Collections.Generic;

public class GachaUIViewTicket : GachaUIView {
    private const string ITEM_PREFAB_PATH = "2D/Prefab/Gacha/GachaUIContentTicket";

    public override void ShowGachaUIContent(List<GachaInfo> gachaInfoList) {
        List<GachaInfo> list = new List<GachaInfo>();
        List<GachaInfo> list2 = new List<GachaInfo>();
        foreach (GachaInfo info in gachaInfoList) {
            int num = DataManager.user.GetItemNum(info.purchase_item.value);
            if (num > 0) {
                list.Add(info);
            } else {
                list2.Add(info);
            }
        }
        // For example, [A with 0 held, B with 3, C with 1] becomes [B, C, A].
        list.AddRange(list2);
        gachaInfoList = list;
        AttachGachaUIContent(ITEM_PREFAB_PATH, gachaInfoList);
    }
}
