/*
 * Shows a maintenance notice with a countdown to reopening, refreshed once per second by a
 * coroutine that runs until the object is destroyed. Initialize sets the target as UTC now plus
 * remainMin minutes before starting that coroutine. Closing quits the application, and the info
 * button opens the given page when one was supplied.
 */
using System;
using System.Collections;

using UnityEngine;

public class UI_MaintenanceMsgBox : UIBase
{
	public UILabel	_LabelTimeLeft;
	public UILabel	_LabelMsg;

	string		_url;
	DateTime	_openTime;
	
	public void Initialize(string msg, int remainMin, string url)
	{
		_url		= url;
		_openTime	= DateTime.UtcNow.AddMinutes(remainMin);

		if ( _LabelMsg )		_LabelMsg.text = msg;
		updateTimeLabel ( _openTime );
		
		StartCoroutine(coUpdate());
	}

	private void updateTimeLabel(DateTime openTime)
	{
		TimeSpan remainTime = openTime - DateTime.UtcNow;

		string timeText;
		// Branches go from the largest unit to the smallest. E.g. with 30 hours left, Days is 1,
		// so the first test fails and the days-and-hours text gets 1 and 6. One minute or less,
		// including a time already past, uses the plain text.
		if ( remainTime.Days >= 48 )
		{
			timeText = Singleton<GameDataManager>.Instance.textDataHandler.GetText(31336, remainTime.Days);
		}
		else if ( remainTime.TotalHours >= 24 )
		{
			timeText = Singleton<GameDataManager>.Instance.textDataHandler.GetText(31337, remainTime.Days, remainTime.Hours);
		}
		else if ( remainTime.TotalHours >= 1 )
		{
			timeText = Singleton<GameDataManager>.Instance.textDataHandler.GetText(31338, remainTime.Hours, remainTime.Minutes);
		}
		else if ( remainTime.TotalMinutes > 1 )
		{
			timeText = Singleton<GameDataManager>.Instance.textDataHandler.GetText(31339, remainTime.Minutes);
		}
		else
		{
			timeText = Singleton<GameDataManager>.Instance.textDataHandler.GetText(31340);
		}

		if ( _LabelTimeLeft )		_LabelTimeLeft.text = timeText;
	}

	// 닫기 버튼 클릭 이벤트.
	public void OnClickClose()
	{
		Application.Quit();
	}

	// 게임 공지 보기 버튼 클릭 이벤트.
	public void OnClickGotoInfo()
	{
		if ( string.IsNullOrEmpty(_url) == true )
		{
			return;
		}

		Benzene.Instance.ShowWebPage(
				_url,
				Singleton<LocalizeManager>.Instance.GetLanguageCode(),
				null,
				true);
	}

	void destroySelf()
	{
		Singleton<UIManager>.Instance.DestroyUI("MaintenanceMsgBox");
	}
	
	IEnumerator coUpdate()
	{
		while ( true )
		{
			updateTimeLabel ( _openTime );

			yield return new WaitForSeconds(1f);
		}
	}
}
