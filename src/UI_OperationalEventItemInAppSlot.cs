/*
 * One row in an in-app event's reward list, filled from the parent popup's in-app event doc whose
 * key is the row number as a string. It formats the event text with the event item's name and the
 * doc's item count, shows the first reward item with its count, loads the row image, and sets the
 * buttons from the doc's receive flag. Clicking sends a claim request through BenzeneManager, and
 * onReceiveEventItem later marks the matching row as received.
 */
using UnityEngine;
using System.Collections;

public class UI_OperationalEventItemInAppSlot : UI_OperationalEventItemSlot
{
	public UITexture _TextureIcon;
	public UILabel _LabelContent;
	public UILabel _LabelReward;
	public UILabel _LabelButtonText;
	public UIButton _ReceiveButton;
	public UIButton _ComplateButton;
	public GameObject _ReceiveEffect;
	public GameObject _RewardEffect;
	public GameObject _RewardMark;

	private InAppEvent.EventDoc _doc;


    public override void Initialize( int slotNum )
	{
		base.Initialize( slotNum );

		// A missing key leaves the row with its template contents and _doc unset.
		if ( !_parentEventUI._inAppEvent.eventdoc.TryGetValue( slotNum.ToString(), out _doc ) )
		{
			return;
		}

		ItemData itemData = Singleton<GameDataManager>.Instance.itemDataHandler.GetData( _parentEventUI._inAppEvent.itemid );

		string eventText = getLastEventText();

		string itemName = "None";
		if ( itemData != null )
		{
			itemName = itemData.name;
		}

		// The template receives {0} as the event item's name, or "None" when the item id has no
		// data, and {1} as the doc's item count. For example, "Potion" and 3.
		eventText = string.Format( eventText, itemName, _doc.itemcount );

		_LabelContent.text = eventText;
		updateButtonState( _doc.receiveflag, _ReceiveButton, _ComplateButton, _ReceiveEffect, _LabelButtonText, _TextureIcon );
		updateRewardText();
		StartCoroutine( loadImage() );

		_RewardEffect.gameObject.SetActive( false );
		// The mark is shown only for flag 1, the state updateButtonState treats as already
		// received.
		_RewardMark.gameObject.SetActive( _doc.receiveflag == 1 );
	}


	private IEnumerator loadImage()
	{
		WWW newWWW = new WWW( _doc.missionimglink );
		yield return newWWW;

		_TextureIcon.mainTexture = newWWW.texture;
	}


	private string getLastEventText()
	{
		switch( _doc.eventtype )
		{
			case eEventType.EventType_Billing:
			case eEventType.EventType_GameShopPurchase:
			case eEventType.EventType_GainingItem:
			{
				return Singleton<GameDataManager>.Instance.textDataHandler.GetText( 30013 );
			}
			case eEventType.EventType_UsingItem:
			{
				return Singleton<GameDataManager>.Instance.textDataHandler.GetText( 30017 );
			}
			default:
			{
				return string.Empty;
			}
		}
	}


	private void updateRewardText()
	{
		// Only the first entry of itemnos and itemcounts is shown, as "name xcount", e.g. "Gem
		// x10".
		ItemData rewardItem = Singleton<GameDataManager>.Instance.itemDataHandler.GetData( _doc.itemnos[ 0 ] );
		_LabelReward.text = string.Format( "{0} x{1}", rewardItem.name, _doc.itemcounts[ 0 ] );
	}


	public void OnClickReward()
	{
		var waitUI = Singleton<UIManager>.Instance.GetUI( "LobbyInputBlock" );
		if ( waitUI != null )
		{
			// The lobby input blocker is removed, if present, before the claim request is sent.
			Singleton<UIManager>.Instance.DestroyUI( "LobbyInputBlock" );
		}

		Singleton<BenzeneManager>.Instance.ReceiveEventItem( _doc.eidx );
	}


	public override void onReceiveEventItem( int eidx )
	{
		// Every row receives every notification, so each row acts only on its own eidx.
		if ( eidx != _doc.eidx )
		{
			return;
		}

		// The flag is changed locally to 1 rather than reloaded. This switches the row to the
		// completed button and turns on the reward effect.
		_doc.receiveflag = 1;
		_RewardEffect.gameObject.SetActive( true );
		updateButtonState( _doc.receiveflag, _ReceiveButton, _ComplateButton, _ReceiveEffect, _LabelButtonText, _TextureIcon );
	}
}
