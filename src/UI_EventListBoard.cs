/*
 * Lists current events as vertically stacked slots cloned from a hidden template. Initialzie,
 * called from Start, clears old slots and adds the weekly attendance event first. It then adds
 * in-app and mission events sorted by begin date, leaving out expired ones. Finally it sizes the
 * panel's clip region and places each slot by its list index.
 */
using UnityEngine;
using System.Collections.Generic;
public class UI_EventListBoard : UIBase 
{
	public UIAnchor 			_StartPoint				= null;
	public UI_EventListBoardSlot	_OriginSlot				= null;
	public UIPanel 			_UIPanel				= null;
	public float				_SlotHeight				= 290.0f;
	public float				_FrameSize				= 20.0f;
	public int					_MaxViewSlotCount		= 4;
	
	/// <summary>
	/// Order in this list is display order: index 0 sits at the start point, and each following
	/// slot sits one _SlotHeight lower.
	/// </summary>
	private List<UI_EventListBoardSlot> _slotList		= new List<UI_EventListBoardSlot>();
	
	private void Awake()
	{
		base.Awake();
		
		// The template stays hidden; CreateSlot clones it and activates the clone.
		_OriginSlot.gameObject.SetActive(false);
	}
	
	void Start ()
	{
		Initialzie();
	}
	
	public void Initialzie()
	{
		
		Cleanup();
			
		createAttendEventSlot();
		List<GroupEvent> groupEvents = getGroupEvents();
		foreach(var groupEvent in groupEvents)
		{
			createEventSlot(groupEvent);
		}
		
		panelSizeUpdate();
		SlotPosUpdate();
	}
	
	
	
	private void createEventSlot(GroupEvent eventInfo)
	{
		if(eventInfo == null)
		{
			return;	
		}
		
		// Events that are neither in-app nor mission events get no slot.
		if(eventInfo as InAppEvent != null)
		{
			createInAppEventSlot(eventInfo as InAppEvent);	
		}
		else if(eventInfo as MissionEvent != null)
		{
			createMissionEventSlot(eventInfo as MissionEvent);	
		}
	}
	
	private List<GroupEvent> getGroupEvents()
	{
		List<GroupEvent> groupEvents = new List<GroupEvent>();
		
		foreach( var event1 in NetDataManager.Instance.ClientEvent.inAppEvent)
		{
			groupEvents.Add(event1);
		}
		
		foreach( var event2 in NetDataManager.Instance.ClientEvent.missionevent)
		{
			groupEvents.Add(event2);
		}
		
		// Sorting by begindate ascending puts the earliest-starting event first; equal dates may
		// come out in either order, since List.Sort is not stable.
		groupEvents.Sort ((lhs, rhs) => lhs.begindate.CompareTo(rhs.begindate));
		
		return groupEvents;
	}
	
	
	public void Cleanup()
	{
		// Entries are not null here because only CreateSlot results are added to the list.
		for(int index = 0; index < _slotList.Count; ++index)
		{
			UI_EventListBoardSlot tempUI = _slotList[index];
			_slotList[index] = null;
			Destroy(tempUI.gameObject);
		}	
		
		_slotList.Clear();
	}
	
	private void panelSizeUpdate()
	{
		if(_slotList == null || _slotList.Count == 0)
		{
			return;	
		}
		
		// The height covers at most _MaxViewSlotCount slots plus a frame on each side; with the
		// defaults and 6 slots, 20*2 + 290*4 = 1200.
		int max = Mathf.Min(_slotList.Count, _MaxViewSlotCount);
		float averageSize = _FrameSize*2.0f + _SlotHeight*max;
		Vector4 baseClipRegion = _UIPanel.baseClipRegion;
		baseClipRegion.w =  averageSize;
		
		_UIPanel.baseClipRegion = baseClipRegion;
		// The panel and anchor are updated right away so the start point reflects the new clip
		// region before SlotPosUpdate reads its position.
		_UIPanel.Update();
		_StartPoint.Update();
	}
	
	private void SlotPosUpdate()
	{
		Vector3 slotPosition = new Vector3(0,0,0);
		for(int index = 0; index < _slotList.Count; ++index)
		{
			// x and z stay 0 while y steps down from the start point, so the slot at index 2 sits
			// 580 below it with the default height.
			slotPosition.y = _StartPoint.transform.localPosition.y - _SlotHeight*index;
			_slotList[index].transform.localPosition = slotPosition;
		}		
	}
	
	
	private UI_EventListBoardSlot CreateSlot()
	{
		GameObject slotObject = GameObject.Instantiate(_OriginSlot.gameObject) as GameObject;
		UI_EventListBoardSlot tempUI = slotObject.GetComponent<UI_EventListBoardSlot>();
		slotObject.transform.parent = _OriginSlot.transform.parent;
		slotObject.transform.localScale = _OriginSlot.transform.localScale;
		slotObject.transform.localRotation = _OriginSlot.transform.localRotation;
		// Clones copy the template transform; SlotPosUpdate moves them to their final places
		// afterward.
		slotObject.transform.localPosition = _OriginSlot.transform.localPosition;
		slotObject.SetActive(true);
		
		return tempUI;
	}
	
	
	private void createAttendEventSlot()
	{
		// Initialzie calls this right after Cleanup, so the attendance slot is at the top whenever
		// it exists.
		AttendEvent attendEvent = NetDataManager.Instance.ClientEvent.attendevent.Find(X => X.attendtype == (int)eAttendEventType.Weekly_Event);
		if(attendEvent == null)
		{
			return;	
		}
		
		UI_EventListBoardSlot tempUI = CreateSlot();
		tempUI.Initialize(attendEvent);
		_slotList.Add(tempUI);
	}
	
