/*
 * Base for cinematic actions. UseFuction marks the action executed and not complete, then runs
 * OnUseFunction. Subclasses call SetComplete when they finish, and Init clears both flags.
 */
using UnityEngine;

public abstract class CinematicFunction : MonoBehaviourExtend {
 
	protected bool		_execute = false;
	protected bool		_complete = false;
	
	// 完了체크를 걸지 여부.
	public bool _checkComplete = true;
	
	public virtual void Init()
	{
		_execute = false;
		_complete = false;
	}
	
	public abstract void OnUpdate();
	public abstract void OnUseFunction();
	
	
	
	public bool IsComplete()
	{
		return _complete;
	}
	
	public bool IsExecute()
	{
		return _execute;
	}
	
	public void SetComplete()
	{
		_complete = true;
	}
	
	public void UseFuction()
	{
		_execute = true;
		_complete = false;
		OnUseFunction();
	}
}
