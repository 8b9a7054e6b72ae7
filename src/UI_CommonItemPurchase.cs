/*
 * Shows a purchase popup for one store entry and sends the purchase when the buy button is
 * pressed. Initialize must run first: it validates the entry, fills the labels and icon, builds
 * the payment-type dispatch table and stores _storeData, which OnClickBuy and both pay handlers
 * read. In battle, bonus and stage modes, OnEnable pauses play through TimeManager, fades out the
 * top stage UI and may create an in-game shop HUD. OnDisable releases the pause, restores the
 * stage UI and destroys that HUD. Ruby payments go to the server as a packet, and cash payments go
 * to the platform purchase call.
 */
using UnityEngine;
using ProjectA;

public class UI_CommonItemPurchase : UI_SubShopBase
{
	private delegate void funcOnClickBuy();
	public Color _PriceColorNormal;
	public Color _PriceColorRed;
	public UILabel _LabelItemName;
	public UILabel _LabelItemCount;
	public UILabel _LabelContents;
	public UILabel _LabelPrice;
	public UITexture _TextureItemIcon;
	public UISprite _SpritePriceIcon;
	//---------------------------------
	StoreData _storeData;
	private const int SkipContentID = 483;
	/// <summary>
	/// Indexed by the int value of PaymentType and filled by initClickFunc; entries left null make
	/// OnClickBuy do nothing.
	/// </summary>
	private funcOnClickBuy[] _funcOnClickBuyList;
	private const string CautionIDPUIName = "CautionVALRARIX";
	

	private UIBase _IngameShopHUD;
	
	public GameObject _LobbyBackGround;

	public UI_CommonItemPurchase() : base(EShopType.Purchase) { }

	public StoreData GetStoreData() { return _storeData; }
	/// <summary>
	/// Key returned by TimeManager.SetTimeScale, kept so that OnEnable and OnDisable can release
	/// this popup's own time-scale request.
	/// </summary>
	private int _timeScaleKey = TimeManager.None_TimeKey;

	void OnEnable()
	{
		if(GameFramework.Instance.GetGameModeType() == GameModeType.SCN_Battle || GameFramework.Instance.GetGameModeType() == GameModeType.Bonus || GameFramework.Instance.GetGameModeType() == GameModeType.Stage)
		{
			if(StageManager.IsExistInstance() && StageManager.Instance.IsPlaying())
			{
				// Any key still held is released before a new one is taken, so enabling the popup
				// twice does not leave two pause requests behind.
				TimeManager.Instance.ReleaseTimeScale(_timeScaleKey);
				_timeScaleKey = TimeManager.Instance.SetTimeScale(0f);

				ShowTopStageUI(false);

				// The blur and greyscale flags are raised only around PlayEffects, and only while
				// an UI_AugmentationForces window exists, then lowered again so later effect calls
				// start from false.
				if(UIManager.Instance.GetUI<UI_AugmentationForces>(UI_AugmentationForces.UIName) != null)
				{
					playBlurOnAwake = true;
					playGreyScaleOnAwake = true;
				}

				PlayEffects();

				playBlurOnAwake = false;
				playGreyScaleOnAwake = false;

				if(_LobbyBackGround != null)
					_LobbyBackGround.SetActive(false);
			}

			// The reference is stored only when this popup creates the HUD, so OnDisable destroys
			// only a HUD it created itself.
			if(UIManager.Instance.GetUI("InGameShopHUD") == null)
				_IngameShopHUD = UIManager.Instance.CreateUI(UI_InGameShopHUD.UIName, true, true, UIManager.Instance.topStageWindowUI.transform, true);
		}
	}
	
	void initClickFunc()
	{
		// Sized by the number of PaymentType names, so indexing by (int)payment needs every
		// payment value to be below that count. Only the Cash and Ruby slots are assigned.
		_funcOnClickBuyList = new funcOnClickBuy[System.Enum.GetNames(typeof(PaymentType)).Length];
		_funcOnClickBuyList[(int)PaymentType.Cash] = OnClickBuy_PayCash;
		_funcOnClickBuyList[(int)PaymentType.Ruby] = OnClickBuy_PayRuby;
	}