	private void createMissionEventSlot(MissionEvent missionEvent)
	{
		if(missionEvent == null)
		{
			return;	
		}
		
		// The remaining time is enddate minus the current UTC time; an event ending exactly now
		// counts as expired and gets no slot.
		double leftTimeSec = missionEvent.enddate.Subtract(System.DateTime.UtcNow).TotalSeconds;
		
		if(leftTimeSec <= 0.0f)
		{
			return;
		}
		
		UI_EventListBoardSlot tempUI = CreateSlot();
		tempUI.Initialize(missionEvent);
		_slotList.Add(tempUI);
	}
	
	private void createInAppEventSlot(InAppEvent inappEvent)
	{
		if(inappEvent == null)
		{
			return;	
		}
		
		double leftTimeSec = inappEvent.enddate.Subtract(System.DateTime.UtcNow).TotalSeconds;
		
		if(leftTimeSec <= 0.0f)
		{
			return;
		}
		
		UI_EventListBoardSlot tempUI = CreateSlot();
		tempUI.Initialize(inappEvent);
		_slotList.Add(tempUI);
	}
	
	private InAppEvent findBonusEvent()
	{
		for(int index = 0; index < NetDataManager.Instance.ClientEvent.inAppEvent.Count; ++index)
		{
			InAppEvent eventInfo = NetDataManager.Instance.ClientEvent.inAppEvent[index];
			if(eventInfo.eventdoc.Count == 0)
			{
				continue;	
			}
			
			foreach(var info in eventInfo.eventdoc)
			{
				if(string.IsNullOrEmpty(info.Value.productname))
				{
					continue;	
				}
				
				return eventInfo;
			}
		}
		
		return null;
	}
	
	private void createBonusEventSlot()
	{
		InAppEvent inappEvent = findBonusEvent();	
		if(inappEvent == null)
		{
			return;	
		}
		
		double leftTimeSec = inappEvent.enddate.Subtract(System.DateTime.UtcNow).TotalSeconds;
		
		if(leftTimeSec <= 0.0f)
		{
			return;
		}
		
		UI_EventListBoardSlot tempUI = CreateSlot();
		tempUI.Initialize(inappEvent);
		_slotList.Add(tempUI);
	}
	
	private void createAccumulateBuyEventSlot()
	{
		InAppEvent inappEvent = NetDataManager.Instance.ClientEvent.inAppEvent.Find(X => X.eventtype == eEventType.EventType_GainingItem);
		if(inappEvent == null)
		{
			inappEvent = NetDataManager.Instance.ClientEvent.inAppEvent.Find(X => X.eventtype == eEventType.EventType_Billing);
			if(inappEvent != null && NetDataManager.Instance.ClientEvent.hasProductNameEvent(inappEvent))		//event01918 : 재화 획득 이벤트인지 예외처리. (번들 이벤트와 구분을 하기 위함)
			    inappEvent = null;
		}
		
		if(inappEvent == null)
		{
			return;	
		}
		
		double leftTimeSec = inappEvent.enddate.Subtract(System.DateTime.UtcNow).TotalSeconds;
		
		if(leftTimeSec <= 0.0f)
		{
			return;
		}
		
		UI_EventListBoardSlot tempUI = CreateSlot();
		tempUI.Initialize(inappEvent);
		_slotList.Add(tempUI);
	}
	
	private void createAccumulateUseEventSlot()
	{
		InAppEvent inappEvent = NetDataManager.Instance.ClientEvent.inAppEvent.Find(X => X.eventtype == eEventType.EventType_UsingItem);
		if(inappEvent == null)
		{
			return;	
		}
		
		double leftTimeSec = inappEvent.enddate.Subtract(System.DateTime.UtcNow).TotalSeconds;
		
		if(leftTimeSec <= 0.0f)
		{
			return;
		}
		
		UI_EventListBoardSlot tempUI = CreateSlot();
		tempUI.Initialize(inappEvent);
		_slotList.Add(tempUI); 		
	}
	
	
	public void OnClickClose()
	{
		DestroySelf();
	}
	
	private void DestroySelf()
	{
		UIManager.Instance.DestroyUI(UIManager.eUI.EventListBoard.ToString());	
	}
}
