/*
 * Creates the item catalog screen in Awake under the catalog node, passing in the item and shop
 * dialog objects it uses for popups.
 */
using UnityEngine;

public class ItemCatalogScene : MonoBehaviour
{
    [SerializeField]
    private GameObject m_NodeItemCatalog = null;
    [SerializeField]
    private GameObject m_dialog_item = null;
    [SerializeField]
    private GameObject m_shop_dialog = null;
    private void Awake()
    {
        // ------------------ シーン描画開始 ------------------
        ItemCatalog.Create(m_NodeItemCatalog, m_dialog_item, m_shop_dialog);
    }
}
