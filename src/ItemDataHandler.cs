/*
 * Wraps the item table with lookups by id, index, buff type and item type. Init caches the ids of
 * the first DefSword, TranscendentalStone and Scroll items in static properties, so it must run
 * after the table is loaded.
 */
using System;
using UnityEngine;

public class ItemDataHandler : GenericDataHandler<ItemData>
{
    public static int defShieldGuid { get; private set; }
    public static int levelUpStoneGuid { get; private set; }
    public static int scrollGuid { get; private set; }

    public ItemDataHandler(EDataType dataType, string filePath) : base(dataType, filePath, true)
    { }

    public void Init()
    {
        defShieldGuid = FindItemGuidByType(ItemType.DefSword);
        levelUpStoneGuid = FindItemGuidByType(ItemType.TranscendentalStone);
        scrollGuid = FindItemGuidByType(ItemType.Scroll);
    }

    public ItemData GetItemDataByIndex(int index)
    {
        return GetDataByIndex(index);
    }

    public ItemData GetItemData(int id)
    {
        return GetData(id);
    }

    public ItemData GetItemDataByBuffType(BuffType buffType)
    {
        var list = GetDataList();
        foreach(var item in list)
        {
            // Returns the first match in list order.
            if (item.buffType.Equals(buffType))
                return item;
        }
        return null;
    }

    public int FindItemGuidByType(ItemType itemType)
    {
        var list = GetDataList();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].type == itemType)
                return list[i].id;
        }

        // Returns 0 when no item has the type, and Init then caches that 0 as the guid.
        return 0;
    }
    public int FindDefUnitIDByItemID(int itemID)
    {
        var data = GetData(itemID);
        if (data == null)
            return 0;

        if (!data.IsDefenseUnit())
            return 0;

        // IsDefenseUnit has ensured exactly one element here.
        return data.typeVal2Array[0];
    }
}
