/*
 * Base for the gacha tab views. Each subclass implements ShowGachaUIContent, usually by calling
 * AttachGachaUIContent with its own prefab path. That method empties the "Grid" child, adds one
 * prefab instance per entry in list order, passes each instance its GachaInfo, lays out the grid
 * again and releases the draggable panel's press.
 */
using System.Collections.Generic;

public abstract class GachaUIView : UnityEngine.MonoBehaviour {
    public abstract void ShowGachaUIContent(List<GachaInfo> gachaInfoList);

    public void AttachGachaUIContent(string prefabPath, List<GachaInfo> gachaInfoList) {
        UnityEngine.GameObject gameObject = ((UnityEngine.Component)base.transform.Find("Grid")).gameObject;
        UIGrid component = gameObject.GetComponent<UIGrid>();
        // The child count is read once before the loop, and the first child is taken on each pass.
        for (int i = gameObject.transform.childCount, count = 0; count < i; count++) {
            UnityEngine.Transform child = gameObject.transform.GetChild(0);
            NGUITools.Destroy(((UnityEngine.Component)child).gameObject);
        }
        UnityEngine.GameObject prefab = Resources.Load(prefabPath) as UnityEngine.GameObject;
        for (int j = 0; j < gachaInfoList.Count; j++) {
            UnityEngine.GameObject gameObject2 = NGUITools.AddChild(gameObject, prefab);
            GachaUIContent component2 = gameObject2.GetComponent<GachaUIContent>();
            component2.SetGachaInfo(gachaInfoList[j]);
        }
        // Runs after all instances are added so that the grid lays out the complete new set.
        component.Reposition();
        base.GetComponent<UIDraggablePanel>().Press(false);
    }
}
