/*
 * Fills one reward entry with an icon, a name and a count. The overloads accept gacha info, store
 * data, item data or raw values, and each of them ends in the string overload.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class UICommonReceiveItem_Item : MonoBehaviour
{
    public GameObject objItemInfo;
    public UITexture textureIcon;
    public UILabel labelName;
    public UILabel labelCount;

    public void SetActive(bool active)
    {
        if (this.objItemInfo.activeSelf == active)
        {
            return;
        }
        this.objItemInfo.SetActive(active);
    }

    public void Init(GachaInfo gachaInfo)
    {
        Init(gachaInfo.itemData.icon, gachaInfo.itemData.name, gachaInfo.packetInfo.itemCount);
    }

    /// <summary>
    /// Returns the first item count of the in-app bonus event that matches storeData, or 0 when
    /// storeData is null or no event is found.
    /// </summary>
    public int getBonus(StoreData storeData)
    {
        if(storeData == null)
            return 0;

        InAppEvent _event;
        InAppEvent.EventDoc _doc;
        if(BenzeneClientEvent.GetInAppBonusEvent(storeData, out _event, out _doc) == false)
        {
            return 0;
        }
        return _doc.itemcounts[0];
    }
    public void Init(StoreData storeData)
    {
        ItemData data = Singleton<GameDataManager>.Instance.itemDataHandler.GetData(storeData.typeVal1);
        // The displayed count becomes storeData.number plus this bonus; for example, 100 plus 20
        // shows 120.
        int bonus = getBonus(storeData); //보너스 스톤이 있는 이벤트 타입인지 확인

        // When the item lookup fails, nothing is written and the labels keep their earlier values.
        if (data != null)
        {
            Init(data, storeData.number + bonus);    
        }
        
    }

    public void Init(ItemData itemData, int count = 1)
    {
        Init(itemData.icon, itemData.name, count);
    }

    public void Init(string iconName, string itemName, int itemCount)
    {
        // The icon is always requested at 128x128 size.
        this.textureIcon.mainTexture = Singleton<UIManager>.Instance.GetItemIconTexture(iconName, IconSize.S128x128);
        this.labelName.text = itemName;
        this.labelCount.text = string.Format("{0}", itemCount);
    }
}
