/*
 * Creates the EX ticket prefab under a parent, moves it onto the parent's layer and returns its
 * component, which only exposes the Ticket object.
 */
using UnityEngine;

public class TreasureExTicketItemInfo : MonoBehaviour
{
    public GameObject Ticket;

    public static TreasureExTicketItemInfo Create(GameObject parent)
    {
        GameObject prefab = Resources.Load("2D/Prefab/FieldStage/TreasureExTicketItemInfo") as GameObject;
        int layer = parent.layer;
        GameObject obj = NGUITools.AddChild(parent, prefab);
        WidgetUtil.Set.Layer(obj.transform, layer);
        TreasureExTicketItemInfo result = obj.GetComponent<TreasureExTicketItemInfo>();
        return result;
    }

    
}
