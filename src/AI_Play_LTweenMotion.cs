/*
 * Optionally plays an action at a set animation speed. After delay seconds it starts or stops a
 * tween motion on the unit, and it completes after duration.
 */
using UnityEngine;

public class AI_Play_LTweenMotion : AI_Base {
	
	public string action;
	public GameObject pfMotion;
	public bool play;
	public float delay;
	public float duration;
	
	public float animSpeed = 1.0f;
	
	private bool _playMotion = false;
	
	public override void PlayAI()
	{
		_playMotion = false;
		if(!string.IsNullOrEmpty(action))
		{
			_unit.PlayAction(action);
			
			_playMotion = false;
			// A zero or negative animSpeed falls back to the normal speed of 1.
			if (animSpeed <= 0)
			{
				_unit.SetAnimSpeed(1.0f);
			}
			else
			{
				_unit.SetAnimSpeed(animSpeed);
			}
		}
		base.PlayAI();
	}
	
	public override void UpdateAI(float deltaTime)
	{
		if(!IsPlayAI())
		{
			return;
		}
		
		// _playMotion limits the motion start or stop to once per play; the player component is
		// added to the unit if it is missing.
		if(!_playMotion && _elpasedTime > delay)
		{
			_playMotion = true;
			LTweenMotionPlayer ltmp = ProjectA.Util.GetOrAddComponent<LTweenMotionPlayer>(_unit);
			if(ltmp)
			{
				ltmp.pfMotion = pfMotion;
				if(play)
				{
					ltmp.Play(1.0f, true);
				}
				else
				{
					ltmp.Stop();
				}
			}
		}
		
		if(_elpasedTime > duration)
		{
			SetCompleteAI();
		}
		_elpasedTime += deltaTime;
	}
}
