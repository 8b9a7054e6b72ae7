/*
 * Unlocks one control chosen by unlockType: touch on PowerGauge3, the SoldierLauncher start
 * button, or its special soldier. Each case looks the UI up first and does nothing if it is not
 * open.
 */
using UnityEngine;

public class TutorialFunctionUnlock : TutorialFunction			
{
	public enum UnlockType
	{
		PowerGauge,
		StartButton,
		SpecialSoldier,
	}
	
	/// <summary>
	/// Set in the inspector. The default unlocks the power gauge.
	/// </summary>
	public UnlockType unlockType = UnlockType.PowerGauge;
	
	protected override void OnUpdateFunction ()
	{		
		switch( unlockType )
		{
		case UnlockType.PowerGauge:
			if( Singleton< UIManager >.Instance.GetUI< UI_PowerGauge3 >( "PowerGauge3" ) != null )
			{
				Singleton< UIManager >.Instance.GetUI< UI_PowerGauge3 >( "PowerGauge3" ).SetEnableTouch( true );
			}
			break;
			
		case UnlockType.StartButton:
			if( Singleton< UIManager >.Instance.GetUI< UI_SoldierLauncher >( "SoldierLauncher" ) != null )
			{
				Singleton< UIManager >.Instance.GetUI< UI_SoldierLauncher >( "SoldierLauncher" ).EnableStartButton( true );
			}
			break;

		case UnlockType.SpecialSoldier:
			if( Singleton< UIManager >.Instance.GetUI< UI_SoldierLauncher >( "SoldierLauncher" ) != null )
			{
				Singleton< UIManager >.Instance.GetUI< UI_SoldierLauncher >( "SoldierLauncher" ).EnableSpecialSoldier( );
			}
			break;
		}	
	}
}
