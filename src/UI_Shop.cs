/*
 * Drives the main shop screen. Each time it is enabled, it resets the slot disable overlays, the
 * gacha lock group and the banner panel. It then marks slots that have a running in-app event with
 * an icon and a countdown label: slot 0 shows the billing event that ends first, and every other
 * slot shows the earliest-ending event for its shop type. A per-slot coroutine, held in SlotInfo,
 * refreshes the countdown each second and re-evaluates all slots when it expires. Button handlers
 * open sub-shops through UIManager, or show a message when a shop is closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//#.#Mark 상점 Shop UI 관리 클래스
public class UI_Shop : UI_SubShopBase
{
	/// <summary>
	/// Per-slot widgets. Initialize casts each array index to ShopSlotType, so the inspector order
	/// follows that enum.
	/// </summary>
	[System.Serializable]
	class SlotInfo
	{
		public UIButton _UIButton;
		public UISprite _UIDisable;
		public UISprite _UIEventIcon;
		public UILabel _LabelEventRemainTime;
		/// <summary>
		/// Handle of the running countdown, kept so showSlotEvent can stop it before starting
		/// another and updateEventTime can clear it when it ends.
		/// </summary>
		public Coroutine _CoEventTimeUpdate;
	}

	enum ShopSlotType
	{
		Ruby = 0,
		HeroBox,
		ScenarioItem
	}

	[SerializeField] SlotInfo[] _slotInfo;

	//잠금 Lock 영역
	public GameObject _GroupLockGacha;

	[SerializeField] UI_BannerPanel _BannerPanel;

	public UI_Shop() : base(EShopType.Main)
	{
	}

	/// <summary>
	/// Shared by every UI_Shop instance and set when the type is initialized, so the notice list is
	/// fetched only once more than 30 seconds have passed since then or since the previous fetch.
	/// </summary>
	private static DateTime preEventUpdate = DateTime.Now;
	public void Awake()
	{
		base.Awake();
		double check = 30.0f;

		if( DateTime.Now.Subtract(preEventUpdate).TotalSeconds > check ) {
			preEventUpdate = DateTime.Now;
			Benzene.Instance.GetNoticeList("1,2,3" , new BenzeneCallBack.BenzeneGetNoticeListCallBack() );
		}
	}

	public void OnEnable()
	{
		Initialize();
	}

	public void Initialize()
	{
		// Cancels any pending Invoke calls on this component before the screen is rebuilt.
		CancelInvoke();
		_BannerPanel.bannerClear();
		
		// Every slot starts enabled with its overlay hidden, and the checks below disable
		// individual slots again.
		for( int i = 0 ; i < _slotInfo.Length ; i++ )
			SetActiveSlot( (ShopSlotType)i , true );

		if( !isOpen_ItemShop() ) {
			SetActiveSlot( ShopSlotType.ScenarioItem , false );
		}

		if( _GroupLockGacha != null ) 
			_GroupLockGacha.SetActive( Singleton<PlayDataManager>.Instance.IsOpenGacha() == false );

		updateEvent();
		_BannerPanel.createBannerSlot();
	}

	public void Refresh()
	{
		Initialize();
	}
	
	void SetActiveSlot( ShopSlotType type , bool active )
	{
		int index = (int)type;
		// Out-of-range types are ignored, so an inspector array shorter than the enum is
		// tolerated.
		if( index < 0 || index >= _slotInfo.Length )
			return;

		SlotInfo slotInfo = _slotInfo[index];
		// Enabling a slot hides its disable overlay, and disabling it shows the overlay.
		if( slotInfo._UIDisable != null )
			slotInfo._UIDisable.gameObject.SetActive( !active );
	}
	
	public void OnShopGold()
	{
		Singleton<UIManager>.Instance.CreateShop( EShopType.Gold );
	}
	
	public void OnShopRuby()
	{
		Singleton<UIManager>.Instance.CreateShop( EShopType.Ruby );
	}
	
	public void OnShopCastleDefenceSword()
	{
		//20140924 수정 성지방어전 개방 레벨 체크
		if( Singleton<PlayDataManager>.Instance.isOpenDefCastleMode() ) {
			Singleton<UIManager>.Instance.CreateShop( EShopType.DefSword );
		}
		else {
			MessageData msgData = Singleton<GameDataManager>.Instance.messageDataHandler.GetData( 560 );
			if( msgData != null ) {
				Singleton<UIManager>.Instance.MessageBox( msgData.text , false );
			}
		}
	}

	public void OnShopGacha()
	{
		// A closed gacha is reported with an instant message instead of a modal box, and nothing
		// is shown when the text is empty.
		if( Singleton<PlayDataManager>.Instance.IsOpenGacha() ) {
			Singleton<UIManager>.Instance.CreateShop( EShopType.Gacha);
		}
		else {
			string message = Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage( 1631 );
			
			if( !String.IsNullOrEmpty( message ) ) {
				Singleton<UIManager>.Instance.AddInstantMessage( message , 0.0f );
			}
		}
	}
	
	public void OnForumHome()
	{
		Benzene.Instance.NaverPlugHome();
    }

	public void OnForumEvent()
	{
		Benzene.Instance.NaverPlugEvent();
    }

    //퀘스트 자동 두루마리 상점
    public void OnShopScroll()
    {
        Singleton<UIManager>.Instance.CreateShop(EShopType.Scroll);
    }

    public bool isOpen_ItemShop() {
        return true;
    }
    //서포트 아이템 상점
    public void OnShopSupportItem()
    {
        if( isOpen_ItemShop()) {
            Singleton<UIManager>.Instance.CreateShop(EShopType.SupportItem);
        }
        else {
            MessageData msgData = Singleton<GameDataManager>.Instance.messageDataHandler.GetData(560);
            if (msgData != null) {
                Singleton<UIManager>.Instance.MessageBox(msgData.text, false);
            }
        }
    }

	private void updateEvent()
	{
		for( int i = 0 ; i < _slotInfo.Length ; i++ ) {
            // Slot 0 is the billing group and takes its event from a different lookup than the
            // other slots.
            if(0 == i) {
                updateGroupBillingEvent(0);
            }
            else {
                updateEvent(i);
            }
        }
	}

    private void updateGroupBillingEvent(int eventSlot) {
        if( eventSlot < 0 || eventSlot >= _slotInfo.Length )
            return;
        
        InAppEvent eventData = Singleton<NetDataManager>.Instance.ClientEvent.GetFirstCloseInAppEvent( eEventType.EventType_Billing , true );
        // A null event hides the slot's icon and countdown label.
        showSlotEvent( eventSlot , eventData );
    }

    private void showSlotEvent( int eventSlot , InAppEvent eventData ) {
        SlotInfo slotInfo = _slotInfo[eventSlot];

        if( slotInfo._UIEventIcon != null )
            slotInfo._UIEventIcon.gameObject.SetActive( eventData != null );
        
        if( slotInfo._LabelEventRemainTime != null ) {
            slotInfo._LabelEventRemainTime.gameObject.SetActive( eventData != null );
            if( eventData != null ) {
                // enddate is compared with UtcNow here and in updateEventTime, so it is treated as
                // a UTC time.
                TimeSpan remainTime = eventData.enddate.Subtract(DateTime.UtcNow);
                slotInfo._LabelEventRemainTime.text = getRemainTimeText( remainTime );
                // Stopping the earlier countdown keeps one coroutine per slot when Initialize runs
                // again.
                if( slotInfo._CoEventTimeUpdate != null ) {
                    StopCoroutine( slotInfo._CoEventTimeUpdate );
                    slotInfo._CoEventTimeUpdate = null;
                }
                slotInfo._CoEventTimeUpdate = StartCoroutine( updateEventTime( eventSlot , slotInfo._LabelEventRemainTime , eventData.enddate ) );
            }
        }
    }

    private void updateEvent( int slot ) {
        // The running in-app event of this slot's shop (ShopType is the slot + 1) that ends first.
        InAppEvent eventData = null;
        foreach( InAppEvent iaEvent in Singleton<NetDataManager>.Instance.ClientEvent.inAppEvent ) {
            // With equal end dates, the strict comparison keeps the first event found. For
            // example, slot 2 considers only events with shoptype 3.
            if( iaEvent.shoptype == slot + 1 && BenzeneClientEvent.checkEventTime( iaEvent ) && ( eventData == null || iaEvent.enddate < eventData.enddate ) )
                eventData = iaEvent;
        }
        showSlotEvent( slot , eventData );
    }

    IEnumerator updateEventTime( int slotNum, UILabel label, DateTime EndTime )
    {
        while( true ) {
            TimeSpan remainTime = EndTime.Subtract( DateTime.UtcNow );

            // After the end passes, the loop stops, the handle is cleared and all slots are
            // re-evaluated, which may start a countdown for the next event or hide the icon.
            if( remainTime.TotalSeconds < 0 )
                break;
            
            label.text = getRemainTimeText(remainTime);
            yield return new WaitForSeconds(1f);
        }

        _slotInfo[slotNum]._CoEventTimeUpdate = null;
        updateEvent();
    }

    string getRemainTimeText( TimeSpan remainTime )
    {
        // For example, 1 day 3 h 20 m formats DayHourMinTextId with 1, 3 and 20, while 0 days 5 h
        // 7 m formats text 15127 with 5 and 7.
        if( remainTime.Days > 0 )
            return Singleton<GameDataManager>.Instance.textDataHandler.GetText( PlayDataManager.DayHourMinTextId, remainTime.Days, remainTime.Hours, remainTime.Minutes );
        else
            return Singleton<GameDataManager>.Instance.textDataHandler.GetText( 15127, remainTime.Hours, remainTime.Minutes );
    }
}
