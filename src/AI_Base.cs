/*
 * Holds the state every AI step shares: play, complete and pause flags, elapsed time, and the unit
 * given by Init. PlayAI starts a step and UpdateAI advances it. Callers poll IsCompleteAI and skip
 * updates while IsPauseAI is set.
 */
using UnityEngine;

public class AI_Base : MonoBehaviourExtend {

	protected float _elpasedTime;
	protected bool _isCompleteAI;
	protected bool _isPauseAI;
	protected bool _isPlayAI;
	protected DynamicUnit _unit;

	public virtual void SetPauseAI(bool pauseAI) {
		_isPauseAI = pauseAI;
	}
	public virtual bool IsPauseAI() {
		return _isPauseAI;
	}
	public virtual bool IsCompleteAI() {
		return _isCompleteAI;
	}

	public virtual bool IsPlayAI () {
		return _isPlayAI;
	}

	public virtual void SetCompleteAI() {
		// Clears the Moving animator value, which AI_Transform_BaseMove sets to 1 while it moves.
		if (_unit != null) {
			_unit.SetAnimInt("Moving", 0);
		}
		_isCompleteAI = true;
		_isPlayAI = false;
	}

	public virtual void ResetAI () {
		_isCompleteAI = false;
		_isPlayAI = false;

		_elpasedTime = 0;
	}

	public virtual void PlayAI () {
		_isCompleteAI = false;
		_isPlayAI = true;
		
		_elpasedTime = 0;
	}

	public virtual void UpdateAI(float deltaTime) {
		if(!_isPlayAI)
		{
			return;
		}
		_elpasedTime += deltaTime;
		// With non-negative delta times this is true on the first update, so the base step
		// finishes at once.
		if(_elpasedTime >= 0)
		{
			SetCompleteAI();
		}
	}
	
	public virtual void Init (DynamicUnit unit) {
		_unit = unit;
	}
}
