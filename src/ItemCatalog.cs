/*
 * Builds the screen that lists owned items. Create instantiates the prefab under a parent and
 * hands it the dialog nodes. Start sets the title and background, waits for any scene change to
 * finish, then SettingItemList fills the grid. The list is rebuilt from scratch each time: after
 * the shop dialog and when a row reports a used item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemCatalog : MonoBehaviour
{
    [SerializeField]
    private UIGrid m_list_grid = null;

    [SerializeField]
    private UITexture m_bg = null;

    [SerializeField]
    private UILabel m_Text = null;

    [SerializeField]
    private CommonReturn m_ReturnObj = null;

    private GameObject m_dialogNode;
    private GameObject m_dialogShop;
    public static ItemCatalog Create(GameObject parent, GameObject dialogNode, GameObject dialogShop)
    {
        GameObject go = Resources.Load("2D/Prefab/Menu/ItemCatalog") as GameObject;
        go = NGUITools.AddChild(parent, go);
        ItemCatalog ic = go.GetComponent<ItemCatalog>();
        ic.m_dialogNode = dialogNode;
        ic.m_dialogShop = dialogShop;
        return ic;
    }
    private IEnumerator Start()
    {
        m_Text.text = string.Empty;

        CommonUtil.SetCommonBg(m_bg);

        m_ReturnObj.SetText(SceneDefine.GetSceneTitle(global::SceneDefine.sceneTable.ItemCatalog));
        m_ReturnObj.SetAnimation(true);

        // Polls once per frame until SceneManager reports no scene change in progress.
        while (Singleton<SceneManager>.GetInstance().isChangeScene)
        {
            yield return (0);
        }

        // リスト表示.
        SettingItemList();
        yield break;
    }

    public void SettingItemList()
    {
        WidgetUtil.Destroy.Children(m_list_grid.gameObject);
        // The empty-list message is set first and cleared when a row is added, so it stays only
        // when every item is skipped.
        m_Text.text = "アイテムがありません";

        int list_num = 0;
        // 所持アイテムを全部表示.
        foreach (daItem.UsedItemMstInfo info in DataManager.item.item_info)
        {
            int num = DataManager.user.GetItemNum(info.item_mst_id);
            // Zero-count items are kept only if their effect type shows a remaining time. Even
            // then, the next check drops them unless CheckEnableUsedItemTypeAndValue accepts them.
            if (num <= 0 && !daItem.IsShowEffectTimeItemType((eItemEffectType)info.effect_type))
            {
                // 0個以下で時間表示しないのは表示しない。
                continue;
            }

            bool enable = daItem.CheckEnableUsedItemTypeAndValue((eItemEffectType)info.effect_type, info.effect_value);
            if (!enable && num <= 0)
            {
                // 使えない。
                continue;
            }

            ItemCatalogListInfo il = ItemCatalogListInfo.Create(m_list_grid.gameObject, m_dialogNode);
            ItemInfo itemInfo = daItem.CreateItemInfo(info.CreateMstInfo());
            // list_num is the row index, which staggers each row's appear animation.
            il.SetItemListInfo(itemInfo, num, list_num);
            il.ItemCatalog = this;
            list_num++;
            m_Text.text = string.Empty;
        }

        m_list_grid.Reposition();
    }

    private void OnClickBuyItem()
    {
        SoundManager soundMgr = Singleton<SoundManager>.GetInstance();
        soundMgr.PlaySE(eSound.BUTTON_1);

        // Passing SettingItemList as the callback lets the list refresh after the shop dialog.
        Shop.CreateShopItemDialog(m_dialogNode, m_dialogShop, SettingItemList);
    }
}
