/*
 * Hides each listed unit. A DynamicUnit fades through AlphaProcess over duration along alphaCurve,
 * with false as the visibility argument; any other unit hides at once through
 * SetVisibleUnit(false, true). Each branch writes a debug log line.
 */
using UnityEngine;

public class TutorialFunctionUnvisibleObject : TutorialFunction
{
	// Objects.
	public UnitBase[] unvisibleObjectArray = null;

	// Animation cuve.
	public AnimationCurve alphaCurve;
	public float duration = 0.5f;
	
	protected override void OnUpdateFunction(   )
	{
		Debug.Log("TutorialFunctionUnvisibleObject");
		foreach( UnitBase unit in unvisibleObjectArray )
		{
			if( unit is DynamicUnit )
			{
				DynamicUnit dynamicUnit = unit as DynamicUnit;
				
				dynamicUnit.AlphaProcess( duration, alphaCurve, false );
				Debug.Log("TutorialFunctionUnvisibleObject DynamicUnit");
			}
			else
			{
				unit.SetVisibleUnit( false, true );
				Debug.Log("TutorialFunctionUnvisibleObject Not DynamicUnit");
			}
		}
	}
}
