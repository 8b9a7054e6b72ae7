/*
 * Decides whether the event notice badge shows. It is active when any in-app or mission event
 * began within the last 48 hours, or when any unexpired event has a reward document marked Ready;
 * billing-type in-app events are left out of the reward check. Init subscribes to the client event
 * change listener so that each data change reruns UpdateNewContentState, and Relese unsubscribes.
 */
using System;
using UnityEngine;

public class UINewContent_EventNotice : UINewContentState
{
	const int NewEventHour = 48;

	public override bool IsActive()
	{
		if (hasNewInAppEvent() ||
		    hasNewMissionEvent() ||
		    hasNewInAppReward() ||
		    hasNewMissionReward())
		{
			return true;
		}
		
		return false;
	}

	public override void Init(GameObject obj)
	{
		base.Init(obj);
		if(Singleton<NetDataManager>.IsExistInstance())
		{
			// Removing before adding keeps a repeated Init from registering the handler twice.
			Singleton<NetDataManager>.Instance.ClientEvent.OnChagedEventDataListener -= OnEventChanged;
			Singleton<NetDataManager>.Instance.ClientEvent.OnChagedEventDataListener += OnEventChanged;
		}
	}

	public override void Relese()
	{
		base.Relese();
		
		if(Singleton<NetDataManager>.IsExistInstance())
		{
			Singleton<NetDataManager>.Instance.ClientEvent.OnChagedEventDataListener -= OnEventChanged;
		}
	}
	
	void OnEventChanged()
	{
		UpdateNewContentState();
	}

	bool hasNewInAppReward()
	{
		foreach(var data in Singleton<NetDataManager>.Instance.ClientEvent.inAppEvent)
		{
			// Events whose end date is now or already past are skipped, so rewards of expired
			// events never light the badge.
			if(data.enddate.Subtract(DateTime.UtcNow).TotalSeconds <= 0)
				continue;

			if (data.eventtype == eEventType.EventType_Billing)
				continue;

			foreach(var doc in data.eventdoc)
			{
				if(doc.Value.receiveflag == InAppEvent.EventDoc.ReceiveFlag.Ready)
					return true;
			}
		}
		
		return false;
	}
	
	bool hasNewMissionReward()
	{
		foreach(var data in Singleton<NetDataManager>.Instance.ClientEvent.missionevent)
		{
			if(data.enddate.Subtract(DateTime.UtcNow).TotalSeconds <= 0)
				continue;
			
			foreach(var doc in data.eventdoc)
			{
				if(doc.Value.receiveflag == MissionEvent.EventDoc.ReceiveFlag.Ready)
					return true;
			}
		}
		
		return false;
	}
	
	bool hasNewMissionEvent()
	{
		foreach(var data in Singleton<NetDataManager>.Instance.ClientEvent.missionevent)
		{
			// An event whose begin date lies in the future gives a negative span, so it also
			// counts as new.
			if(DateTime.UtcNow.Subtract(data.begindate).TotalHours <= NewEventHour)
				return true;
		}
		return false;
	}

	bool hasNewInAppEvent()
	{
		foreach(var data in Singleton<NetDataManager>.Instance.ClientEvent.inAppEvent)
		{
			if(DateTime.UtcNow.Subtract(data.begindate).TotalHours <= NewEventHour)
				return true;
		}
		return false;
	}
}
