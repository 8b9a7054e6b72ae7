/*
 * Creates or destroys TutorialBG according to visibleState when the step runs. SetVisible handles
 * only ToturialSpotLightBG and ignores every other UIType.
 */
using UnityEngine;

public class TutorialFunctionVisibleUI : TutorialFunction
{
	// Select UI.
	public UIType visibleUI;
	public bool visibleState = false;

	protected override void OnUpdateFunction(   )
	{
		this.SetVisible( visibleUI, visibleState );
	}

	public void SetVisible( UIType uiType, bool visible )
	{
		switch( uiType )
		{
			case UIType.ToturialSpotLightBG:
				if( visible )
				{
					// Create tutorialBG.
					Singleton< UIManager >.Instance.CreateUI( "TutorialBG", true, true, null, true );
				}
				else
				{
					// Destroy tutorialBG.
					Singleton< UIManager >.Instance.DestroyUI( "TutorialBG" );
				}
				break;
		}
	}
}
