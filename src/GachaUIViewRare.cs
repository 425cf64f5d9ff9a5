/*
 * Rare tab view that shows the given entries in order, using the Rare content prefab.
 */
using System.Collections.Generic;

public class GachaUIViewRare : GachaUIView {
    private const string ITEM_PREFAB_PATH = "2D/Prefab/Gacha/GachaUIContentRare";

    public override void ShowGachaUIContent(List<GachaInfo> gachaInfoList) {
        AttachGachaUIContent(ITEM_PREFAB_PATH, gachaInfoList);
    }
}
