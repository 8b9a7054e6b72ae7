/*
 * Support-item shop row that shows an item's name, description, price, count and icon, and buys it
 * for gold after one confirmation and a balance check. When gold is short it offers the gold shop
 * instead of sending the request.
 */
using UnityEngine;
using ProjectA;

public class UI_ShopSupportItemSlot : UI_ShopSlot 
{
	public UILabel		labelItemDesc;
	public UILabel		labelItemName;
	public UILabel		labelItemPrice;
	public UILabel		labelItemCount;
	public UISprite		ImageItemIcon;

	///////////////////////////////////////////////

	protected override void	OnSetShopSlot(StoreData storeData)
	{
		// typeVal1 is the same value the page filters on, used here as the item data id.
		ItemData itemData = Singleton<GameDataManager>.Instance.itemDataHandler.GetData(storeData.typeVal1);

		labelItemName.text		= itemData.name;
		labelItemDesc.text		= itemData.explanation;
		// Adds thousands separators, so 12500 shows as 12,500; with this format a price of 0
		// prints as an empty string.
		labelItemPrice.text		= string.Format("{0:#,###}", storeData.price);
		labelItemCount.text		= storeData.number.ToString();

		ImageItemIcon.spriteName	= storeData.icon;
        ImageItemIcon.MakePixelPerfect();
	}
	
    public override void OnClickBuy()
	{
		Singleton<UIManager>.Instance.MessageBox (string.Format(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage((int)(MESSAGE.STORE_PURCHACE_MSG_33)), _storeData.price, _storeData.name), gameObject, "ClickBuyYes", string.Empty, false);
	}
	private void ClickBuyYes()
	{
		// The gold balance is read as the scenario count of the gold item type and compared with
		// the price.
		if (Singleton<PlayDataManager>.Instance.UserData.GetScenarioItemCount((int)ItemType.Gold) < _storeData.price) {
			Singleton<UIManager>.Instance.MessageBox (Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage((int)(MESSAGE.STORE_GOLD_GOTO_GOLD_SHOP_MSG_34)), gameObject, "gotoGoldShop", string.Empty, true);
		} else {
			OnBuyYes_NoMsgBox();
		}
	}
	private void gotoGoldShop()
	{
        Singleton<UIManager>.Instance.CreateShop(EShopType.Gold);
	}
}
