/*
 * Copies its ignoreHitAction setting onto the unit each time the step starts.
 */
using UnityEngine;

public class AI_IgnoreHitAction : AI_Action {
	public bool ignoreHitAction;

	public override void PlayAI()
	{
		base.PlayAI();
		_unit.ignoreHitAction = ignoreHitAction;
	}
}
