/*
 * Kizuna tab view that shows the given entries in order, using the Kizuna content prefab.
 */
using System.Collections.Generic;

public class GachaUIViewKizuna : GachaUIView {
    private const string ITEM_PREFAB_PATH = "2D/Prefab/Gacha/GachaUIContentKizuna";

    public override void ShowGachaUIContent(List<GachaInfo> gachaInfoList) {
        AttachGachaUIContent(ITEM_PREFAB_PATH, gachaInfoList);
    }
}