	public void Initialize(StoreData initData)
	{
		// A null entry, or one whose typeVal1 has no item data, closes the current shop and leaves
		// the popup unfilled.
		if(null == initData)
		{
			DestroySelf();
			return;
		}

		ItemData target = Singleton<GameDataManager>.Instance.itemDataHandler.GetData(initData.typeVal1);
		if(null == target)
		{
			DestroySelf();
			return;
		}

		initClickFunc();

		_LabelItemName.text = initData.name;
		// The shown count adds any in-app event bonus to the base number: 100 plus a bonus of 20
		// shows as "120".
		_LabelItemCount.text = string.Format("{0:#,###}", initData.number + getBonus(initData));
		
		string _str = string.Empty;
		
		// When explanationId equals SkipContentID, no text lookup is made and the contents label
		// is set to an empty string.
		if(initData.explanationId != SkipContentID)
			_str = Singleton<GameDataManager>.Instance.textDataHandler.GetText(initData.explanationId);

		_LabelContents.text = _str;
		
		_TextureItemIcon.mainTexture = UIManager.Instance.GetItemIconTexture(target, IconSize.S128x128);

		_storeData = initData;
		
		// The currency sprite is shown only for non-cash payments, because a cash price is shown
		// as text alone.
		bool active = (PaymentType.Cash != _storeData.payment);
		_SpritePriceIcon.gameObject.SetActive(active);

		_LabelPrice.color = _PriceColorNormal;
		if( _storeData.payment == PaymentType.Cash )
		{
			string productId = string.Empty;
			// The product id comes from the IsOneStore flag and selects which market entry's
			// localized price string is used.
			if (Benzene.Instance.IsOneStore == true)
			{
				productId = initData.oneProductId;
			}
			else
			{
				productId = initData.aosProductId;
			}

			MarketItemData item = BenzeneManager.Instance.GetMarketItemData(productId);
			if (item != null)
			{
                _LabelPrice.text = item.price;
            }
			else
			{
				// Without market data the stored price is scaled down by 100: a price of 1200
				// shows as "12".
				_LabelPrice.text = (initData.price * 0.01).ToString();
			}
		}
		else
		{
			_LabelPrice.text = string.Format("{0:#,###}", initData.price);
			// For ruby payments, the price turns red when the user's ruby balance is below the
			// price. The color was reset to normal earlier, so an earlier red does not carry over.
			if( Singleton<PlayDataManager>.Instance.UserData.ruby < _storeData.price )
				_LabelPrice.color = _PriceColorRed;
		}

		// Without an VALRARIX login a caution popup opens, under the top stage window in play modes.
		if(Benzene.Instance.IsValrarixLogin == false)
		{
			if(GameFramework.Instance.GetGameModeType() == GameModeType.SCN_Battle || GameFramework.Instance.GetGameModeType() == GameModeType.Bonus || GameFramework.Instance.GetGameModeType() == GameModeType.Stage)
				UIManager.Instance.CreateUI(CautionIDPUIName, true, true, UIManager.Instance.topStageWindowUI.transform, true);
			else
				UIManager.Instance.CreateUI(CautionIDPUIName, true, true, null, true);
		}
	}
	
	/// <summary>
	/// Returns the first item count of the matching in-app bonus event document, or 0 when the
	/// entry is null or no bonus event applies.
	/// </summary>
	public int getBonus(StoreData storeData)
	{
		if (storeData == null)
			return 0;

		InAppEvent inappEvent = null;
		InAppEvent.EventDoc evtDoc = null;
		if (BenzeneClientEvent.GetInAppBonusEvent(storeData, out inappEvent, out evtDoc) == false)
		{
			return 0;
		}
		
		return evtDoc.itemcounts[0];
	}

	void ShowTopStageUI(bool isShow)
	{
		// Any alpha fade still running on the top stage UI is removed first, so a fade-in and a
		// fade-out never run on it together.
		UIAlphaProcessor.Instance.Remove(UIManager.Instance.topStageUI.gameObject);

		if(isShow)
		{
			UIManager.Instance.topStageUI.gameObject.SetActive(true);

			UIAlphaProcessor.Instance.AddUI(UIManager.Instance.topStageUI, 0f, 1f, 5f, null);
		}
		else
		{		
			// Hiding fades alpha from 1 to 0. The object is deactivated only in the finish
			// callback, so it stays visible while it fades.
			UIAlphaProcessor.Instance.AddUI(UIManager.Instance.topStageUI, 1f, 0f, -5f, OnNotify_TopStageHideFinished);
		}
	}
	
	void OnNotify_TopStageHideFinished(UIRect ui, float finalAlpha)
	{
		// Deactivates only if the object is still active, which makes a repeated or late callback
		// harmless.
		if(UIManager.Instance.topStageUI.gameObject.activeSelf)
			UIManager.Instance.topStageUI.gameObject.SetActive(false);
	}

