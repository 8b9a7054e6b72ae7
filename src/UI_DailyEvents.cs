/*
 * Builds the attendance reward window from two attendance events held in NetDataManager. The
 * weekly event is drawn as a grid of day slots cloned from a template, and the continuity event is
 * shown as a single bonus item with a progress count. Initialize must run first: it clears old
 * slots and takes each event from the newly received list if it is there, flagging it as new.
 * Otherwise it falls back to the regular list, and it closes the window when there is no weekly
 * event. The new flags drive the highlight effects, and on destroy the new events are removed from
 * the received list so their effects play once.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_DailyEvents : UIBase
{
	public UILabel _LabelEventTitle = null;
	public UILabel _LabelBonus = null;
	public UILabel _LabelBonusCount = null;
	public UITexture _TexutreBonusIcon = null;
	public UITexture _TextureDefFrame = null;
	
	public UI_DailyEventsSlot _OriginSlot = null;
	
	public float _SlotWidth				= 40.0f;
	public float _SlotHeight			= 40.0f;
	public int _TotalSlotCount			= 28;
	public int _Maxcolumn				= 4;
	
	private UI_DailyEventsSlot[] _SlotList = null;
	
	private AttendEvent _continuityEvent;
	private AttendEvent _accumulateEvent;
	
	private bool _newReceivedAccumulateEvent;
	private bool _newReceivedContinuityEvent;
	
	public GameObject _ContinuityRewardEffect;
	public GameObject _ContinuityReward;
	
	public void OnEnable()
	{
		// The template slot stays hidden; only its clones, made in createSlot, are shown.
		_OriginSlot.gameObject.SetActive(false);
		

		TweensPlayer tweenPlayer = GetComponent<TweensPlayer>();
		if (tweenPlayer != null)
		{
			tweenPlayer.PlayTween_Children(UITweener.ActionType.Show, false);	
		}
	}

	public void Initialize()
	{
		Cleanup();
		
		setEventData();
		// Without a weekly event there is nothing to lay out, so the window closes itself and the
		// continuity part is skipped as well.
		if(_accumulateEvent == null)
		{
			UIManager.Instance.DestroyUI(UIManager.eUI.DailyEvents.ToString());
			return;
		}
		
		initializeAccumulateEvent();
		initializeContinuityEvent();		
	}
	private void initializeAccumulateEvent()
	{
		if(_accumulateEvent == null)
		{
			return;	
		}
		
		// itemnos and itemcounts are read at indexes 0 to maxachievecount - 1, so both must hold
		// at least that many entries.
		int maxDayCount = _accumulateEvent.maxachievecount;
		int currentDay = _accumulateEvent.userachievecount;
		bool mark = _accumulateEvent.userreceiveflag == 0 ? false : true;
		
		_SlotList = new UI_DailyEventsSlot[maxDayCount];
		
		for(int index = 0,day = 1;
			index < maxDayCount;
			++index, ++day)
		{
			UI_DailyEventsSlot.WeeklyRewardMarkType weeklyRewardMardType = getRewardMarkType(day);
			ItemData itemData = GameDataManager.Instance.itemDataHandler.GetData(_accumulateEvent.itemnos[index]);
			
			
			// Days before the current one are always checked, later days never, and the current
			// day follows the receive flag. With currentDay 3 and a flag of 0, days 1 and 2 are
			// checked and days 3 onward are not.
			bool isMark = day == currentDay ? mark : day < currentDay ? true: false;
			UI_DailyEventsSlot tempUI = createSlot(day, itemData, _accumulateEvent.itemcounts[index],
												   currentDay == day, isMark, _newReceivedAccumulateEvent,
												   weeklyRewardMardType);
			// createSlot returns null when the item is unknown, so entries here may be null;
			// Cleanup checks for that.
			_SlotList[index] = tempUI;
		}	
	}
	
	private void initializeContinuityEvent()
	{
		if(_continuityEvent == null)
		{
			return;	
		}
		// The unit frame is hidden first and shown again only when the bonus item is a unit box
		// whose first typeVal2 entry resolves to unit data.
		_TextureDefFrame.gameObject.SetActive(false);
		int currentDay = _continuityEvent.userachievecount;
		// Only the first reward item and its count are shown for the continuity event.
		int itemNo = _continuityEvent.itemnos[0];
		int icocost = _continuityEvent.itemcounts[0];
		ItemData itemData = GameDataManager.Instance.itemDataHandler.GetData(itemNo);
		_LabelBonusCount.text = icocost.ToString();

		// The label joins text 17201, formatted with the required day count, and a progress
		// suffix; with 3 of 7 days done the suffix reads (3/7).
		string countText = string.Format("{0}({1}/{2})", GameDataManager.Instance.textDataHandler.GetText(17201, _continuityEvent.maxachievecount), currentDay, _continuityEvent.maxachievecount);


		_LabelBonus.text	= countText;		
		_TexutreBonusIcon.mainTexture = UIManager.Instance.GetItemIconTexture(itemNo, IconSize.S128x128);
		

		if(itemData != null && itemData.type == ItemType.DefItemBox)
		{
			int defUnitId = itemData.typeVal2Array.First();
			DefUnitData defUnitData = GameDataManager.Instance.DefUnitDataHandler.GetData(defUnitId);
			
			if(defUnitData != null)
			{
				UnitData unitData = GameDataManager.Instance.unitDataHandler.GetData(defUnitData.unitId);
				if(unitData != null)
				{
					_TextureDefFrame.mainTexture = CastleDefenseUtil.LoadRaceFrame(unitData);
				}
				// The frame is shown even when the unit lookup fails, keeping whatever texture it
				// already had.
				_TextureDefFrame.gameObject.SetActive(true);
			}			
		}
		// Once the streak reaches its target, a reward received in this session shows the effect,
		// while one received earlier shows the static reward object instead.
		bool complete = (_continuityEvent.userachievecount >=  _continuityEvent.maxachievecount);
		
		if(complete)
		{
			_ContinuityReward.SetActive(!_newReceivedContinuityEvent);
			_ContinuityRewardEffect.SetActive(_newReceivedContinuityEvent);
		}
		else
		{
			_ContinuityReward.SetActive(false);
			_ContinuityRewardEffect.SetActive(false);
		}
	}
	
	
	
	public void Cleanup()
	{
		_continuityEvent = null;
		_accumulateEvent = null;
		if(_SlotList == null)
		{
			return;
		}
		
		for( int bit = 0; bit < _SlotList.Length; bit++ )
		{
			UI_DailyEventsSlot tempUI = _SlotList[bit];
			_SlotList[bit] = null;
			// Null entries come from days whose item was not found in createSlot.
			if(tempUI != null)
			{
				Destroy(tempUI.gameObject);
			}
		}
		_SlotList = null;
	}
	
	
	private void setEventData()
	{
		// The newly received list is checked first; an event found there is marked new so its slot
		// or reward plays an effect, otherwise the regular list supplies the event and the flag is
		// cleared.
		_accumulateEvent = NetDataManager.Instance.ClientEvent.receivedNewAttendEvent.Find(X => X.attendtype == (int)eAttendEventType.Weekly_Event);
		if(_accumulateEvent != null)
		{
			_newReceivedAccumulateEvent = true;
		}
		else
		{
			_newReceivedAccumulateEvent = false;
			_accumulateEvent = NetDataManager.Instance.ClientEvent.attendevent.Find(X => X.attendtype == (int)eAttendEventType.Weekly_Event);	
		}
		
		_continuityEvent = NetDataManager.Instance.ClientEvent.receivedNewAttendEvent.Find(X => X.attendtype == (int)eAttendEventType.Continuity_Event);
		if(_continuityEvent != null)
		{
			_newReceivedContinuityEvent = true;
		}
		else
		{
			_newReceivedContinuityEvent = false;
			_continuityEvent = NetDataManager.Instance.ClientEvent.attendevent.Find(X => X.attendtype == (int)eAttendEventType.Continuity_Event);
		}
	}
	
	
	/// <summary>
	/// With _TotalSlotCount 28, day 28 gives Type2, other multiples of five such as 5 or 10 give
	/// Type1, and the rest give None. The Type2 check comes first, so a last day divisible by five
	/// still gets Type2.
	/// </summary>
	private UI_DailyEventsSlot.WeeklyRewardMarkType getRewardMarkType(int day)
	{
		if(day == _TotalSlotCount)
		{
			return UI_DailyEventsSlot.WeeklyRewardMarkType.Type2;
		}
		
		if(day%5 == 0)
		{
			return UI_DailyEventsSlot.WeeklyRewardMarkType.Type1;	
		}
		return UI_DailyEventsSlot.WeeklyRewardMarkType.None;
	}
	
	
	
	private UI_DailyEventsSlot createSlot(int day, ItemData itemData, int count,
		                                  bool isCurrent, bool isMark, bool isNewReceived,
		                                  UI_DailyEventsSlot.WeeklyRewardMarkType weeklyRewardMardType)
	{
		if(itemData == null)
		{
			return null;	
		}
		
		// Clones take the template's parent, rotation and scale, then a grid position derived from
		// the day number.
		GameObject objectInstance = GameObject.Instantiate(_OriginSlot.gameObject) as GameObject;
		objectInstance.transform.parent = _OriginSlot.transform.parent;
		objectInstance.transform.localRotation = _OriginSlot.transform.localRotation;
		objectInstance.transform.localScale = _OriginSlot.transform.localScale;
		objectInstance.transform.localPosition = getSlotPosition(day);
		objectInstance.gameObject.SetActive(true);
		
		UI_DailyEventsSlot tempSlot = objectInstance.GetComponent<UI_DailyEventsSlot>();
		tempSlot.Initialize(_accumulateEvent.eventidx, day, itemData,count, isCurrent, isMark, isNewReceived, weeklyRewardMardType);
		
		return tempSlot;
	}
	
	private Vector3 getSlotPosition(int day)
	{
		// Days are 1-based, so the offset uses day - 1. With _Maxcolumn 4 and 40-unit cells, day 6
		// becomes index 5, which is row 1 and column 1, so it sits 40 right of and 40 below the
		// template.
		day -= 1;
		Vector3 slotPosition = _OriginSlot.transform.localPosition;
		slotPosition.y -= (day/_Maxcolumn)*_SlotHeight;
		slotPosition.x += (day%_Maxcolumn)*_SlotWidth;
		return slotPosition;
	}
	
	
	public void OnClickClose()
	{
		UIManager.Instance.DestroyUI(UIManager.eUI.DailyEvents.ToString());
	}
	
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// Only events taken from the newly received list are removed, so next time they are read
		// from the regular list without the new effect.
		if(_newReceivedAccumulateEvent)
		{
			NetDataManager.Instance.ClientEvent.receivedNewAttendEvent.Remove(_accumulateEvent);
		}
		
		if(_newReceivedContinuityEvent)
		{
			NetDataManager.Instance.ClientEvent.receivedNewAttendEvent.Remove(_continuityEvent);
		}
	}
}
