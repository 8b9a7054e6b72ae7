/*
 * Base for shop rows that hold one StoreData entry and run the buy flow. A subclass fills its
 * widgets through OnSetShopSlot. OnClickBuy asks for confirmation in a message box whose answer
 * comes back by handler name to OnBuyYes, OnBuyNo, OnCashBuyYes or OnCashBuyNo. Gold purchases
 * send a store-item request to the server, while cash purchases start a platform store purchase
 * and record the product id. The virtual End methods let subclasses react after each step.
 */
using UnityEngine;
using ProjectA;

public abstract class UI_ShopSlot : UI_Slot
{
	public UISprite		spriteBg;
	public UISprite		spriteLeftBg;

	protected StoreData	_storeData = null;

	/////////////////////////////////////////////
	protected virtual void	OnBuyCashYesEnd() {}
	protected virtual void	OnBuyNoEnd() {}
	protected virtual void	OnClickBuyEnd() {}

	protected abstract void	OnSetShopSlot(StoreData storeData);


	/// <summary>
	/// Stores the entry before calling the subclass, so the buy handlers later act on this same
	/// entry.
	/// </summary>
	public void		SetShopSlot(StoreData storeData)
	{
		_storeData = storeData;
		OnSetShopSlot(storeData);
	}

	/// <summary>
	/// Picks the confirmation text and handlers by payment type; any other payment type opens no
	/// box, yet OnClickBuyEnd still runs.
	/// </summary>
	public virtual void		OnClickBuy()
	{
		if(_storeData == null)
			return;

		if(_storeData.payment == PaymentType.Gold) {
			string message = string.Format(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage((int)(MESSAGE.STORE_PURCHACE_MSG_33)), _storeData.price, _storeData.name);

			Singleton<UIManager>.Instance.MessageBox (message, gameObject, "OnBuyYes", "OnBuyNo", true);
		}
		else if(_storeData.payment == PaymentType.Cash) {
			// The price is divided by 100 and printed with two decimals, so 499 shows as 4.99
			// followed by the text with id 1908.
			string message = string.Format(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage((int)(MESSAGE.STORE_PURCHACE_MSG_1315)), _storeData.name, string.Format("{0:F2} {1}", _storeData.price/100.0f, Singleton<GameDataManager>.Instance.textDataHandler.GetText(1908)));

			Singleton<UIManager>.Instance.MessageBox (message, gameObject, "OnCashBuyYes", "OnCashBuyNo", true);
		}

		OnClickBuyEnd();
    }

	/// <summary>
	/// Lets a subclass show its own localized message while still routing the answer to OnBuyYes
	/// and OnBuyNo.
	/// </summary>
	protected void CreatePurchaseMsg(int localizeID, params object[] args)
	{
        Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(localizeID, args), gameObject, "OnBuyYes", "OnBuyNo", true);
	}

	public void		OnBuyYes(UI_MessageBox msgBox)
	{
		// With no entry set this returns without hiding the box.
		if(_storeData == null)
			return;

		cCG_PURCHASE_STORE_ITEM_REQ req = new cCG_PURCHASE_STORE_ITEM_REQ();
		req.storeGuid = _storeData.id;
		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_PURCHASE_STORE_ITEM_REQ, ePacketOpcode.GC_PURCHASE_STORE_ITEM_RES, req, true);

		msgBox.Hide();
	}

	/// <summary>
	/// Same request as OnBuyYes, for callers that already confirmed in their own way and have no
	/// box to close.
	/// </summary>
	public void		OnBuyYes_NoMsgBox()
	{
		if(_storeData == null)
			return;

		cCG_PURCHASE_STORE_ITEM_REQ req = new cCG_PURCHASE_STORE_ITEM_REQ();
		req.storeGuid = _storeData.id;
		Singleton<NetManager>.Instance.SendPacket(ePacketOpcode.CG_PURCHASE_STORE_ITEM_REQ, ePacketOpcode.GC_PURCHASE_STORE_ITEM_RES, req, true);
	}

	public void		OnBuyNo(UI_MessageBox msgBox)
	{
		msgBox.Hide();
	}


	public void		OnCashBuyYes(UI_MessageBox msgBox)
	{
		if(_storeData == null)
			return;

		// On Android the product id depends on Benzene.Instance.IsOneStore, and the id is recorded
		// after the purchase starts. On other platforms nothing is bought, but the box still
		// closes and OnBuyCashYesEnd still runs.
		if (Application.platform == RuntimePlatform.Android)
		{
			string productId = Benzene.Instance.IsOneStore ? _storeData.oneProductId : _storeData.aosProductId;
			Singleton<BenzeneManager>.Instance.Purchase(productId);
			Singleton<NetDataManager>.Instance.Store.purchasedProductId = productId;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Singleton<BenzeneManager>.Instance.Purchase(_storeData.iosProductId);
			Singleton<NetDataManager>.Instance.Store.purchasedProductId = _storeData.iosProductId;
		}

		msgBox.Hide();
		OnBuyCashYesEnd();
	}

	public void		OnCashBuyNo(UI_MessageBox msgBox)
	{
		msgBox.Hide();
		OnBuyNoEnd();
	}

	/// <summary>
	/// Either sprite may be left unassigned; only the assigned ones are recoloured.
	/// </summary>
	public void SetBgColor(int slotNum)
    {
	    if (null != spriteBg)
	    {
	        spriteBg.color = UIConfig_List.GetBgColor(slotNum);
	    }

        if (null != spriteLeftBg)
        {
            spriteLeftBg.color = UIConfig_List.GetLeftBgColor(slotNum);
        }
    }
}
