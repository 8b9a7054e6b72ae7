/*
 * Turns touch on for PowerGauge3 when the step runs. There is no null check, so PowerGauge3 must
 * already be open.
 */
using UnityEngine;

public class TutorialFunctionUnlockPowerGauge : TutorialFunction			
{
	protected override void OnUpdateFunction ()
	{
		Singleton< UIManager >.Instance.GetUI< UI_PowerGauge3 >("PowerGauge3").SetEnableTouch( true );
	}
}
