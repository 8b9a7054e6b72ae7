/*
 * Plays an action, then waits a random time in the range idleTime ± randomFactor before
 * completing.
 */
using UnityEngine;

public class AI_Idle : AI_Base {

	public float idleTime;
	public string action;
	public float randomFactor;

	float _currentIdleTime;

	public override void PlayAI()
	{
		_currentIdleTime = Random.Range(idleTime - randomFactor, idleTime + randomFactor);
		_unit.PlayAction(action);
		base.PlayAI();
	}

	public override void UpdateAI(float deltaTime)
	{
		if(!IsPlayAI())
		{
			return;
		}

		// The check runs before deltaTime is added, so completion comes one update after the wait
		// has passed.
		if(_elpasedTime > _currentIdleTime)
		{
			SetCompleteAI();
		}
		_elpasedTime += deltaTime;
	}
}
