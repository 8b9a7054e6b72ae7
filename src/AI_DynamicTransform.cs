/*
 * Stores target and motion data, but its empty UpdateAI never marks the step complete.
 */
using UnityEngine;

public class AI_DynamicTransform : AI_Action {

	public AITargetPrefabData targetPrefabData;

	public LTweenMotion lTweenMotionPrefabData;

	public override void PlayAI()
	{
		base.PlayAI();

	}

	public override void UpdateAI(float deltaTime)
	{

	}

}
