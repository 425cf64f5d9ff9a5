/*
 * Run as a coroutine, it loads the reward item prefab from Resources without blocking, adds a copy
 * named after `no` to the grid on the grid's layer, keeps its info component and re-lays out the
 * grid.
 */
using UnityEngine;
using System.Collections;

public class AsyncCreater : MonoBehaviour
{
    public StageRewardItemInfo StageRewardItem { get; private set; }

    public IEnumerator CreateAsync(int no, UIGrid grid)
    {
        var request = Resources.LoadAsync("2D/Prefab/FieldStage/StageRewardItem");
        while(!request.isDone) yield return 0;
        GameObject reward_item = request.asset as GameObject;
        reward_item = NGUITools.AddChild(grid.gameObject, reward_item);
        reward_item.name = no.ToString();
        WidgetUtil.Set.Layer(reward_item.transform, grid.gameObject.layer);
        var info = reward_item.GetComponent<StageRewardItemInfo>();
        info.SetCreater(this);
        StageRewardItem = info;
        // Runs after the child is added so that the grid's layout includes the new item.
        grid.Reposition();
    }
}
