/*
 * Event detail popup that lays out a vertical stack of slots for one mission or in-app event. The
 * parameterless Initialize queues unexpired mission events, then unexpired in-app events without
 * shop product names, and shows them one at a time. Each close dequeues the next, and an empty
 * queue destroys the popup. The typed overloads set exactly one of _missionEvent or _inAppEvent,
 * then clone a template per slot type, size the clip panel and chain slot positions. Child slots
 * read the event through their parent reference.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Collections.Generic;
using System.Linq;

public class UI_OperationalEvents : UIBase
{
	/// <summary>
	/// The numeric values index _OringinSlotList, so the template array must be ordered to match.
	/// </summary>
	public enum slotType
	{
		TextBanner = 0,
		ImgBanner = 1,	//배너 이미지
		Accumulation = 2,	//누적 갯수
		ItemList = 3,	//목록 리스트
		MoveShop = 4,	//상점 이동 버튼
	}

	public UI_OperationalEventsSlot[] _OringinSlotList;
	public UIAnchor _StartPosition;
	public UIAnchor _EndPosition;
	public UIPanel _UIPanel;

	public MissionEvent _missionEvent;
	public InAppEvent _inAppEvent;

	private List<UI_OperationalEventsSlot> _slotList = new List<UI_OperationalEventsSlot>();
	/// <summary>
	/// Only the parameterless Initialize fills this queue. When a typed overload is called on its
	/// own, the queue stays empty and the first close destroys the popup.
	/// </summary>
	private Queue<GroupEvent> _groupEventQueue = new Queue<GroupEvent>();


	public override void Awake()
	{
		base.Awake();

		for ( int i = 0 ; i < _OringinSlotList.Length ; i++ )
		{
			_OringinSlotList[ i ].gameObject.SetActive( false );
		}
	}

	///////////////////////////// 이벤트 보드 다이렉트 ////////////////////////////

	private void clearEventData()
	{
		_missionEvent = null;
		_inAppEvent = null;
	}


	/// <summary>
	/// Returns true when any doc names a product; a null event gives false.
	/// </summary>
	private bool isShopInAppEvent( InAppEvent eventData )
	{
		if ( eventData == null )
		{
			return false;
		}

		foreach ( KeyValuePair<string, InAppEvent.EventDoc> unit in eventData.eventdoc )
		{
			if ( !string.IsNullOrEmpty( unit.Value.productname ) )
			{
				// 인앱 이벤트 중 상품명이 있으면 상점으로 보낸다.
				return true;
			}
		}

		return false;
	}


	public void Initialize()
	{
		_groupEventQueue.Clear();

		// 미션 이벤트
		for ( int i = 0 ; i < Singleton<NetDataManager>.Instance.ClientEvent.missionevent.Count ; i++ )
		{
			// Events whose end date is at or before now are skipped.
			if ( Singleton<NetDataManager>.Instance.ClientEvent.missionevent[ i ].enddate.Subtract( System.DateTime.Now ).TotalSeconds <= 0 )
			{
				continue;
			}

			_groupEventQueue.Enqueue( Singleton<NetDataManager>.Instance.ClientEvent.missionevent[ i ] );
		}

		// 인앱 이벤트
		for ( int i = 0 ; i < Singleton<NetDataManager>.Instance.ClientEvent.inAppEvent.Count ; i++ )
		{
			if ( Singleton<NetDataManager>.Instance.ClientEvent.inAppEvent[ i ].enddate.Subtract( System.DateTime.Now ).TotalSeconds <= 0 )
			{
				continue;
			}

			if ( isShopInAppEvent( Singleton<NetDataManager>.Instance.ClientEvent.inAppEvent[ i ] ) )
			{
				// 인앱 이벤트 중 상품명이 있으면 상점으로 보낸다.
				continue;
			}

			_groupEventQueue.Enqueue( Singleton<NetDataManager>.Instance.ClientEvent.inAppEvent[ i ] );
		}

		// The first queued event is shown immediately.
		nextEvent();
	}


	private void nextEvent()
	{
		clearSlot();

		if ( _groupEventQueue.Count <= 0 )
		{
			Singleton<UIManager>.Instance.DestroyUI( "OperationalEvents" );
			return;
		}

		GroupEvent evt = _groupEventQueue.Dequeue();

		// Any other GroupEvent subtype is dropped after the slots were cleared, leaving the popup
		// empty until the next close.
		if ( evt is MissionEvent )
		{
			Initialize( ( evt as MissionEvent ) );
		}
		else if ( evt is InAppEvent )
		{
			Initialize( ( evt as InAppEvent ) );
		}
	}
	///////////////////////////// 이벤트 보드 다이렉트 ////////////////////////////

	public void receiveItem( int eidx )
	{
		// Every slot is notified; only slots that override onReceiveEventItem react, and the item
		// list forwards the call to its rows.
		for ( int i = 0 ; i < _slotList.Count ; i++ )
		{
			_slotList[ i ].onReceiveEventItem( eidx );
		}
	}


	public void Initialize( MissionEvent missionEvent )
	{
		if ( missionEvent == null )
		{
			return;
		}

		// Both fields are cleared first because slots test _missionEvent before _inAppEvent. A
		// leftover mission event would otherwise hide a new in-app event.
		clearEventData();

		_missionEvent = missionEvent;

		initialize();
	}
	

	public void Initialize( InAppEvent inAppEvent )
	{
		if ( inAppEvent == null )
		{
			return;
		}

		clearEventData();

		_inAppEvent = inAppEvent;

		initialize();
	}


	private void initialize()
	{
		TweensPlayer tweener = GetComponent<TweensPlayer>();
		if ( tweener != null )
		{
			tweener.PlayTween_Children( UITweener.ActionType.Show );
		}

		// Slots must exist before sizing, because the panel height sums their SlotHeight values,
		// and before positioning.
		createSlots();
		panelSizeUpdate();
		slotListPositionUpdate();
	}


	private void clearSlot()
	{
		for ( int i = 0 ; i < _slotList.Count ; i++ )
		{
			UI_OperationalEventsSlot slot = _slotList[ i ];
			_slotList[ i ] = null;
			Destroy( slot.gameObject );
		}

		_slotList.Clear();
	}


	private void createSlots()
	{
		clearSlot();

		slotType[] slotTypeList = getSlotTypeList();
		if ( slotTypeList == null )
		{
			return;
		}

		for ( int i = 0 ; i < slotTypeList.Length ; i++ )
		{
			UI_OperationalEventsSlot slot = createSlot( slotTypeList[ i ] );
			if ( slot == null )
			{
				continue;
			}

			_slotList.Add( slot );
		}
	}


	private slotType[] getSlotTypeList()
	{
		slotType[] result = null;

		// A mission event gets a banner and a reward list. An in-app event gets a banner, a
		// progress slot, a reward list and a shop button. The banner is the image kind only when
		// imglink is non-empty.
		if ( _missionEvent != null )
		{
			result = new slotType[ 2 ];

			result[ 0 ] = hasImageBanner() ? slotType.ImgBanner : slotType.TextBanner;
			result[ 1 ] = slotType.ItemList;
		}
		else if ( _inAppEvent != null )
		{
			result = new slotType[ 4 ];

			result[ 0 ] = hasImageBanner() ? slotType.ImgBanner : slotType.TextBanner;
			result[ 1 ] = slotType.Accumulation;
			result[ 2 ] = slotType.ItemList;
			result[ 3 ] = slotType.MoveShop;
		}

		return result;
	}


	private bool hasImageBanner()
	{
		if ( _missionEvent != null )
		{
			return !string.IsNullOrEmpty( _missionEvent.imglink );
		}
		else if ( _inAppEvent != null )
		{
			return !string.IsNullOrEmpty( _inAppEvent.imglink );
		}

		return false;
	}


	private UI_OperationalEventsSlot createSlot( slotType type )
	{
		UI_OperationalEventsSlot oringinSlot = _OringinSlotList[ ( int )type ];
		// A null template entry skips that slot type without breaking the rest of the stack.
		if ( oringinSlot == null )
		{
			return null;
		}

		GameObject slotObj = Instantiate( oringinSlot.gameObject ) as GameObject;
		slotObj.transform.parent = oringinSlot.transform.parent;
		slotObj.transform.localPosition = oringinSlot.transform.localPosition;
		slotObj.transform.localRotation = oringinSlot.transform.localRotation;
		slotObj.transform.localScale = oringinSlot.transform.localScale;
		slotObj.gameObject.SetActive( true );

		UI_OperationalEventsSlot commonSlot = slotObj.GetComponent<UI_OperationalEventsSlot>();
		// The parent is set before Initialize because slots read the event from it.
		commonSlot._parentEventPanel = this;
		commonSlot.Initialize();

		return commonSlot;
	}


	private void panelSizeUpdate()
	{
		if ( _slotList == null ||
			_slotList.Count == 0 )
		{
			return;
		}

		// The height is the gap implied by the two anchors plus every slot height. For example,
		// start offset y -10 and end offset y 20, with slots of 100 and 300, give 10 + 20 + 400 =
		// 430.
		float panelSize = -_StartPosition.pixelOffset.y + _EndPosition.pixelOffset.y;

		for ( int i = 0 ; i < _slotList.Count ; i++ )
		{
			panelSize += _slotList[ i ].SlotHeight;
		}

		Vector4 clipRegion = _UIPanel.baseClipRegion;
		clipRegion.w = panelSize;
		_UIPanel.baseClipRegion = clipRegion;

		_UIPanel.Update();
		_StartPosition.Update();
		_EndPosition.Update();
	}


	private void slotListPositionUpdate()
	{
		if ( _slotList == null ||
			_slotList.Count == 0 )
		{
			return;
		}

		// The first slot sits at the start anchor's local position. Each later slot is placed at
		// the world-space EndPosition of the one above.
		_slotList[ 0 ].gameObject.transform.localPosition = _StartPosition.transform.localPosition;

		for ( int i = 1 ; i < _slotList.Count ; i++ )
		{
			_slotList[ i ].transform.position = _slotList[ i - 1 ].EndPosition;
		}
	}

	/// <summary>
	/// Closing advances the queue instead of closing outright; the popup is destroyed only when
	/// nothing remains.
	/// </summary>
	public void OnClickClose()
	{
		nextEvent();	// 다음이벤트 있는지 체크
	}
}
