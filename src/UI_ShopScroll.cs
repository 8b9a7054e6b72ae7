/*
 * Runs the scroll shop page. It clones a hidden slot template for each Heart-type store entry,
 * stacking them 175 units apart. A listener on ScrollManager keeps the slots' disable overlays in
 * step with the player's scroll count. The page also lets the player request scrolls from friends,
 * first connecting the social account when no friend list is loaded, and send invites.
 */
using UnityEngine;

public class UI_ShopScroll : UI_SubShopBase
{
	public GameObject 		originUI_ShopScrollSlot;
	public UIButton			buttonRequestScroll;
	public UIButton			buttonInvite;
	public float			buttonRequestScrollDelay = 5.0f;
	
	public UI_ShopScroll() : base(EShopType.Scroll)
	{
	}

    public void Awake()
	{
        // Hiding the template before Init also keeps it out of OnScrollChanged, which skips
        // inactive children.
        if (originUI_ShopScrollSlot)
		{
			originUI_ShopScrollSlot.SetActive(false);
		}
		
		Init();
    }
	
	public void CreateShopSlots()
	{
		// Factories
		StoreDataHandler storeDataHandler = Singleton<GameDataManager>.Instance.storeDataHandler;

		int dataCount = storeDataHandler.GetCount();
        // slotIndex advances only for Heart entries, so the slots stay contiguous; the third one
        // sits 350 units below the template.
        int slotIndex = 0;

		for (int i = 0; i < dataCount; ++i)
		{
			var storeData = storeDataHandler.GetStoreDataByIndex(i);
			if (null == storeData)
			{
				continue;	// should never happening
			}

			if (storeData.type == StoreItemType.Heart) // it must be Heart, or you got something wrong!!
			{
				CreateShopSlot(slotIndex++, storeData);
			}
		}
	}
	
	
	private void CreateShopSlot(int slotNum, StoreData storeData)
	{
		GameObject obj = UnityEngine.Object.Instantiate(originUI_ShopScrollSlot) as GameObject;
		obj.transform.parent = originUI_ShopScrollSlot.transform.parent;
		obj.SetActive(true);
		
		UI_ShopScrollSlot script = obj.GetComponent<UI_ShopScrollSlot>();
		if (null != script)
		{
			script.slotNum = slotNum;

			Vector3 pos = originUI_ShopScrollSlot.transform.localPosition;
			pos.y = pos.y - (slotNum * 175);
			script.transform.localPosition = pos;

			script.transform.localScale = Vector3.one;
			script.SetShopSlot(storeData);
			script.SetBgColor(slotNum);
			script.UpdateButtonState(Singleton<ScrollManager>.Instance.scroll);
		}
	}

	public void OnRequestScroll()
	{
		// Without a loaded friend list, the player is asked to connect. The message box calls back
		// by method name, so renaming OnConnectSns or OnCancelRequestScroll breaks its buttons.
		if (null == Singleton<NetDataManager>.Instance.Friend.facebookFriendListRes)
		{
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(77),
													 this.gameObject, "OnConnectSns", "OnCancelRequestScroll");
			return;
		}
		
		Singleton<UIManager>.Instance.CreateUI("RequestScroll", false);
	}
	
	public void ReceivedFbFriendList()
	{	
		Singleton<UIManager>.Instance.CreateUI("RequestScroll", false);
	}
	
	void OnConnectSns(UI_MessageBox ui)
	{
		// The request button stays disabled for buttonRequestScrollDelay seconds. Invoke finds
		// EnableButtonRequestScroll by name.
		buttonRequestScroll.isEnabled = false;
		Invoke("EnableButtonRequestScroll", buttonRequestScrollDelay);
		
		if (Singleton<BenzeneManager>.Instance.IsBenzeneFaceBookConnected())
		{
			Singleton<SnsConnectManager>.Instance.ReqFriendList();
		} 
		else 
		{
        	Singleton<BenzeneManager>.Instance.BenzeneFaceBookSnsConnect();
		}
	}
	
	void EnableButtonRequestScroll()
	{
		buttonRequestScroll.isEnabled = true;		
	}
	
	void OnCancelRequestScroll(UI_MessageBox ui)
	{
	}
	
	public void OnInviteFriend()
	{
		Singleton<BenzeneManager>.Instance.BenzeneFaceBookInvite(string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(100),Singleton<PlayDataManager>.Instance.UserData.playerName), string.Format(Singleton<GameDataManager>.Instance.textDataHandler.GetText(158)));
	}
	
	void SetGoldPrice()
	{
	}
	
	void SetRubyPrice()
	{
	}


	public void Init()
	{
		CreateShopSlots();
        // The listener is added with +=, so each further Init call adds another subscription.
        Singleton<ScrollManager>.Instance.updateScrollListener += OnScrollChanged;
	}
	
	void OnScrollChanged()
	{
		// Slots are not kept in a list, so every active sibling of the template that carries a
		// UI_ShopScrollSlot is refreshed.
		Transform parent = originUI_ShopScrollSlot.transform.parent;
		
		if (null == parent) return;
		
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform child = parent.GetChild(i);
			
			if (null == child) continue;
			
			if (!child.gameObject.activeSelf) continue;
			
			UI_ShopScrollSlot slot = child.GetComponent<UI_ShopScrollSlot>();
			
			if (null == slot) continue;
			
            slot.UpdateButtonState(Singleton<ScrollManager>.Instance.scroll);
		}
	}
	
    protected override void OnDestroy()
	{
		base.OnDestroy();

        // Removes the listener added in Init, and skips this when ScrollManager no longer exists.
        if (Singleton<ScrollManager>.IsExistInstance()) {
            Singleton<ScrollManager>.Instance.updateScrollListener -= OnScrollChanged;
        }
	}
}
