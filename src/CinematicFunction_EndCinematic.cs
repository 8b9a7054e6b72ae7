/*
 * Asks the stage manager to end the cinematic when used.
 */
using UnityEngine;

public class CinematicFunction_EndCinematic : CinematicFunction {

	public override void OnUpdate()
	{
	}
	
	public override void OnUseFunction()
	{
		Singleton<StageManager>.Instance.EndCinematic();
	}
}
