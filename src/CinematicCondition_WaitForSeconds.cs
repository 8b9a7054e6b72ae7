/*
 * Is met once more than waitSeconds have passed on TimeManager's realtime clock since Awake or the
 * last Init.
 */
using UnityEngine;

public class CinematicCondition_WaitForSeconds : CinematicCondition {
	
	public float	waitSeconds;
	
	float	startTime;
	
	public void Awake()
	{
		startTime = TimeManager.RealtimeSinceStartup();
	}
	
	public override void Init()
	{
		// Init restarts the wait each time its step runs.
		startTime = TimeManager.RealtimeSinceStartup();
	}
	
	public override bool CheckCondition()
	{
		if( ( startTime + waitSeconds ) < TimeManager.RealtimeSinceStartup() )
		{
			return true;
		}
		
		return false;
	}
	
}
