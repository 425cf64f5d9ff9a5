/*
 * Builds display strings for an ItemInfo from the unit, emblem and item master data. GetItemName
 * returns a name with an optional count suffix, prefixed by an NGUI color tag unless disabled.
 * GetItemUnitName formats each type differently, placing the count and the master extension text
 * itself. It adds no color tag and returns an empty string for types it does not handle.
 */
using UnityEngine;

public static class ItemUtil
{
    //----------------------
    // アイテム名取得
    //----------------------
    public static string GetItemName(ItemInfo item, bool bColorChange = true)
    {
        string retStr = string.Empty;
        string multiple = "×";
        bool setNum = true;
        switch ((eItemType)item.type)
        {
            case eItemType.Unit:
                // Scans every player unit without stopping, so with duplicate ids the last match
                // supplies the name; no match leaves it empty.
                foreach (PlayerMstUnit t in DataManager.unit.player_info)
                {
                    if (item.value == t.unit_player_mst_id)
                    {
                        retStr = t.unit_info.name;
                    }
                }
                break;

            case eItemType.Emblem:
                if ( DataManager.emblem != null )
                {
                    EmblemMstInfo emblem = DataManager.emblem.GetEmblemInfo(item.value);
                    if (emblem != null)
                    {
                        retStr = emblem.emblem_name;
                    }
                }
                // Emblems never get a count suffix.
                setNum = false;
                break;

            case eItemType.VirtualMoney:        // ジ
            case eItemType.GachaPoint:          // ガチャ
            case eItemType.Crystal:             // クリスタル
            case eItemType.UsedItem:            // 消?アイテ?
                retStr = DataManager.item.GetItemInfoName((eItemType)item.type, item.value);
                break;
        }

        // With num 3, "Name" becomes "Name×3"; num 0 or an emblem leaves the name bare. An
        // unhandled type still gets the suffix, which gives just "×3".
        if (retStr != null && item.num > 0 && setNum)
        {
            retStr = retStr + multiple + item.num.ToString();
        }
        // The bracketed hex code is NGUI color markup placed before the text; pass false to get
        // plain text.
        return bColorChange ? "[15B008]" + retStr : retStr;
    }

    //----------------------
    // アイテム名取得(ユニット名は取得せずにその他ものの数を返す)
    //----------------------
    public static string GetItemUnitName(ItemInfo item)
    {
        string retStr = string.Empty;
        string extName = string.Empty;

        switch ((eItemType)item.type)
        {
            case eItemType.Unit:
                PlayerMstUnit unit = DataManager.unit.GetPlayerUnit(item.value);
                if( unit != null )
                {
                    retStr = unit.unit_info.name;
                }
                break;

            case eItemType.Crystal:            // クリスタル
                // Crystal: the name, a space, the count, then the extension text from master data.
                retStr = DataManager.item.GetItemInfoName((eItemType)item.type, item.value) + " " + item.num.ToString() + DataManager.item.GetItemInfoExtName((eItemType)item.type, item.value);
                break;

            case eItemType.VirtualMoney:          // ジ
            case eItemType.GachaPoint:            // ガチャチケット
                // Money and gacha points show only the count and extension, with no name.
                retStr = item.num.ToString() + DataManager.item.GetItemInfoExtName((eItemType)item.type, item.value);
                break;

            case eItemType.UsedItem:            // 消?アイテ?
                ItemMstInfo itemInfo = DataManager.item.GetItemMstInfo((eItemType)item.type, item.value);
                // Nothing is shown for a count of zero or less. When num is positive, itemInfo
                // must be non-null.
                if (item.num > 0)
                {
                    retStr = itemInfo.name + " " + item.num.ToString() + itemInfo.ext;
                }
                break;

            // Emblems show only their name, never a count.
            case eItemType.Emblem:              // ?ンバ?
                if (DataManager.emblem != null)
                {
                    EmblemMstInfo emblem = DataManager.emblem.GetEmblemInfo(item.value);
                    if (emblem != null)
                    {
                        retStr = emblem.emblem_name;
                    }
                }
                break;
        }

        return retStr;
    }
}
