/*
 * Builds one store slot for each DefenseBox entry in the store data by cloning a hidden template
 * and stacking the clones downward under the template's parent. The clones are kept in _slotList
 * so Refresh can have each one re-check whether it can be bought.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_ShopHeroBox : UI_SubShopBase
{
    public GameObject OriginUI_ShopHeroBoxSlot;
    private List<UI_ShopHeroBoxSlot> _slotList = new List<UI_ShopHeroBoxSlot>();
    public float SlotHeight = 132.0f;

    public UI_ShopHeroBox() : base( EShopType.DefHeroBox ) { }

    /// <summary>
    /// The template is hidden so only the clones show, and the slots are created here in Awake.
    /// </summary>
    public void Awake()
    {
        if (OriginUI_ShopHeroBoxSlot != null)
            OriginUI_ShopHeroBoxSlot.SetActive(false);

        Init();
    }

    private void Init()
    {
        createShopHeroBoxSlots();
    }

    private void createShopHeroBoxSlots()
    {
        StoreDataHandler storeDH = Singleton<GameDataManager>.Instance.storeDataHandler;
        List<StoreData> dataList = storeDH.GetDataList();
        // slotNum counts only DefenseBox entries, so positions stay contiguous when other store
        // types or null entries are skipped.
        int slotNum = 0;

        for (int i = 0; i < dataList.Count; i++)
        {
            StoreData storeData = dataList[i];
            if (storeData == null)
                continue;
            if (storeData.type != StoreItemType.DefenseBox) 
                continue;

            createShopHeroBoxSlot(slotNum, storeData);
            slotNum++;
        }

    }

    private void createShopHeroBoxSlot(int slotNum, StoreData storeData)
    {
        GameObject addSlot = UnityEngine.Object.Instantiate(OriginUI_ShopHeroBoxSlot) as GameObject;
        addSlot.transform.parent = OriginUI_ShopHeroBoxSlot.transform.parent;
        addSlot.SetActive(true);
        var shopHeroBoxSlot = addSlot.GetComponent<UI_ShopHeroBoxSlot>();

        if (shopHeroBoxSlot != null)
        {
            shopHeroBoxSlot.slotNum = slotNum;
            Vector3 vec = OriginUI_ShopHeroBoxSlot.transform.localPosition;
            // Each slot sits slotNum × (SlotHeight + UIConfig_List.offsetHeight) below the
            // template; with SlotHeight 132, slot 2 is 2 × (132 + offsetHeight) lower.
            vec.y = vec.y - (slotNum * (SlotHeight + UIConfig_List.offsetHeight));
            shopHeroBoxSlot.transform.localPosition = vec;
            shopHeroBoxSlot.transform.localScale = Vector3.one;

            shopHeroBoxSlot.SetShopSlot(storeData);
            shopHeroBoxSlot.SetBgColor(slotNum);

            _slotList.Add(shopHeroBoxSlot);
        }
    }


    public void Refresh()
    {
        for(int i=0; i<_slotList.Count; ++i)
        {
            _slotList[i].UpdateState();
        }
    }
}
