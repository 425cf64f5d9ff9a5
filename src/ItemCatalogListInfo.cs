/*
 * Drives one row of the item list. Create instantiates the row prefab at zero scale.
 * SetItemListInfo fills in the name, text, count and icon, delays the row's scale tween by its
 * index, shows any running effect timer, and makes the use button tappable only for a positive
 * count. Tapping use builds a confirmation text from the effect type and from effects already
 * running. A confirmed use sends one item to the server, shows success or failure, and asks the
 * owning ItemCatalog to rebuild its list.
 */
using UnityEngine;

public class ItemCatalogListInfo : MonoBehaviour
{
    public UILabel m_item_name = null;
    public UILabel m_item_text = null;
    public UILabel m_item_num = null;

    [SerializeField]
    private ItemIconController m_ItemIcon = null;

    [Header("userBtn")]
    [SerializeField] private GameObject m_useButton;

    [SerializeField] private UISprite m_sprUseBtn;

    [Header("EffectTime")]
    [SerializeField] private GameObject m_effectTime;
    [SerializeField] private UILabel m_lblEeffectTime;

    public GameObject dialogNode;

    /// <summary>
    /// Set by ItemCatalog after creation. When it is null, reqUseItem skips the list refresh.
    /// </summary>
    public ItemCatalog ItemCatalog { get; set; }

    public static ItemCatalogListInfo Create(GameObject parent, GameObject _dialogNode)
    {
        GameObject go = Resources.Load("2D/Prefab/UserMenu/ItemListInfo") as GameObject;
        go = NGUITools.AddChild(parent, go);
        WidgetUtil.Set.Layer(go.transform, parent.layer);
        // Starts at zero scale, so the row stays invisible until its TweenScale grows it.
        go.transform.localScale = Vector3.zero;

        ItemCatalogListInfo list = go.GetComponent<ItemCatalogListInfo>();
        list.dialogNode = _dialogNode;

        return list;
    }

    public ItemInfo itemInfo = null;
    public ItemMstInfo itemMstInfo = null;
    public void SetItemListInfo(ItemInfo itemInfo, int item_num, int index)
    {
        // A null itemInfo leaves the row's labels and fields as the prefab had them.
        if (itemInfo == null)
        {
            Debug.LogWarning("itemInfo is null");
            return;
        }
        this.itemInfo = itemInfo;
        itemMstInfo = DataManager.item.GetItemMstInfo((eItemType)itemInfo.type, itemInfo.value);
        m_item_name.text = itemMstInfo.name;
        m_item_text.text = itemMstInfo.description;
        m_item_num.text = item_num.ToString();

        m_ItemIcon.UpdateIcon(itemInfo);

        // スケール変更
        TweenScale ts = GetComponent<TweenScale>();
        // Each row waits 0.05 s longer than the one before, so the row at index 3 starts 0.15 s
        // after the base delay.
        ts.delay += (index * 0.05f);

        // 効果時間中はボタン使用できない
        ItemEffectInfo info = DataManager.user.GetItemEffectInfo((eItemEffectType)itemMstInfo.effect_type, itemMstInfo.effect_value);
        bool isEffectTime = false;
        if (info != null)
        {
            // The timer shows only while the effect has time left and its type is one that
            // displays remaining time.
            isEffectTime = CommonUtil.EnableRemainTime(info.end_time) && daItem.IsShowEffectTimeItemType((eItemEffectType)info.effect_type);
            if (isEffectTime)
            {
                m_lblEeffectTime.text = CommonUtil.GetRemainTimeString(info.end_time);
            }
        }

        m_effectTime.SetActive(isEffectTime);

        // Whether the button shows depends on the effect type alone. Whether it can be tapped is
        // decided below by the count.
        m_useButton.SetActive(daItem.CheckUsedItemType((eItemEffectType)itemMstInfo.effect_type));

        // A zero-count row of a usable type still shows the button, but greys it out and disables
        // its collider.
        bool enable = item_num > 0;
        m_sprUseBtn.spriteName = enable ? "nom56_bt1" : "nom56_bt_noactive";
        BoxCollider col = m_useButton.GetComponent<BoxCollider>();
        col.enabled = enable;
    }

    private void OnClickUse(GameObject go)
    {
        useItem(itemMstInfo);
    }

