/*
 * Shows each listed unit. A DynamicUnit fades in through AlphaProcess with true; any other unit
 * appears at once through SetVisibleUnit(true, true).
 */
using UnityEngine;

public class TutorialFunctionVisibleObject : TutorialFunction
{
	// Objects.
	public UnitBase[] visibleObjectArray = null;

	// Animation cuve.
	public float duration;
	public AnimationCurve alphaCurve;

	protected override void OnUpdateFunction(   )
	{
		foreach( UnitBase unit in visibleObjectArray )
		{
			if( unit is DynamicUnit )
			{
				DynamicUnit dynamicUnit = unit as DynamicUnit;
				
				dynamicUnit.AlphaProcess( duration, alphaCurve, true );
			}
			else
			{
				unit.SetVisibleUnit( true, true );
			}
		}
	}
}
