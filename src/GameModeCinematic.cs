/*
 * Game mode whose initialization and exit do nothing; neither calls the base implementation.
 */
using UnityEngine;

public class GameModeCinematic : GameModeBase
{
	protected override void OnInit()
	{
	}

	public override void Exit()
	{
	}
}
