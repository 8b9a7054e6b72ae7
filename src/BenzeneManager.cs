/*
 * Singleton front end for the Benzene platform SDK. It holds login flags, the chosen server type
 * and store item data, and builds requests with a typed callback for mail, events, purchases,
 * store items, notifications and Facebook. Init, device login and ValraRix login register their
 * callbacks in a pending list. UpdateBenzene ticks each pending callback until
 * CompleteBenzeneCallback removes it.
 */
using System.Collections.Generic;
using System;

public class BenzeneManager : Singleton<BenzeneManager> {

	public bool IsInit { get; set; }                // benzene 초기화 됬는가.
	public bool IsDeviceLogin { get; set; }         // benzene 디바이스 로그인 됬는엔가.
	public bool IsTryValrarixLogin { get; set; }         // benzene valrarix--> 계정엔동 시도 됨.
	public string MarketUrl { get; set; }			// 마켓url
	public string Ncode { get; set; }				// 유저 nCode
	public const int MaxCallBackCount = 5;
	/// <summary>
	/// Pending callbacks: added by StartBenzeneInit, StartDeviceLogin and StartValrarixLogin,
	/// ticked in UpdateBenzene and removed in CompleteBenzeneCallback.
	/// </summary>
	private List<BenzeneDefaultCallback> _benzeneCallbacks = new List<BenzeneDefaultCallback>();
	/// <summary>
	/// Game identifier passed to Benzene.Initialize together with gameVer.
	/// </summary>
	public string gameId = "kf";
	public string gameVer = string.Empty;
	
	public bool debugLogin = false;		        // 디컨서트 용
	public string debugLoginId = "ConqTest1";

	/// <summary>
	/// Picks the gateway in GetBenzeneServerIP.
	/// </summary>
	public ServerType serverType = ServerType.Dev;

	/// <summary>
	/// Returns null when productId is not in dicMarketItemData.
	/// </summary>
	public MarketItemData GetMarketItemData(string productId)
	{
		MarketItemData data = null;
		if(dicMarketItemData.TryGetValue(productId, out data))
		{
			return data;
		}

		return null;
	}

	public Dictionary<string, MarketItemData> dicMarketItemData = new Dictionary<string, MarketItemData>();


    #region Benzene Custom CallBack

    public System.Collections.Generic.List<string> logs;
	#endregion


	/// <summary>
	/// Clears the three login flags; StartBenzeneInit calls this before starting a new
	/// initialization.
	/// </summary>
	public void Init()
	{
		IsInit = false;
		IsDeviceLogin = false;
		IsTryValrarixLogin = false;
	}



	public System.Collections.IEnumerator BenzeneInit(BenzeneDefaultCallback callBack)
	{
		yield return null;
	}

