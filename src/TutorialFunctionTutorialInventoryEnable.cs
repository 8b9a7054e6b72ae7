/*
 * When the step runs, passes inventoryEnable to TutorialManager.SetTutorialInventoryEnable, which
 * turns the tutorial inventory on or off.
 */
using UnityEngine;

public class TutorialFunctionTutorialInventoryEnable : TutorialFunction
{
	public bool inventoryEnable = false;
	
	protected override void OnUpdateFunction(   )
	{
		Singleton< TutorialManager >.Instance.SetTutorialInventoryEnable( inventoryEnable );
	}
}
