/*
 * Fills an item-detail popup from an ItemData, given either by ID or directly, and destroys the
 * "ItemInfo" UI on close. The name label prefixes text 345 to the item name. The use-mode label
 * joins text 349 with a per-mode text, and unknown modes get an empty label.
 */
using UnityEngine;

using ProjectA;

public class UI_ItemInfo : UIBase
{
	public UITexture textureIcon;
	public UILabel labelGrade;
	public UILabel labelName;
	public UILabel labelUseMode;
	
	public UILabel labelDesc;	

	public void Init(int itemID)
	{
		Init(Singleton<GameDataManager>.Instance.itemDataHandler.GetData(itemID));
	}
	
	public void Init(ItemData itemData)
	{
		// A null item leaves every label as it was.
		if(itemData == null) return;
		
		textureIcon.mainTexture = Singleton<GameDataManager>.Instance.iconTextureDataHandler.GetIconTexture(itemData.icon); 	
		labelName.text = string.Format("{0}{1}", Singleton<GameDataManager>.Instance.textDataHandler.GetText(345), itemData.name);
			
		switch(itemData.mode)
		{
			case ItemModeType.Scenario:
				labelUseMode.text = string.Format("{0}{1}",Singleton<GameDataManager>.Instance.textDataHandler.GetText(349), Singleton<GameDataManager>.Instance.textDataHandler.GetText(3114));
				break;
			
			case ItemModeType.Defense:
				labelUseMode.text = string.Format("{0}{1}",Singleton<GameDataManager>.Instance.textDataHandler.GetText(349), Singleton<GameDataManager>.Instance.textDataHandler.GetText(15138));
				break;
			
			case ItemModeType.Shop:
				labelUseMode.text = string.Format("{0}{1}",Singleton<GameDataManager>.Instance.textDataHandler.GetText(349), Singleton<GameDataManager>.Instance.textDataHandler.GetText(1907));
				break;
			
			default:
				labelUseMode.text = string.Empty;
				break;
		}
		
		labelDesc.text = itemData.explanation;
	}	
	
	public void OnNotify_Close()
	{
		Singleton<UIManager>.Instance.DestroyUI("ItemInfo");
	}
}
