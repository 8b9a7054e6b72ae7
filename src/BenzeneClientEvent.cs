/*
 * Keeps the client's lists of billing, attendance, shop, item-use, mission and in-app events, and
 * answers lookups over them. In-app events hold a dictionary of per-product docs. The lookups
 * filter these events by event type, by whether the end date is still after the current UTC time,
 * and by whether any doc names a product. GetInAppBonusEvent is static and reads the in-app list
 * through the ClientEvent instance held by NetDataManager, not through `this`. It shares the
 * expiry test in checkEventTime. The classes after BenzeneClientEvent are the plain payload shapes
 * these lists hold.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class BenzeneClientEvent
{
	public enum EWaitEventIdx
	{
		Failed = -1,
		success = 0,
	}

	public enum EventGroupType
	{
		None = 0,
		Normal = 1,
		GameShop = 2,
		InApp = 3,		// 캐시상품, 빠쥴용 계산권
		Forum = 4,
		Mission = 5,
		Attend = 6,
	}

	public enum ShopType
	{
		None = 0,
		Ruby = 1,
		Gacha = 2,
		ScenarioItem = 3,
		ShopMain = 100,
		//커뮤니티
		ForumHome = 20000,
		ForumEvent = 20001,
	}

	/// <summary>
	/// Linear search by idx that returns the first match, or null when none matches, as List.Find
	/// does.
	/// </summary>
	public BillingEvent  FindBillingEvent( int idx )
	{
		return billingevent.Find( x => x.idx == idx );
	}

	/// <summary>
	/// Same lookup as FindBillingEvent, over the item-use list.
	/// </summary>
	public ItemUseEvent FindItemUseEvent( int idx )
	{
		return itemuseevent.Find( x => x.idx == idx );
	}

	public Action									OnChagedEventDataListener;

	public BenzeneClientEventIdx idxEvent;

	public List<BillingEvent>               billingevent   		  = new List<BillingEvent>();
	public List<AttendEvent>				attendevent   		  = new List<AttendEvent>();
	public List<GameShopEvent>				gameshopevent		  = new List<GameShopEvent>();
	public List<ItemUseEvent>				itemuseevent   		  = new List<ItemUseEvent>();
	public List<MissionEvent>				missionevent		  = new List<MissionEvent>();
	public List<InAppEvent> 				inAppEvent    		  = new List<InAppEvent>();

	public List<AttendEvent> 				receivedNewAttendEvent= new List<AttendEvent>(); //새로 받은 출석 이벤트

	/// <summary>
	/// 사용중인 인앱상품이벤트중 일반 이벤트 중에 이벤트 기간이 제일 적은 것을 가져옴. hasProductName여부는 상품이 지정된 이벤트인지 보는 것.
	/// </summary>
	public InAppEvent GetFirstCloseInAppEvent( eEventType eventtype, bool hasProductName )
	{
		// Stays null when no event of this type is still running with the requested product
		// setting.
		InAppEvent result = null;
		for( int i = 0; i < inAppEvent.Count; i++ )
		{
			InAppEvent iaEvent = inAppEvent[i];
			if( iaEvent.eventtype != eventtype ) continue;
			if( hasProductName != hasProductNameEvent( iaEvent ) ) continue;
			// The end date is compared with UtcNow, so it is expected in UTC; events already ended
			// are skipped.
			TimeSpan timespan = (iaEvent.enddate - System.DateTime.UtcNow);
			if( timespan.TotalSeconds <= 0 ) continue;
			// Keeps the event that ends soonest. For example, with one ending in 2 hours and one
			// in 30 minutes, the 30-minute one wins. On equal ticks the earlier one in the list
			// stays.
			if( result == null || iaEvent.enddate.Ticks < result.enddate.Ticks )
				result = iaEvent;
		}
		return result;
	}

	public bool hasProductNameEvent( InAppEvent eventData )
	{
		if( eventData == null ) return false;
		// A missing or empty doc dictionary counts as "no product".
		if( eventData.eventdoc == null || eventData.eventdoc.Count <= 0 )
			return false;

		Dictionary<string, InAppEvent.EventDoc>.Enumerator etor = eventData.eventdoc.GetEnumerator();
		while( etor.MoveNext() )
		{
			// One doc with a non-empty productname is enough to return true.
			if( !string.IsNullOrEmpty( etor.Current.Value.productname ) )
				return true;
		}
		return false;
	}

	/// <summary>
	/// 사용중인 인앱상품이벤트중 보너스 이벤트 찾기
	/// </summary>
	public static bool GetInAppBonusEvent( StoreData storeData, out InAppEvent outEvent, out InAppEvent.EventDoc outEventDoc )
	{
		outEvent = null;
		outEventDoc = null;
		List<InAppEvent> iaEventList = Singleton<NetDataManager>.Instance.ClientEvent.inAppEvent;
		for( int i = 0; i < iaEventList.Count; i++ )
		{
			InAppEvent iaEvent = iaEventList[i];
			if( iaEvent == null ) continue;
			// Skips null and expired events. Only the end date is checked, never begindate.
			if( !checkEventTime( iaEvent ) ) continue;
			Dictionary<string, InAppEvent.EventDoc>.Enumerator etor = iaEvent.eventdoc.GetEnumerator();
			while( etor.MoveNext() )
			{
				InAppEvent.EventDoc eventDoc = etor.Current.Value;
				if( string.IsNullOrEmpty( eventDoc.productname ) ) continue;
				// OneStore builds match the product name against oneProductId, and other builds
				// against aosProductId. The first hit is returned, in list order and then
				// dictionary enumeration order.
				if( Benzene.Instance.IsOneStore )
				{
					if( eventDoc.productname.Equals( storeData.oneProductId ) )
					{
						outEvent = iaEvent;
						outEventDoc = eventDoc;
						return true;
					}
				}
				else
				{
					if( eventDoc.productname.Equals( storeData.aosProductId ) )
					{
						outEvent = iaEvent;
						outEventDoc = eventDoc;
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Takes a GroupEvent, so any subclass such as InAppEvent can be passed. It returns false for
	/// null and for an end date at or before UtcNow.
	/// </summary>
	public static bool checkEventTime( GroupEvent groupEvent )
	{
		if( groupEvent == null )
			return false;
		System.TimeSpan timespan = (groupEvent.enddate - System.DateTime.UtcNow);
		if( timespan.TotalSeconds <= 0 )
			return false;
		return true;
	}
}

/// <summary>
/// Holds one event of each kind. Every field starts as null.
/// </summary>
public class BenzeneClientEventIdx
{
	public BillingEvent                    billingevent        = null;
	public AttendEvent					attendevent			= null;
	public GameShopEvent					gameshopevent		= null;
	public ItemUseEvent					itemuseevent		= null;
}



public class EventBase
{
	public int                                  idx;
	public string                                msg;
	public string                                info;
	public System.DateTime                begindate;
	public System.DateTime                enddate;
	public string							productname;
	public int[]						   itemnos;
	public int[]						itemcounts;
	public int                             maxcount;
	public int                             usercount;

	public Property property;

	public class Property{
		public int	    		        itemid;
		public int                          linkshoptype;
		public int                          shoptype;
		public Reward[]				rewards;

		public class Reward{
			public int					start;
			public int					end;
			public int					rewardid;
			public int					rewardcount;
		}
	}
}

public class GroupEvent
{
	public int			groupidx;//테이블 idx
	public BenzeneClientEvent.EventGroupType grouptype;
	public string		title;
	public string		info;
	public System.DateTime begindate;
	public System.DateTime enddate;
	public string		imglink;
}

public class MissionEvent : GroupEvent
{
	public class EventDoc
	{
		public int eidx;
		public string info;
		public string rewardinfo;
		public string missionimglink;
		public int usercount;
		public int eventcount;
		public int receiveflag;
		public static class ReceiveFlag
		{
			/// <summary>
			/// Named value for receiveflag that marks a mission doc as Ready.
			/// </summary>
			public const int Ready = 2;
		}
	}

	//keyvalue unique(tostring)
	public Dictionary<string, EventDoc> eventdoc;
}

public class InAppEvent : GroupEvent {

	public class EventDoc
	{
		public int eidx;
		public eEventType eventtype;
		public string missionimglink;
		public string productname;
		public int itemcount;
		public int[] itemnos;
		public int[] itemcounts;
		public int receiveflag;
		public static class ReceiveFlag
		{
			/// <summary>
			/// Named value for receiveflag that marks an in-app doc as Ready.
			/// </summary>
			public const int Ready = 2;
		}
	}

	public int shoptype;
	public eEventType eventtype;
	public int itemid;
	public int linkshoptype;
	public int usercount;
	public int eventcount;

	//keyvalue unique(tostring)
	public Dictionary<string, EventDoc> eventdoc;
}

public class BillingEvent : EventBase
{

}
