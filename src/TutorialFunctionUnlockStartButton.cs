/*
 * Enables the SoldierLauncher start button when the step runs. There is no null check, so
 * SoldierLauncher must already be open.
 */
using UnityEngine;

public class TutorialFunctionUnlockStartButton : TutorialFunction
{	
	protected override void OnUpdateFunction ()
	{
		Singleton< UIManager >.Instance.GetUI< UI_SoldierLauncher >("SoldierLauncher").EnableStartButton(true);
	}
}
