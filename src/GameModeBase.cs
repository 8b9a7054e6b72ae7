/*
 * Base for game modes: Init calls the OnInit hook, and Exit is a hook for leaving the mode.
 */
using UnityEngine;

public class GameModeBase : MonoBehaviour
{
	public void Init()
	{
		OnInit();
	}
	
	public virtual void Exit()
	{
		
	}
	
	protected virtual void OnInit()
	{
		
	}
}