	void OnDisable()
	{
		if(GameFramework.Instance.GetGameModeType() == GameModeType.SCN_Battle || GameFramework.Instance.GetGameModeType() == GameModeType.Bonus || GameFramework.Instance.GetGameModeType() == GameModeType.Stage)
		{
			TimeManager.Instance.ReleaseTimeScale(_timeScaleKey);

			// While a UI_ShopRuby window exists, the top stage UI stays hidden and ReleseUIBase is
			// not called here. The time scale is released in any case.
			if(UIManager.Instance.GetUI<UI_ShopRuby>() == null
			   && StageManager.IsExistInstance() && StageManager.Instance.IsPlaying())
			{
				ShowTopStageUI(true);

				if(UIManager.Instance.GetUI<UI_AugmentationForces>(UI_AugmentationForces.UIName) != null)
				{
					playBlurOnAwake = true;
					playGreyScaleOnAwake = true;
				}

				ReleseUIBase();
				
				playBlurOnAwake = false;
				playGreyScaleOnAwake = false;
			}

			// Destroys the HUD only when this popup created it in OnEnable, then clears the
			// reference.
			if(_IngameShopHUD != null)
			{
				UIManager.Instance.DestroyUI(UI_InGameShopHUD.UIName);
				_IngameShopHUD = null;
			}
		}
	}

	public void ConnentVALRARIX()
	{
		// Closes through the back button when it is active, otherwise through the close button,
		// and otherwise by closing the current shop directly.
		if(_buttonBack.activeSelf) OnClickBack();
		else if(_buttonClose.activeSelf) OnClickClose();
		else DestroySelf();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		ReleseUIBase();

		// The caution popup opened by Initialize is destroyed together with this popup, if it
		// still exists.
		if(UIManager.Instance.GetUI<UI_CautionVALRARIX>(CautionIDPUIName))
			UIManager.Instance.DestroyUI(CautionIDPUIName);
	}

	public void DestroySelf()
	{
		UIManager.Instance.DestroyCurrentShop(false);
	}
	public void OnClickBuy()
	{
		// Dispatches on the stored payment type. It relies on Initialize having built the table
		// and set _storeData.
		if( _funcOnClickBuyList[(int)_storeData.payment] != null )
			_funcOnClickBuyList[(int)_storeData.payment]();
	}

	public void OnClickBuy_PayRuby()
	{
		// When rubies are short, a message box is shown instead. It is given this gameObject and
		// the name moveRubyShop, so the shown method is its callback.
		if( Singleton<PlayDataManager>.Instance.UserData.ruby < _storeData.price )
		{
			string message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(14);
			UIManager.Instance.MessageBox(message, gameObject, "moveRubyShop", string.Empty, false);
			return;
		}
		cCG_PURCHASE_STORE_ITEM_REQ req = new cCG_PURCHASE_STORE_ITEM_REQ();
		req.storeGuid = _storeData.id;
		NetManager.Instance.SendPacket(ePacketOpcode.CG_PURCHASE_STORE_ITEM_REQ, ePacketOpcode.GC_PURCHASE_STORE_ITEM_RES, req, true);

		// The popup closes right after sending and does not wait for the response opcode passed to
		// SendPacket.
		DestroySelf();
	}

	public void OnClickBuy_PayCash()
	{
		cCG_PURCHASE_STORE_ITEM_REQ req = new cCG_PURCHASE_STORE_ITEM_REQ();
		req.storeGuid = _storeData.id;

		// Android uses the IsOneStore or the aos product id, and iPhone uses the ios id. The id is
		// also stored as purchasedProductId. On any other platform no purchase call is made, but
		// the shop still closes.
		if ((int)Application.platform == (int)RuntimePlatform.Android)
		{
			if (Benzene.Instance.IsOneStore == true)
			{
				BenzeneManager.Instance.Purchase(_storeData.oneProductId);
				Singleton<NetDataManager>.Instance.Store.purchasedProductId = _storeData.oneProductId;
			}
			else
			{
				BenzeneManager.Instance.Purchase(_storeData.aosProductId);
				Singleton<NetDataManager>.Instance.Store.purchasedProductId = _storeData.aosProductId;
			}
		}
		else if ((int)Application.platform == (int)RuntimePlatform.IPhonePlayer)
		{
			BenzeneManager.Instance.Purchase(_storeData.iosProductId);
			Singleton<NetDataManager>.Instance.Store.purchasedProductId = _storeData.iosProductId;
		}

		DestroySelf();
	}

	// message callback
	void moveRubyShop()
	{
		UIManager.Instance.CreateShop(EShopType.Ruby);
	}
}