    private void useItem(ItemMstInfo itemMst)
    {
        MessageExDesc desc = new MessageExDesc();
        bool isUse = true;
        // Special-pass and stamina items show current and maximum counts. Other types are checked
        // against running effects of the same type.
        if (itemMst.effect_type == (int)eItemEffectType.SPECIAL_PASS)
        {
            desc.param_7 = string.Format("{0}を使用しますか？<br><br>(現在の所持許可証数  {1}/{2})", itemMst.name, DataManager.user.GetExTicketInfo().m_ex_ticket, DataManager.user.GetExTicketInfo().ExTicketMax);
        }
        else if (itemMst.effect_type == (int)eItemEffectType.STAMINA)
        {
            desc.param_7 = string.Format("{0}を使用しますか？<br><br>(現在のスタミナ  {1}/{2})", itemMst.name, DataManager.user.GetStaminaInfo().m_stamina, DataManager.user.GetStaminaInfo().m_stamina_max);
        }
        else
        {
            desc.param_7 = string.Format("{0}\nを使用しますか？<br>", itemMst.name);

            // 他に有効のアイテムがある。
            if (DataManager.user.used_item_effect_info != null)
            {
                foreach (ItemEffectInfo effect_info in DataManager.user.used_item_effect_info)
                {
                    if (!effect_info.IsEffect())
                    {
                        continue;
                    }
                    if (effect_info.effect_type == itemMst.effect_type)
                    {
                        // A stronger item adds a warning that the running effect will be lost. For
                        // example, value 3 against a running 2 adds the warning, and equal values
                        // add nothing.
                        if (itemMst.effect_value > effect_info.effect_value)
                        {
                            string itemEffectTypeName = daItem.getItemEffectTypeName((eItemEffectType)itemMst.effect_type);
                            if (!string.IsNullOrEmpty(itemEffectTypeName))
                            {
                                desc.param_7 = string.Format("現在使用している、\n{0}の効果\nは消えてしまいますが、それでも\n", itemEffectTypeName) + desc.param_7;
                            }
                        }
                        else if (itemMst.effect_value < effect_info.effect_value)
                        {
                            string itemEffectTypeName = daItem.getItemEffectTypeName((eItemEffectType)itemMst.effect_type);
                            if (!string.IsNullOrEmpty(itemEffectTypeName))
                            {
                                desc.param_7 = string.Format("効果の高いアイテムを使用中のため\nこのアイテムは使用できません", itemEffectTypeName);

                                desc.param_1 = 1;
                                // With isUse false, confirming the dialog below sends no request.
                                isUse = false;
                            }
                        }
                    }
                }
            }
        }

        // The request is sent only when the dialog returns true and isUse still holds. It always
        // uses this row's itemInfo and a count of one.
        MessageHandle.Handle(eMessageCode.UseItemConfirm, (bool result) =>
        {
            if (result && isUse)
            {
                // 使う
                reqUseItem(this.itemInfo, 1);
            }
        }, desc, dialogNode);
    }

    /// <summary>
    /// Builds the request from the effect type looked up in master data and from the item's type
    /// and value, plus the given count.
    /// </summary>
    private void reqUseItem(ItemInfo info, int num)
    {
        HttpUseItemReq req = new HttpUseItemReq();

        ItemMstInfo itemmst = DataManager.item.GetItemMstInfo((eItemType)info.type, info.value);

        req.item_effect_type = (eItemEffectType)itemmst.effect_type;
        req.item_info.type = info.type;
        req.item_info.value = info.value;
        req.item_info.num = num;

        MessageExDesc desc = new MessageExDesc();
        desc.param_1 = itemInfo.value;
        desc.param_7 = itemmst.name;

        WebAPIRequest.Request<HttpUseItemRes>("user/use_item", req, (WebAPIResponseBase response) =>
        {
            HttpUseItemRes res = response as HttpUseItemRes;
            if (res.IsOk())
            {
                MessageHandle.Handle(eMessageCode.UseItemSuccess, (bool result) =>
                {
                }, desc, dialogNode);
            }
            else
            {
                // On failure, the server's error text replaces the item name in the dialog
                // parameters.
                desc.param_7 = res.err_msg;
                MessageHandle.Handle(eMessageCode.UseItemFail, (bool result) =>
                {
                }, desc, dialogNode);
            }
            // The list is rebuilt after either result, which destroys this row along with the
            // other grid children.
            if (ItemCatalog != null) {
                // リスト表示.
                ItemCatalog.SettingItemList();
            }
        });
    }

}
