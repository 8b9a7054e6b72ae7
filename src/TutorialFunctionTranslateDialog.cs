/*
 * When the step runs, tweens the dialog's bottom group to the position `to` over `duration`
 * seconds using TweenPosition.Begin. It does nothing when there is no dialog or no bottom group.
 */
using UnityEngine;

public class TutorialFunctionTranslateDialog : TutorialFunction
{
	// Animation cuve.
	public bool smoothnTranslate = true;
	public float duration = 0.5f;

	public Vector3 to = Vector3.zero;
	
	protected override void OnUpdateFunction(   )
	{
		// Check dialog.
		if( null == Singleton< UIManager >.Instance.Dialog )
		{
			return;
		}

		TranslateDialog( Singleton< UIManager >.Instance.Dialog.bottomGroupObject );
	}

	private void TranslateDialog( GameObject target )
	{
		// Check target.
		if( null == target )
		{
			return;
		}
		
		TweenPosition.Begin( target, duration, to );
	}
}
