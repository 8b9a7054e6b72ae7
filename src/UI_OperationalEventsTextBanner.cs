/*
 * Text banner slot that shows an event's title, body and remaining time. It prefers the mission
 * event over the in-app event. Initialize fills the labels and writes the time once, then a
 * coroutine rewrites the time every second until the end time passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_OperationalEventsTextBanner : UI_OperationalEventsSlot
{
	public UILabel	_LabelTitle;
	public UILabel	_LabelContents;
	public UILabel	_LabelTime;

	DateTime	_endTime;

	public override void Initialize()
	{
		if(_parentEventPanel._missionEvent != null)
			initialize_MissionEvent();
		else if(_parentEventPanel._inAppEvent != null)
			initialize_InAppEvent();

		updateTimeLabel();
		StartCoroutine(updateTime());
	}

	void initialize_MissionEvent()
	{
		_endTime = _parentEventPanel._missionEvent.enddate;
		_LabelTitle.text = _parentEventPanel._missionEvent.title;
		_LabelContents.text = _parentEventPanel._missionEvent.info;
	}

	void initialize_InAppEvent()
	{
		_endTime = _parentEventPanel._inAppEvent.enddate;
		_LabelTitle.text = _parentEventPanel._inAppEvent.title;
		_LabelContents.text = _parentEventPanel._inAppEvent.info;
	}

	IEnumerator	updateTime()
	{
		// The end time is compared with UtcNow. The loop stops once the span reaches zero or less,
		// without a final label update.
		TimeSpan timeSpan = _endTime.Subtract(DateTime.UtcNow);
		while( timeSpan.TotalSeconds > 0 )
		{
			updateTimeLabel();
			yield return new WaitForSeconds(1.0f);
			timeSpan = _endTime.Subtract(DateTime.UtcNow);
		}
	}

	void updateTimeLabel()
	{
		TimeSpan timeSpan = _endTime.Subtract(DateTime.UtcNow);

		string notHintText = Singleton<GameDataManager>.Instance.textDataHandler.GetText(307);
		// The localized pattern is filled with days, hours and minutes; for example, 1 day, 2
		// hours and 30 minutes left give 1, 2 and 30.
		notHintText = string.Format(notHintText, timeSpan.Days, timeSpan.Hours, timeSpan.Minutes);
		_LabelTime.text = notHintText;
	}
}
