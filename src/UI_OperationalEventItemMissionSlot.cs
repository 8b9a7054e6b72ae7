/*
 * Mission-event counterpart of the in-app reward row. It reads the doc keyed by the row number
 * from the parent's mission event, shows progress, info and reward text straight from the doc,
 * loads the image into the reward texture and sets the buttons from the receive flag. Claiming and
 * receive handling work the same way as the in-app row.
 */
using UnityEngine;
using System.Collections;

public class UI_OperationalEventItemMissionSlot : UI_OperationalEventItemSlot
{
	public UILabel _LabelContent;
	public UILabel _LabelCount;
	public UILabel _LabelReward;
	public UILabel _LabelButtonText;
	public UIButton _ReceiveButton;
	public UIButton _ComplateButton;
	public GameObject _ReceiveEffect;
	public UITexture _RewardTexture;
	public GameObject _RewardEffect;
	public GameObject _RewardMark;

	private MissionEvent.EventDoc _doc;


	public override void Initialize( int slotNum )
	{
		base.Initialize( slotNum );

		if ( !_parentEventUI._missionEvent.eventdoc.TryGetValue( slotNum.ToString(), out _doc ) )
		{
			return;
		}

		// Progress is shown as "(user / target)", e.g. usercount 3 and eventcount 5 give "(3 /
		// 5)".
		_LabelCount.text = string.Format( "({0} / {1})", _doc.usercount, _doc.eventcount );
		_LabelContent.text = _doc.info;
		_LabelReward.text = _doc.rewardinfo;
		// Clearing first keeps the clone from showing the template's image until the download
		// finishes.
		_RewardTexture.mainTexture = null;
		StartCoroutine( loadImage() );
		updateButtonState( _doc.receiveflag, _ReceiveButton, _ComplateButton, _ReceiveEffect, _LabelButtonText, _RewardTexture );
		_RewardEffect.SetActive( false );
		_RewardMark.SetActive( _doc.receiveflag == 1 );
	}


	private IEnumerator loadImage()
	{
		WWW newWWW = new WWW( _doc.missionimglink );
		yield return newWWW;

		_RewardTexture.mainTexture = newWWW.texture;
	}


	public void OnClickReward()
	{
		var waitUI = Singleton<UIManager>.Instance.GetUI( "LobbyInputBlock" );
		if ( waitUI != null )
		{
			Singleton<UIManager>.Instance.DestroyUI( "LobbyInputBlock" );
		}

		Singleton<BenzeneManager>.Instance.ReceiveEventItem( _doc.eidx );
	}


	public override void onReceiveEventItem( int eidx )
	{
		if ( eidx != _doc.eidx )
		{
			return;
		}

		// Only the row whose eidx matched reaches here; it is set to received locally and its
		// buttons are refreshed.
		_doc.receiveflag = 1;
		_RewardEffect.gameObject.SetActive( true );
		updateButtonState( _doc.receiveflag, _ReceiveButton, _ComplateButton, _ReceiveEffect, _LabelButtonText, _RewardTexture );
	}
}
