/*
 * One heart purchase slot in the scroll shop. It shows the ruby price, shows an overlay while the
 * player holds any scroll, and opens a purchase prompt only when none are held.
 */
using UnityEngine;

/*====================================================================================================================*/
public class UI_ShopScrollSlot : UI_ShopSlot
{
    public UISprite     imageScrollIcon;
	public UISprite  	imageDisable;
	public UILabel  	LabelRubyPrice;
	
	protected override void OnSetShopSlot(StoreData storeData)
	{
		LabelRubyPrice.text = string.Format("{0:#,###}", storeData.price);
	}

	public void UpdateButtonState(long playerScroll)
	{
	    if (playerScroll > 0) {
        	imageDisable.gameObject.SetActive(true);
	    } 
        else {
        	imageDisable.gameObject.SetActive(false);
	    }
	}
	
	public override void OnClickBuy()
	{
        // Clicks on entries that are not Heart-type are ignored.
        if (_storeData.type != StoreItemType.Heart)
        {
            return;
        }
		
        // If scrolls are already held, an instant message appears instead of the purchase prompt.
        if (Singleton<ScrollManager>.Instance.scroll > 0)
        {
        	Singleton<UIManager>.Instance.AddInstantMessage(
				Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(36),0.0f);
        } 
		else
		{
			CreatePurchaseMsg(20, new object[]{_storeData.price, _storeData.name});
		}
	}
}
