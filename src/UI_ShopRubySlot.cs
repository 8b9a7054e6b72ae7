/*
 * Fills one ruby store slot. It checks whether an in-app bonus event is still running and applies
 * to the slot, shows the base and bonus ruby amounts, and takes the price from market data or
 * falls back to the table price. It also toggles a disable overlay against the ruby cap.
 * UpdateButtonState is called again from outside whenever the player's ruby total changes. Buy
 * clicks open the shared purchase popup, and the end-of-purchase hooks show or remove the
 * CautionVALRARIX notice depending on login state.
 */
using UnityEngine;
using System;

/*====================================================================================================================*/
public class UI_ShopRubySlot : UI_ShopSlot
{
	const string CautionIDPUIName = "CautionVALRARIX";

	public GameObject		GroupBonus;		// 보너스
	public UISprite  		imageRubyIcon;
	public UISprite  		imageDisable;
	public UILabel  		LabelPrice;
	public UILabel			LabelRubyNum;
    public UILabel          LabelBonusRubyNum; //추가 루비 수량
    public UILabel          LabelPreRubyNum; //기존 루비 수량

    public bool                 bonusRuby = false;

    public Color _ColorNormalText;
    public Color _ColorBonusTest;
    
    public UILabel[] _LabelColorTextList;
    
	protected override void OnSetShopSlot(StoreData storeData)
	{

        InAppEvent OutInAppEvent = null;
        InAppEvent.EventDoc OutEvent = null;
        
        bool IsBonusData = BenzeneClientEvent.GetInAppBonusEvent(_storeData, out OutInAppEvent, out OutEvent);

        //이벤트 시간을 체크 하여 이벤트 보너스 인지 판별 한다
        if (IsBonusData && !checkEventTime(OutInAppEvent.enddate)) {
            OutInAppEvent = null;
            OutEvent = null;
        }

        bonusRuby = (OutEvent != null) ? true : false;

        // Display: Ruby icon, amount, price
		imageRubyIcon.spriteName = storeData.icon;

        if (GroupBonus != null) {
            GroupBonus.SetActive(bonusRuby);    //보너스 표시 그룹
        }
        
        if (bonusRuby)
        {   
            // The shown total is base plus the first bonus count. For example, number 1,000 with
            // itemcounts[0] 200 gives "+200" and "1,200". With no counts, both labels keep
            // whatever text they had before.
            if (OutEvent.itemcounts != null && OutEvent.itemcounts.Length > 0) {
                LabelBonusRubyNum.text = string.Format("+{0:#,###}", OutEvent.itemcounts[0]);
                LabelRubyNum.text = string.Format("{0:#,###}", storeData.number + OutEvent.itemcounts[0]);
            }
            LabelPreRubyNum.text = string.Format("{0:#,###}", storeData.number); 
        }
        else {
		    LabelRubyNum.text = string.Format("{0:#,###}", storeData.number);
        }
		
		string productId = string.Empty;
		// The product id used for the market price lookup depends on which store the build runs
		// in.
		if (Benzene.Instance.IsOneStore)
		{
    		productId = storeData.oneProductId;
		}
		else 
		{
    		productId = storeData.aosProductId;
		}
		
		MarketItemData marketItemData = Singleton<BenzeneManager>.Instance.GetMarketItemData(productId);
		if (null != marketItemData)
		{
			LabelPrice.text = marketItemData.price;		// get price from market
		}
		else
		{
			// The fallback treats the table price as hundredths, so 199 becomes "1.99".
			LabelPrice.text = string.Format("{0:F2}", storeData.price * 0.01f);	// with $ sign
		}

		UpdateButtonState(Singleton<PlayDataManager>.Instance.UserData.ruby);

        SetTextColor();
    }

    //보너스 색상 셋팅
    void SetTextColor()
    {
        Color fontColor = bonusRuby ? _ColorBonusTest : _ColorNormalText;

        if ( _LabelColorTextList == null ) {
            return;
        }
        for ( int i = 0 ; i < _LabelColorTextList.Length ; i++ ) {
            if ( _LabelColorTextList[i] == null ) {
                continue;
            }
            _LabelColorTextList[i].color = fontColor;
        }
    }

	/// <summary>
	/// Shows the overlay when buying would reach or pass MaxRuby. For example, with a cap of
	/// 1,000,000, 999,000 owned and typeVal1 1,000, the sum equals the cap and the overlay is
	/// shown.
	/// </summary>
	public void UpdateButtonState(long playerCurrency)
	{
	    // 루비 1,000,000개 가진 상태 && 루비 1,000,000개 이하짜리 아이템 구매 불가능
    	if ((playerCurrency + _storeData.typeVal1) >= Singleton<GameDataManager>.Instance.GameConstant.constantData.Currency.MaxRuby) 
    	{
        	imageDisable.gameObject.SetActive(true);
	    } 
    	else 
    	{
        	imageDisable.gameObject.SetActive(false);
	    }
	}

    //시간 체크
    bool checkEventTime(DateTime endTime) {
        // True only while the end time is still ahead of the current UTC time; an end time equal
        // to now counts as expired.
        TimeSpan closeSpan = endTime.Subtract( DateTime.UtcNow );
        if ( closeSpan.TotalSeconds <= 0 ) {
            return false;
        }
        return true;
    }
	
	/// <summary>
	/// Shows the caution popup after a buy click only when not logged in; the two hooks below
	/// remove it again if it is still open.
	/// </summary>
	protected override void OnClickBuyEnd()
	{
		if (Benzene.Instance.IsValrarixLogin == false)
		{
			Singleton<UIManager>.Instance.CreateUI(CautionIDPUIName, true);
		}
	}
	
	protected override void OnBuyCashYesEnd()
	{
		if (Singleton<UIManager>.Instance.GetUI<UI_CautionVALRARIX>(CautionIDPUIName) != null)
		{
			Singleton<UIManager>.Instance.DestroyUI(CautionIDPUIName);
		}
	}
	
	protected override void OnBuyNoEnd()
	{
		if (Singleton<UIManager>.Instance.GetUI<UI_CautionVALRARIX>(CautionIDPUIName) != null)
		{
			Singleton<UIManager>.Instance.DestroyUI(CautionIDPUIName);
		}
	}

    public override void OnClickBuy() {
        //_storeData.typeVal1 -> 루비 구매량
        //_storeData.price -> 구매 가격
        UI_CommonItemPurchase ui_itemPurchase = Singleton<UIManager>.Instance.CreateCommonItemPurchase();
        if ( ui_itemPurchase != null ) {
            ui_itemPurchase.Initialize(_storeData);
        }
    }
}
