/*
 * Banner slot that shows an event's image and remaining time, taking the mission event first and
 * otherwise the in-app event. The image downloads only when the link is non-empty. The time label
 * is set once immediately and then refreshed every second until the end time passes.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Collections.Generic;

public class UI_OperationalEventsImgBanner : UI_OperationalEventsSlot
{

	public UITexture _TextureMainImage;
	public UILabel _LabelTime;

	private DateTime _endTime;
	private string _imangeURL;


	public override void Initialize()
	{
		// Cleared so the clone shows no image until a download finishes.
		_TextureMainImage.mainTexture = null;

		if ( _parentEventPanel._missionEvent != null )
		{
			initialize_MissionEvent();
		}
		else if ( _parentEventPanel._inAppEvent != null )
		{
			initialize_InAppEvent();
		}

		// The immediate update fills the label before the first one-second wait, and it runs even
		// when the event has already ended.
		updateTimeLabel();
		StartCoroutine( updateTime() );
	}


	private void initialize_MissionEvent()
	{
		_endTime = _parentEventPanel._missionEvent.enddate;
		_imangeURL = _parentEventPanel._missionEvent.imglink;

		if ( !string.IsNullOrEmpty( _parentEventPanel._missionEvent.imglink ) )
		{
			StartCoroutine( loadingTexture( _parentEventPanel._missionEvent.imglink ) );
		}
	}


	private void initialize_InAppEvent()
	{
		_endTime = _parentEventPanel._inAppEvent.enddate;
		_imangeURL = _parentEventPanel._inAppEvent.imglink;

		if ( !string.IsNullOrEmpty( _parentEventPanel._inAppEvent.imglink ) )
		{
			StartCoroutine( loadingTexture( _parentEventPanel._inAppEvent.imglink ) );
		}
	}


	private IEnumerator loadingTexture( string url )
	{
		WWW newWWW = new WWW( url );
		yield return newWWW;
		if ( newWWW.isDone )
		{
			_TextureMainImage.mainTexture = newWWW.texture;
		}
	}


	private IEnumerator updateTime()
	{
		TimeSpan timeSpan = _endTime.Subtract( DateTime.UtcNow );
		// The loop stops once the end passes, so the label keeps the last value drawn before
		// expiry rather than showing zero.
		while ( timeSpan.TotalSeconds > 0 )
		{
			updateTimeLabel();
			yield return new WaitForSeconds( 1 );
			timeSpan = _endTime.Subtract( DateTime.UtcNow );
		}
	}


	private void updateTimeLabel()
	{
		TimeSpan timeSpan = _endTime.Subtract( DateTime.UtcNow );

		string timeRemaingText = Singleton<GameDataManager>.Instance.textDataHandler.GetText( 307 );
		// Text 307 receives days, hours and minutes, e.g. 2 days 5 hours 10 minutes give 2, 5 and
		// 10.
		timeRemaingText = string.Format( timeRemaingText, timeSpan.Days, timeSpan.Hours, timeSpan.Minutes );

		_LabelTime.text = timeRemaingText;
	}
}
