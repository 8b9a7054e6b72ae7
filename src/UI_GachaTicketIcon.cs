/*
 * Each frame, this component shows a gacha badge made of a free-pull marker, an owned-ticket count
 * and a countdown to the next free pull, and hides all of them while gacha is closed. Update asks
 * GachaManager for the cost state of the normal and special gacha. If either one is Free, the free
 * marker shows. The countdown shows only when neither is Free. The ticket count is the user's
 * normal plus premium ticket items. A positive count shows the ticket group and moves the free
 * marker to the left anchor; otherwise the marker goes to the right anchor.
 */
using UnityEngine;

using ProjectA;

public class UI_GachaTicketIcon : MonoBehaviour
{
	public GameObject _GroupFreeIcon;
	public GameObject _GroupTicket;
	public UILabelNumeric _LabelNum;

	public GameObject _GroupFreeTime;
	public UILabel _LabelFreeTime;

	public Transform _Position_Left;//:2개 
	public Transform _Position_Right;//:1개

	public bool _isGlobalIcon = true;//프리미엄 티켓은 상점에 종속적: false / 그외 여기 상관  

	void Update()
	{
		if (!Singleton<PlayDataManager>.Instance.IsOpenGacha())		
		{
			_GroupFreeIcon.SetActive(false);
			_GroupTicket.SetActive(false);

			// _GroupFreeTime may be left unassigned and is null-checked here and in
			// updateFreeTime, unlike the free-icon and ticket groups.
			if (_GroupFreeTime != null)
			{
				_GroupFreeTime.SetActive(false);
			}

			return;
		}

		GachaCostType gachaCostTypeN = Singleton<GachaManager>.Instance.CalcGachaState_Ticket( eGachaType.GachaType_Normal );
		GachaCostType gachaCostTypeS = Singleton<GachaManager>.Instance.CalcGachaState_Ticket( eGachaType.GachaType_Special );

		// The countdown runs only while no pull is free. For example, if normal is Free and
		// special is not, the argument is false: the countdown is hidden and the free marker is
		// shown.
		updateFreeTime(gachaCostTypeN != GachaCostType.Free && gachaCostTypeS != GachaCostType.Free);

		if( gachaCostTypeN == GachaCostType.Free || gachaCostTypeS == GachaCostType.Free )
		{
			_GroupFreeIcon.SetActive(true);
		}
		else
		{
			_GroupFreeIcon.SetActive(false);
		}

		int ticketCount = getTicketCount();

		if( ticketCount > 0 )
		{
			_GroupTicket.SetActive(true);
			_LabelNum.value = ticketCount;			
		}
		else
		{	
			_GroupTicket.SetActive(false);
		}

		// Runs after the groups are set, so the free marker sits beside a visible ticket count or
		// takes the right anchor alone.
		updatePosition( ticketCount > 0 );
	}

	int getTicketCount()
	{
		int normalTicket  = Singleton<PlayDataManager>.Instance.UserData.GetScenarioItemCount( GachaManager.ticketGuid_Normal );
		int premiumTicket = Singleton<PlayDataManager>.Instance.UserData.GetScenarioItemCount( GachaManager.ticketGuid_Premium );
		return normalTicket + premiumTicket;
	}
	
	bool getShowFreeIconState()
	{
		bool ret = true;
		UIBase shopUI = Singleton<UIManager>.Instance.GetUI( "Shop" )
		;
		GameModeLobby.LobbyMode curLobbyMode = GameModeLobby.LobbyMode.MainLobby;
		GameModeLobby currentMode = Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;		
		curLobbyMode = currentMode.CurrentMode;

		if( _isGlobalIcon )
		{
			if( shopUI != null || curLobbyMode == GameModeLobby.LobbyMode.StoryMode )
			{
				ret = false;
			}						
		}

		return ret; 
	}

	void updateFreeTime( bool active )
	{		
		if( _GroupFreeTime == null ) return;

		_GroupFreeTime.SetActive( active );

		if( !active )
		{
			return;
		}

		// While free tickets remain, the countdown targets the next free ticket; otherwise it
		// targets the reset time. TimeParser.calc_sec is assigned before hours, mins and secs are
		// read into the label.
		if( Singleton<GachaManager>.Instance.gachaFreeTicket_Normal > 0 )
		{
			TimeParser.calc_sec = (int)Singleton<GachaManager>.Instance.remainTime_FreeTicket;		
		}
		else
		{
			TimeParser.calc_sec = (int)Singleton<GachaManager>.Instance.remainTime_Reset;
		}

		_LabelFreeTime.text = Singleton<GameDataManager>.Instance.textDataHandler.GetText( 353
																						  , TimeParser.hours
																						  , TimeParser.mins
																						  , TimeParser.secs); 	
	}

	void updatePosition( bool showTicket )
	{
		// Without both anchors, the free marker keeps its authored position.
		if( _Position_Left == null || _Position_Right == null ) return; 

		if( showTicket )
		{
			_GroupFreeIcon.transform.localPosition = _Position_Left.transform.localPosition;
		}
		else
		{
			_GroupFreeIcon.transform.localPosition = _Position_Right.transform.localPosition;
		}
	}
}
