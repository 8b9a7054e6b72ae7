/*
 * Kiosk slots are read from CSV rows keyed by slotid. After the store and item tables are loaded,
 * Init links each slot to its store entry. Through that entry's typeVal1, it also links the slot
 * to the item it sells.
 */
using ProjectA;
using UnityEngine;

public class KioskData : BaseData
{
    public int storeItemId;
    public string icon;
    public ItemData itemData;
    public StoreData storeData;

    public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
    {
        for (int i = 0; i < headers.Length; ++i)
        {
            switch (headers[i])
            {
                // slotid becomes the row id, so GetKioskData looks up by slot number.
                case "slotid":
                    id = int.Parse(inputData[i]);
                    break;
                case "storeid":
                    storeItemId = int.Parse(inputData[i]);
                    break;
                case "icon":
                    icon = inputData[i];
                    break;
            }
        }
        return true;
    }
}

public class KioskDataHandler : GenericDataHandler<KioskData>
{
    public KioskDataHandler(EDataType dataType, string filePath) : base(dataType, filePath, false)
    {
    }

    public void Init()
    {
        var datas = GetDataList();
        foreach(var data in datas)
        {
            data.storeData = Singleton<GameDataManager>.Instance.storeDataHandler.GetStoreData(data.storeItemId);
            if(data.storeData == null)
            {
                // A slot with no matching store entry keeps null storeData and itemData. A store
                // entry whose item lookup fails leaves only itemData null.
                continue;
            }
            else
            {
                data.itemData = Singleton<GameDataManager>.Instance.itemDataHandler.GetItemData(data.storeData.typeVal1);
                if (data.itemData == null)
                    continue;
            }
        }
    }

    public KioskData GetKioskData(int id)
    {
        return GetData(id);
    }

    public KioskData GetKioskDataByIndex(int index)
    {
        return GetDataByIndex(index);
    }
}
