/*
 * A list-board entry that shows one event's banner image, a remaining-time label and a badge
 * counting rewards ready to claim, and opens the matching detail screen when clicked. One of three
 * Initialize overloads picks the mode. In-app and mission events load their image and start a
 * countdown coroutine, while the attendance overload hides the time display and shows the
 * attendance group. The slot subscribes to the client event-data change callback in Awake and
 * unsubscribes in OnDestroy, so the badge is recounted whenever that data changes. The fields set
 * by Initialize also decide which screen OnClickMoveEvent creates.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class UI_EventListBoardSlot : MonoBehaviour
{
    public UITexture _TextureImg;
    public UILabel _LabelTime;
    public GameObject _TimeBackGround;
    public UISprite _SpriteReward;
    public UILabel _LabelRewardCount;
    public GameObject _GroupAttendEvent;
  

    private InAppEvent _inappEvent;
    private MissionEvent _missionEvent;
    private eEventType _currentEventType;


    void Awake()
    {
        // Removing before adding keeps a repeated subscription of this same handler from stacking,
        // so each change notification recounts the badge once.
        Singleton<NetDataManager>.Instance.ClientEvent.OnChagedEventDataListener -= onChangedEvent;
        Singleton<NetDataManager>.Instance.ClientEvent.OnChagedEventDataListener += onChangedEvent;
    }


    void OnDestroy()
    {
        // Skips the unsubscribe when no NetDataManager instance exists, so teardown does not go
        // through Instance.
        if (Singleton<NetDataManager>.IsExistInstance())
        {
            Singleton<NetDataManager>.Instance.ClientEvent.OnChagedEventDataListener -= onChangedEvent;
        }
    }


    void onChangedEvent()
    {
        initialzieRewardNotice();
    }


    public void Initialize(InAppEvent eventData)
    {
        _inappEvent = eventData;
        // The stored type is what initialzieRewardNotice and OnClickMoveEvent branch on for in-app
        // events.
        _currentEventType = eventData.eventtype;
        _GroupAttendEvent.SetActive(false);
        initialize(eventData.imglink, eventData.enddate);
    }


    public void Initialize(MissionEvent eventData)
    {
        // _currentEventType is left unchanged here. The badge check, getRewardCount and
        // OnClickMoveEvent recognise a mission slot by _missionEvent being non-null, and the
        // latter two test it before the type.
        _missionEvent = eventData;
        _GroupAttendEvent.SetActive(false);
        initialize(_missionEvent.imglink, _missionEvent.enddate);
    }


    public void Initialize(AttendEvent eventData)
    {
        // No event data is stored and no coroutines start; with no mission event held, the badge
        // check below finds no matching case and hides the reward count.
        _currentEventType = eEventType.EventType_Attendance;
        _LabelTime.gameObject.SetActive(false);
        _TimeBackGround.gameObject.SetActive(false);
        _GroupAttendEvent.SetActive(true);
        initialzieRewardNotice();
    }


    void initialize(string textureUrl, DateTime endTime)
    {
        // The old texture is cleared only when a new one will be requested; with an empty URL the
        // current texture stays and loadingTexutre does nothing.
        if (!string.IsNullOrEmpty(textureUrl))
        {
            _TextureImg.mainTexture = null;
        }

        StartCoroutine(loadingTexutre(textureUrl));
        StartCoroutine(updateRemaingTime(endTime));
        initialzieRewardNotice();
    }
    

    void initialzieRewardNotice()
    {
        // The badge shows only for gaining-item, using-item or mission events that have at least
        // one reward in state 2. For example, a mission whose docs have flags {2, 1, 2} counts 2
        // and shows "2"; if all flags are 1 the count is 0 and the badge hides.
        bool visible = false;

        if (_currentEventType == eEventType.EventType_GainingItem ||
            _currentEventType == eEventType.EventType_UsingItem ||
            _missionEvent != null)
        {
            visible = true;
        }

        int rewardCount = 0;
        if (visible)
        {
            rewardCount = getRewardCount();
        }

        visible &= !(rewardCount == 0);

        _SpriteReward.gameObject.SetActive(visible);
        _LabelRewardCount.gameObject.SetActive(visible);
        // The label text is set even when hidden, so it reads "0" whenever the badge is off.
        _LabelRewardCount.text = rewardCount.ToString();
    }


    /// <summary>
    /// Counts eventdoc entries whose receiveflag is 2, the state in which updateButtonState enables
    /// the receive button. The mission event is checked first; an in-app event with a null eventdoc
    /// yields 0.
    /// </summary>
    int getRewardCount()
    {
        int result = 0;
        if (_missionEvent != null)
        {
			var enumerator = _missionEvent.eventdoc.GetEnumerator();
			while ( enumerator.MoveNext() )
			{
				if ( enumerator.Current.Value.receiveflag == 2 )
				{
                    result++;
				}
			}
        }
        else if (_inappEvent != null && _inappEvent.eventdoc != null)
        {
			var enumerator = _inappEvent.eventdoc.GetEnumerator();
			while ( enumerator.MoveNext() )
			{
				if ( enumerator.Current.Value.receiveflag == 2 )
				{
                    result++;
				}
			}
        }
        return result;
    }


    IEnumerator updateRemaingTime(DateTime endTime)
    {
        while (true)
        {
            // The remaining time is recomputed against UtcNow on each pass rather than counted
            // down, so pauses or clock changes are reflected on the next tick.
            TimeSpan timeSpan = endTime.Subtract(DateTime.UtcNow);
            if (timeSpan.TotalSeconds >= 0)
            {
                // More than a day left uses text 30005 with the day count; otherwise 30006 with
                // hours and minutes. For example, 1 day 3 hours shows 30005 with 1, and 5 h 20 min
                // shows 30006 with 5 and 20. Exactly zero seconds still takes this branch and
                // shows 0 and 0.
                if (timeSpan.Days > 0)
                {
                    _LabelTime.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(30005, timeSpan.Days);

                }
                else
                {
                    _LabelTime.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(30006, timeSpan.Hours,
                        timeSpan.Minutes);
                }
                yield return new WaitForSeconds(1f);
            }
            else
            {
                // Once the end time has passed, the expired text replaces the countdown and the
                // coroutine ends.
                _LabelTime.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText(30008);
                yield break;
            }
        }
    }


    IEnumerator loadingTexutre(string url)
    {
        // An empty URL requests nothing, leaving the texture as it was.
        if (!string.IsNullOrEmpty(url))
        {
            WWW newWWW = new WWW(url);
            yield return newWWW;
            if (newWWW.isDone)
            {
                _TextureImg.mainTexture = newWWW.texture;
            }
        }
    }


    /// <summary>
    /// Routing order matters: a stored mission event wins over any type. Attendance opens the daily
    /// screen, billing goes either to the shop or to the detail popup, and gaining or using items
    /// open the detail popup. Any other type does nothing.
    /// </summary>
    public void OnClickMoveEvent()
    {
        if (_missionEvent != null)
        {
            UI_OperationalEvents operationalEvents = Singleton<UIManager>.Instance.CreateUI<UI_OperationalEvents>("OperationalEvents", false, true);
            operationalEvents.Initialize(_missionEvent);
        }
        else if (_currentEventType == eEventType.EventType_Attendance)
        {
            UI_DailyEvents result = Singleton<UIManager>.Instance.CreateUI<UI_DailyEvents>("DailyEvents", false, true);
            result.Initialize();
        }
        else if (_currentEventType == eEventType.EventType_Billing)
        {
            if (Singleton<NetDataManager>.Instance.ClientEvent.hasProductNameEvent(_inappEvent))
            {
                // The list board is destroyed before the main shop is created, so the shop
                // replaces the board rather than stacking on it.
                Singleton<UIManager>.Instance.DestroyUI("EventListBoard");
                Singleton<UIManager>.Instance.CreateShop(EShopType.Main);
            }
            else
            {
                UI_OperationalEvents result = Singleton<UIManager>.Instance.CreateUI<UI_OperationalEvents>("OperationalEvents", false, true);
                result.Initialize(_inappEvent);
            }
        }
        else if (_currentEventType == eEventType.EventType_GainingItem ||
            _currentEventType == eEventType.EventType_UsingItem)
        {
            UI_OperationalEvents result = Singleton<UIManager>.Instance.CreateUI<UI_OperationalEvents>("OperationalEvents", false, true);
            result.Initialize(_inappEvent);
        }
    }

}
