/*
 * Orb tab view that shows the given entries in order, using the Orb content prefab.
 */
using System.Collections.Generic;

public class GachaUIViewOrb : GachaUIView {
    private const string ITEM_PREFAB_PATH = "2D/Prefab/Gacha/GachaUIContentOrb";

    public override void ShowGachaUIContent(List<GachaInfo> gachaInfoList) {
        AttachGachaUIContent(ITEM_PREFAB_PATH, gachaInfoList);
    }
}
