/*
 * Support-item shop page that lists purchasable items for one tab at a time. Awake hides the
 * template row and opens the sword tab. Each tab button rebuilds the list by destroying the old
 * rows, filtering the store table by support item type and typeVal1, and cloning the template for
 * each match. Rows are placed in a column under the template, with backgrounds chosen by position.
 */
using System.Collections.Generic;
using UnityEngine;
using ProjectA;

public class UI_ShopSupportItem : UI_SubShopBase 
{
	SupportItemTapType _supportItemTapType;

	List<UI_ShopSupportItemSlot> _uiShopSupportItemSlots = new List<UI_ShopSupportItemSlot>();

	public GameObject		originUI_Slot;

    public float SlotHeight = 132f;

    ///////////////////////////////////////////////

    public UI_ShopSupportItem() : base(EShopType.Scroll) {

    }

    public void	Awake()
    {
        // The template is kept only as a source for clones, so it is hidden before any row is
        // built.
        if(originUI_Slot) {
			originUI_Slot.SetActive(false);
		}

		Init();
	}

	public UI_ShopSupportItemSlot	CreateShopSupportItemSlot(int slotNum, SupportItemTapType supportItemTapType, StoreData storeData)
	{
		GameObject obj = null;
		obj = GameObject.Instantiate(originUI_Slot) as GameObject;
		// Clones share the template's parent so they move with it in the same list.
		obj.transform.parent = originUI_Slot.transform.parent;
		obj.SetActive(true);
		
		UI_ShopSupportItemSlot slot = obj.GetComponent<UI_ShopSupportItemSlot>();

		if(slot != null) {
			slot.slotNum = slotNum;
            
		    // Each row sits one row height plus the list padding below the previous one; with the
		    // default SlotHeight, row 2 is 2 * (132 + offsetHeight) below the template.
		    Vector3 pos = originUI_Slot.transform.localPosition;
            pos.y -= slotNum * (SlotHeight + UIConfig_List.offsetHeight);

            slot.transform.localPosition = pos;
			slot.transform.localScale = Vector3.one;
			slot.SetShopSlot(storeData);
            slot.SetBgColor(slotNum);
		} else {
			return null;
		}

		return slot;
	}

	public void		CreateShopSupportItemSlots(SupportItemTapType supportItemTapType)
	{
		// The roulette tab returns before clearing, so the rows of the previous tab stay.
		if(supportItemTapType == SupportItemTapType.Roulette)
			return;

		int itemType = 0;

		for(int i=0; i<_uiShopSupportItemSlots.Count; ++i)
			Util.Destroy(_uiShopSupportItemSlots[i].gameObject);
		
		_uiShopSupportItemSlots.Clear();
		
		// Maps the tab to the typeVal1 filter; an unmapped tab keeps 0.
		switch(supportItemTapType) {
		case SupportItemTapType.IronSword	:itemType = 1;break;
		case SupportItemTapType.IronArmor	:itemType = 11;break;
		case SupportItemTapType.MpPotion	:itemType = 31;break;
		case SupportItemTapType.HpPotion	:itemType = 41;break;
		}

        StoreDataHandler dataHandler = Singleton<GameDataManager>.Instance.storeDataHandler;
		if(dataHandler == null)
			return;

		// slotNum counts only matching entries, so rows stack without gaps when other store
		// entries sit between them.
		for (int i = 0, count = dataHandler.GetCount(), slotNum = 0; i < count; i++)
		{
			StoreData storeData = dataHandler.GetStoreDataByIndex(i);
			if(storeData == null)
				continue;

			if(storeData.type == StoreItemType.SupportItem && storeData.typeVal1 == itemType) {
				UI_ShopSupportItemSlot slot = CreateShopSupportItemSlot(slotNum++, supportItemTapType, storeData);
				_uiShopSupportItemSlots.Add(slot);
			}
		}
	}

	public void		OnIronSword()
	{
		CreateShopSupportItemSlots(SupportItemTapType.IronSword);
	}

	public void		OnIronArmor()
	{
		CreateShopSupportItemSlots(SupportItemTapType.IronArmor);

	}

	public void		OnMpPotion()
	{
		CreateShopSupportItemSlots(SupportItemTapType.MpPotion);

	}

	public void		OnHpPotion()
	{
		CreateShopSupportItemSlots(SupportItemTapType.HpPotion);

	}

	public void		OnRoulette()
	{
	}

    public void Init()
    {
        OnIronSword();
    }
}