	/// <summary>
	/// Compares exact runtime types, so a subclass of the given type does not count as a match.
	/// </summary>
	public bool IsBenzeneCallbackByType(Type type)
	{
		for (int i = 0; i < _benzeneCallbacks.Count; ++i)
		{
			if (_benzeneCallbacks[i].GetType() == type)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns the gateway for serverType; Dev and any type not listed fall to the default branch.
	/// </summary>
	public string GetBenzeneServerIP()
	{
		switch (serverType)
		{
			case ServerType.Alpha:
				return "http://10.0.0.109:2999";
			case ServerType.Beta:
				return "http://gateway.service.example:2999";
			case ServerType.Release:
				return "http://gateway.service.example:2999";
			case ServerType.BDev:
				return "http://10.0.0.66:2999";
			default:
				return "http://10.0.0.65:2999";
        }
	}

	public void StartBenzeneInit(BenzeneDefaultCallback callBack, bool bConsole = false)
	{
		if (Benzene.Instance != null && !string.IsNullOrEmpty(GetGameToken()))
		{
			Benzene.Instance.Release();
		}


		Init();
		StartCoroutine(BenzeneInit(callBack));

        // 콜백 집합에 콜백을 추가한다.
        _benzeneCallbacks.Add(callBack);

		gameVer = UnityEngine.Application.version.ToString();
		if(!bConsole)
		{

            if (Singleton<BenzeneManager>.Instance.serverType != ServerType.Release)
            {
                Singleton<GameFramework>.Instance.SetVersion("KF_R_" + UnityEngine.Application.version.ToString() + "." + Singleton<PatchManager>.Instance.ResourceVersion.ToString());
            }
            else
            {
                Singleton<GameFramework>.Instance.SetVersion("KF_R_" + UnityEngine.Application.version.ToString() + "." + Singleton<PatchManager>.Instance.ResourceVersion.ToString());
            }
        }

		Benzene.Initialize(gameId, gameVer, callBack);
	}

	/// <summary>
	/// Returns an empty string until IsDeviceLogin is set, so StartBenzeneInit skips the release
	/// before the first login.
	/// </summary>
	public string GetGameToken()
	{
		if (Singleton<BenzeneManager>.Instance.IsDeviceLogin)
		{
			return Benzene.Instance.GameToken;
		}

		return string.Empty;
	}

	public void StartDeviceLogin(BenzeneDefaultCallback callBack)
	{       
        // 콜백 집합에 콜백을 추가한다.
		_benzeneCallbacks.Add(callBack);

		// The callback is registered first so that it receives update ticks while the login is
		// pending.
		Benzene.Instance.DeviceLogin(callBack, false);
	}


	public void StartValrarixLogin(BenzeneDefaultCallback callBack)
	{
        // 콜백 집합에 콜백을 추가한다.
        _benzeneCallbacks.Add(callBack);		

		// The SNS type enum is passed to the SDK as an int.
		Benzene.Instance.ValrarixLogin((int)BenzeneSnsType.Procon, callBack);
	}

	public void BenzeneAuthCheck()
    {
		Benzene.Instance.AuthCheck(new BenzeneCallBack.BenzeneAuthCheckCallBack());
    }

	/// <summary>
	/// The present tab requests mail type list "1,6" and the friend tab requests "2,3,4,5", each
	/// with 30 entries from mailIdx. Any other tab sends no request.
	/// </summary>
	public void BenzeneGetMailList(UI_MailBox.TabMailBoxType mailBoxType, int count, int mailIdx)
    {
		if(mailBoxType == UI_MailBox.TabMailBoxType.MailBoxPresent)
		{
            Benzene.Instance.GetMailList(new BenzeneCallBack.BenzeneGetMailListCallBack(mailBoxType, count), "1,6" , mailIdx , 30);
			return;
        }
		else if( mailBoxType == UI_MailBox.TabMailBoxType.MailBoxFriend )
		{
			Benzene.Instance.GetMailList(new BenzeneCallBack.BenzeneGetMailListCallBack(mailBoxType, count), "2,3,4,5" , mailIdx , 30 );
			return;
        }
        
    }

	public void BenzeneGetMailLists()
    {
		// Asks for mail counts over the combined type list "1,2,3,4,5,6".
		Benzene.Instance.GetMailCount("1,2,3,4,5,6", new BenzeneCallBack.BenzeneGetMailCountCallBack() );
    }

	/// <summary>
	/// Collects the product IDs of Cash store entries. It uses oneProductId on OneStore and
	/// aosProductId otherwise, and skips null entries and empty IDs.
	/// </summary>
	public void BenzeneGetItemsInfo()
	{
		System.Collections.ArrayList productIds = new System.Collections.ArrayList();
		StoreDataHandler storeDataHandler = Singleton<GameDataManager>.Instance.storeDataHandler;

		int count = storeDataHandler.GetCount();
		System.Collections.Generic.List<StoreData> cashItemList = new System.Collections.Generic.List<StoreData>();
		for(int i = 0; i < count; i++)
		{
			StoreData storeData = storeDataHandler.GetStoreDataByIndex(i);
			if(storeData == null)
				continue;

			if(storeData.payment == PaymentType.Cash)
			{
				if(Benzene.Instance.IsOneStore)
				{
					if(!string.IsNullOrEmpty(storeData.oneProductId))
						productIds.Add(storeData.oneProductId);
				}
				else
				{
					if(!string.IsNullOrEmpty(storeData.aosProductId))
						productIds.Add(storeData.aosProductId);
				}
			}
		}

		Benzene.Instance.GetItemsInfo(productIds, new BenzeneCallBack.BenzeneGetItemListCallback());
	}         

    #region Facebook

    public void BenzeneFaceBookInit()
    {
		Benzene.Instance.SnsInit(Benzene.SNS_FACEBOOK);
    }
	
	public void BenzeneFaceBookSnsConnect()
	{
		// An existing Facebook connection is dropped before reconnecting.
		if (Benzene.Instance.IsSnsConnect(Benzene.SNS_FACEBOOK))
			BenzeneFaceBookSnsDisConnect();
		
		Benzene.Instance.SnsConnect(Benzene.SNS_FACEBOOK, new BenzeneFaceBookCallBack.SnsConnectCallback());
	}
	
	public void BenzeneFaceBookSnsDisConnect()
	{
		if(Benzene.Instance.IsSnsConnect(Benzene.SNS_FACEBOOK))
			Benzene.Instance.SnsDisConnect(Benzene.SNS_FACEBOOK, new BenzeneFaceBookCallBack.SnsDisConnectCallback());
	}

	public void BenzeneFaceBookGetFriend()
    {
	}

	public void BenzeneFaceBookInvite(string title, string message)
	{
		// Invites are sent only while Facebook is connected.
		if (!Benzene.Instance.IsSnsConnect(Benzene.SNS_FACEBOOK))
			return;

		Benzene.Instance.SnsInvite(Benzene.SNS_FACEBOOK, title, message, new BenzeneFaceBookCallBack.SnsInviteCallback());
	}
	
	public bool IsBenzeneFaceBookConnected()
	{
		return Benzene.Instance.IsSnsConnect(Benzene.SNS_FACEBOOK);
	}
	
	#endregion //Facebook

	public void UpdateBenzene()
	{
		// Each non-null registered callback gets one OnUpdateBenzeneCallback call per
		// UpdateBenzene call.
		for (int i = 0; i < _benzeneCallbacks.Count; ++i)
		{
			if (_benzeneCallbacks[i] != null)
			{
				_benzeneCallbacks[i].OnUpdateBenzeneCallback();
			}
		}
	}

	public void CompleteBenzeneCallback(BenzeneDefaultCallback benzeneCallback)
	{
		// List.Remove drops only the first matching entry.
		_benzeneCallbacks.Remove(benzeneCallback);
	}

	/// <summary>
	/// 로컬노티피케이션 설정.
	/// </summary>
	/// <param name="localNotificationReservedType">로컬 노티피케이션 예약 타입.</param>
	/// <param name="localNotificationType">Local notification type.</param>
	/// <param name="title">Title.</param>
	/// <param name="message">Message.</param>
	/// <param name="time">Time.</param>
	public void SetLocalNotification(LocalNotificationReservedType localNotificationReservedType, LocalNotificationType localNotificationType, string title, string message, DateTime time)
	{
		// The enums are sent as ints and the time as text in "yyyy-MM-dd HH:mm:ss" form.
		Benzene.Instance.SetLocalNotification((int)localNotificationReservedType , (int)localNotificationType, title , message , time.ToString("yyyy-MM-dd HH:mm:ss") );	
	}

	/// <summary>
	/// 로컬노티피케이션 해제.
	/// </summary>
	/// <param name="localNotificationReservedType">Local notification reserved type.</param>
	public void CancelLocalNotification(LocalNotificationReservedType localNotificationReservedType)
	{
		Benzene.Instance.CancelLocalNotification( (int)localNotificationReservedType );
	}

	public void Purchase( string purchaseId )
	{
		Benzene.Instance.Purchase(purchaseId , new BenzeneCallBack.BenzenePurchaseCallback() );
	}

	public void GetEvent()
	{
		Benzene.Instance.GetEvent( new BenzeneCallBack.BenzeneGetEventCallBack() , 0);
	}

    public void GetEvent(int eventIdx)
    {
        // Fetches one event by its index, unlike the parameterless overload that passes 0.
        Benzene.Instance.GetEvent(eventIdx, new BenzeneCallBack.BenzeneGetEventIdxCallBack());
    }

	public void GetClientGroupEvent(int groupType = 0, int marketType = 0, int groupIdx = 0 )
	{  
        // All three filters default to 0 when omitted.
        Benzene.Instance.GetClientGroupEvent(new BenzeneCallBack.BenzeneGetClientGroupEvent() ,  groupType, marketType , groupIdx);
	}

    public void CheckLoginEvent()
    {
        Benzene.Instance.CheckLoginEvent(new BenzeneCallBack.BenzeneCheckLoginEvent());
    }


    public void CheckAttendEvent()
	{
		Benzene.Instance.CheckAttendEvent( new BenzeneCallBack.BenzeneCheckAttendEvent() );
	}

	public void ReceiveEventItem( int eventIdx)
	{
		Benzene.Instance.ReceiveEventItem( eventIdx , new BenzeneCallBack.BenzeneReceiveEventItem());
	}
}
