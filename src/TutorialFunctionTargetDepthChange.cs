/*
 * Raises the chosen tutorial object's widget above the tutorial background. When TutorialBG is
 * open and the object has a UIWidget, its depth becomes the background panel's depth times 1000
 * plus 1, so panel depth 3 gives widget depth 3001. A missing background, object or widget leaves
 * the depth unchanged.
 */
using System;
using UnityEngine;

public class TutorialFunctionTargetDepthChange : TutorialFunction
{
	// Select Object.
	public ETutorialObjectType targetType = ETutorialObjectType.None;

	protected override void OnUpdateFunction(   )
	{
		// Check TutorialBG.
		if( null == Singleton< UIManager >.Instance.GetUI( "TutorialBG" ) )
		{
			return;
		}

		GameObject targetObject = Singleton< UIManager >.Instance.FindTutorialObject( targetType );

		// Check targetObject.
		if( null == targetObject )
		{
			return;
		}

		UIWidget uiWidget = targetObject.GetComponent< UIWidget >( );

		// Check uiWidget.
		if( null == uiWidget )
		{
			return;
		}
		
		// Set depth.
		uiWidget.depth = ( Singleton< UIManager >.Instance.GetUI< UI_TutorialBG >( "TutorialBG" ).panel.depth ) * 1000 + 1;
	}
}
