/*
 * Test mode that only runs the base initialization.
 */
using UnityEngine;

public class GameModeTest : GameModeBase
{
	protected override void OnInit()
	{
		base.OnInit();
	}
}
