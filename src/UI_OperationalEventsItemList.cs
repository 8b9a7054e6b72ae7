/*
 * Slot that lists the event's reward rows inside a clipped panel. Initialize sizes the panel to
 * show at most _MaxCount rows, then clones one row per eventdoc entry, stacked _SlotHeight apart
 * with alternating background colours. It uses the accumulation template for in-app events and the
 * mission template otherwise. Receive notifications are forwarded to every row.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_OperationalEventsItemList : UI_OperationalEventsSlot
{
	public UIPanel _Panel;
	public UIAnchor _EndPointAnchor;
	public UI_OperationalEventItemSlot _MissionItem;
	public UI_OperationalEventItemSlot _AccumulationItem;


	public Color _BgColor0;
	public Color _BgColor1;
	public float _SlotHeight = 50;
	public int _MaxCount = 5;

	private List<UI_OperationalEventItemSlot> _slotList = new List<UI_OperationalEventItemSlot>();


	public void Awake()
	{
		// The templates stay hidden; only their clones are activated.
		_MissionItem.gameObject.SetActive( false );
		_AccumulationItem.gameObject.SetActive( false );
	}


	public override void Initialize()
	{
		updatePanelSize();
		createSlots();
	}


	private void cleanup()
	{
		for ( int i = 0 ; i < _slotList.Count ; i++ )
		{
			UI_OperationalEventItemSlot slot = _slotList[ i ];
			_slotList[ i ] = null;
			Destroy( slot.gameObject );
		}

		_slotList.Clear();
	}


	private int getTotalSlotCount()
	{
		// The mission event is checked first; otherwise the in-app event's doc count is used.
		if ( _parentEventPanel._missionEvent != null )
		{
			return _parentEventPanel._missionEvent.eventdoc.Count;
		}
		else if ( _parentEventPanel != null )
		{
			return _parentEventPanel._inAppEvent.eventdoc.Count;
		}

		return 0;
	}


	private bool isAccumulationItem()
	{
		if ( _parentEventPanel._missionEvent != null )
		{
			return false;	// 미션 이벤트
		}

		return true;	// 누적 이벤트
	}


	private int getViewSlotCount()
	{
		return Mathf.Min( getTotalSlotCount(), _MaxCount );
	}


	private void updatePanelSize()
	{
		// For example, a slot height of 50 with 8 docs and a max of 5 gives 250. The clip centre y
		// of -125 makes the region extend downward from the panel's origin.
		float currentPanelHeight = _SlotHeight * getViewSlotCount();

		Vector4 clipRegion = _Panel.baseClipRegion;
		clipRegion.w = currentPanelHeight;
		clipRegion.y = -( currentPanelHeight * 0.5f );
		_Panel.baseClipRegion = clipRegion;
		_Panel.Update();

		// The end anchor is refreshed after the clip change so it reflects the new height.
		_EndPointAnchor.Update();
	}


	private void createSlots()
	{
		cleanup();

		// Every doc gets a row, even past _MaxCount; those rows sit below the visible clip region.
		for ( int i = 0 ; i < getTotalSlotCount() ; i++ )
		{
			UI_OperationalEventItemSlot slot = createSlot( i, isAccumulationItem() );
			if ( slot != null )
			{
				_slotList.Add( slot );
			}
		}
	}


	private UI_OperationalEventItemSlot createSlot( int slotNum, bool isAccumulationItem )
	{
		UI_OperationalEventItemSlot originalSlot = isAccumulationItem ? _AccumulationItem : _MissionItem;

		GameObject slotObj = Instantiate( originalSlot.gameObject ) as GameObject;
		slotObj.transform.parent = originalSlot.transform.parent;
		slotObj.transform.localRotation = originalSlot.transform.localRotation;
		slotObj.transform.localScale = originalSlot.transform.localScale;

		Vector3 position = slotObj.transform.localPosition;
		// Row n is placed at y = -n * _SlotHeight, e.g. row 3 at -150. Each row looks up its doc
		// by n as a string key, so keys are expected to run "0", "1", and so on.
		position.y = -( _SlotHeight * slotNum );
		slotObj.transform.localPosition = position;

		slotObj.gameObject.SetActive( true );

		UI_OperationalEventItemSlot commonItem = slotObj.GetComponent<UI_OperationalEventItemSlot>();
		// The parent is assigned before Initialize because rows read the event through it.
		commonItem._parentEventUI = _parentEventPanel;
		commonItem.Initialize( slotNum );
		// Even rows take _BgColor0 and odd rows _BgColor1.
		commonItem.SetBackGroundColor( ( slotNum % 2 == 0 ) ? _BgColor0 : _BgColor1 );

		return commonItem;
	}


	public override void onReceiveEventItem( int eidx )
	{
		for ( int i = 0 ; i < _slotList.Count ; i++ )
		{
			_slotList[ i ].onReceiveEventItem( eidx );
		}
	}
}
