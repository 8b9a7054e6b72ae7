/*
 * Progress slot for in-app events. It shows the user count against the target as a label and a
 * clamped progress bar, with a title formatted from the reward item's name and chosen by event
 * type. With no in-app event it leaves everything as it was.
 */
using UnityEngine;

public class UI_OperationalEventsAccumulation : UI_OperationalEventsSlot
{
	public UILabel _LabelTitle;
	public UILabel _LabelCount;
	public UIProgressBar _ProgressBar;

	private eEventType _eventType;


	public override void Initialize()
	{
		if ( _parentEventPanel._inAppEvent == null )
		{
			return;
		}

		_eventType = _parentEventPanel._inAppEvent.eventtype;

		int usercount = _parentEventPanel._inAppEvent.usercount;
		int eventcount = _parentEventPanel._inAppEvent.eventcount;
		// Clamp01 keeps the bar in 0..1, e.g. 3 of 4 gives 0.75 while 6 of 4 gives 1.5 shown as
		// full.
		float rate = ( float )usercount / ( float )eventcount;

		_LabelCount.text = string.Format( "({0} / {1})", usercount, eventcount );
		_ProgressBar.value = Mathf.Clamp01( rate );

		ItemData rewardItemData = Singleton<GameDataManager>.Instance.itemDataHandler.GetData( _parentEventPanel._inAppEvent.itemid );

		string rewardItemName = "Empty";
		if ( rewardItemData != null )
		{
			rewardItemName = rewardItemData.name;
		}

		_LabelTitle.text = string.Format( getEventTitle(), rewardItemName );
	}


	private string getEventTitle()
	{
		string result = string.Empty;

		// Types not listed leave the title empty, so the label shows nothing.
		switch ( _eventType )
		{
			case eEventType.EventType_Billing:
			case eEventType.EventType_GameShopPurchase:
			case eEventType.EventType_GainingItem:
			{
				result = Singleton<GameDataManager>.Instance.textDataHandler.GetText( 30011 );
				break;
			}
			case eEventType.EventType_UsingItem:
			{
				result = Singleton<GameDataManager>.Instance.textDataHandler.GetText( 30015 );
				break;
			}
		}

		return result;
	}
}
