/*
 * Plays an action and sets a stage switch to onOff, both once when started, then completes after
 * duration seconds.
 */
using UnityEngine;

public class AI_StageSwitch : AI_Base {
	public int switchIdx;
	public bool onOff;

	public string action;
	public float duration;
	
	public override void PlayAI()
	{
		base.PlayAI();
		_unit.PlayAction(action);
		Singleton<StageManager>.Instance.SetStageSwitch(switchIdx, onOff);
	}
	
	public override void UpdateAI(float deltaTime)
	{
		if(!IsPlayAI())
		{
			return;
		}
		_elpasedTime += deltaTime;
		if(_elpasedTime >= duration)
		{
			SetCompleteAI();
		}
	}
}
