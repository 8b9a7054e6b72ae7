/*
 * Plays UI_StageEnter's unlock animation with false as its argument when the step runs. It is
 * skipped if that UI is not open.
 */
using UnityEngine;

public class TutorialFunctionUnLockScenarioItems : TutorialFunction			
{
 	protected override void OnUpdateFunction(   )
	{
		UI_StageEnter ui = Singleton< UIManager >.Instance.GetUI< UI_StageEnter >( );

		// Check UI.
		if( null == ui )
		{
			return;
		}

		// Play Unlock Animation.
		ui.PlayUnLockAnimation( false );
	}
}
