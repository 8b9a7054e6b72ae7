/*
 * One purchase button for a pack of an item. It shows the amount and ruby price and is disabled
 * while the item is locked. It marks a discount when its per-unit price differs from the row's
 * base price.
 */
using UnityEngine;

public class UI_ShopScenarioItemSlot : UI_ShopSlot
{
    public UILabel _LabelItemCount;
    public UILabel _LabelRubyCount;
    
    public GameObject _GroupDiscount;
    public UILabel _LabelDiscountPrice;
   
    public UIButton _Button;

    bool _isLocked;
    
    int _basePrice = -1;

    public void SetItemSlotInfo(int basePrice, bool isLocked) {
        _basePrice = basePrice;
        _isLocked = isLocked;
    }

    public static int GetBasePrice( StoreData storeData ) {
        if ( storeData == null ) {
            return 0;
        }

        int itemPrice = storeData.price;
        int itemCount = storeData.number;

        // Integer per-unit price, truncated: a price of 100 for 3 items gives 33.
        return (int)( ( float )itemPrice / ( float )itemCount );
    }

    protected override void OnSetShopSlot(StoreData storeData)
	{
        _LabelItemCount.text = storeData.number.ToString();
        _LabelRubyCount.text = string.Format("{0:#,###}", storeData.price);
        _Button.isEnabled = !_isLocked;
        
        //기존 가격과 비교하여 할인 요소 표시
        int nowbasePrice = GetBasePrice( storeData );
        
        bool IsDiscount = false;
        // _basePrice stays -1 until SetItemSlotInfo sets it, and while it is -1 no discount is
        // shown.
        if ( nowbasePrice != _basePrice && _basePrice != -1 ) {
            IsDiscount = true;
        }

        _GroupDiscount.SetActive( IsDiscount );
        if ( IsDiscount ) {
            //특정 아이템에서, 다른 가격으로 발생한 경우 비싼 가격으로 적용
            int orginalPrice = _basePrice * storeData.number;
            _LabelRubyCount.text = string.Format("{0:#,###}", orginalPrice);
            _LabelDiscountPrice.text = string.Format("{0:#,###}", storeData.price);
        }   
    }

    public override void OnClickBuy() {
        UI_CommonItemPurchase ui_itemPurchase = Singleton<UIManager>.Instance.CreateCommonItemPurchase();
        if ( ui_itemPurchase != null ) {
            ui_itemPurchase.Initialize(_storeData);
        }
    }

    void ClickBuyYes()
    {
        // Compares owned rubies with the price. If the player is short, it offers a message box
        // whose callback, named gotoRubyShop, opens the ruby shop.
        if (Singleton<PlayDataManager>.Instance.UserData.ruby < _storeData.price)
        {
            Singleton<UIManager>.Instance.MessageBox(
                Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(14), gameObject, "gotoRubyShop", string.Empty, true);
        }
        else {
            OnBuyYes_NoMsgBox();
        }
    }

    void gotoRubyShop()
    {
        Singleton<UIManager>.Instance.CreateShop(EShopType.Ruby);
    }

}
