/*
 * Turns the unit to face a target picked from the unit's AI target data, then completes on the
 * next update. Init looks up the target data by targetIdx once, so PlayAI only asks it to decide a
 * target.
 */
using UnityEngine;

public class AI_Transform : AI_Base {

	public int targetIdx;

	public LTweenMotion lTweenMotionPrefabData;

	public string action;

	private AITargetPrefabData targetPrefabData;

	private AITarget _selectedTarget;

	private Vector3 _targetPos;

	public override void Init (DynamicUnit dynamicUnit)
	{
		base.Init (dynamicUnit);

		// Target data is resolved here, so targetIdx changes after Init have no effect.
		targetPrefabData = dynamicUnit.GetAITargetData(targetIdx);

		if(lTweenMotionPrefabData != null)
		{
			GameObject go = (GameObject)Instantiate(lTweenMotionPrefabData.gameObject);

			lTweenMotionPrefabData = go.GetComponent<LTweenMotion>();

			go.transform.parent = transform;
		}
	}

	public override void PlayAI()
	{
		// Without target data or a decided target, the step stays unstarted and never reports
		// completion.
		if(targetPrefabData == null)
		{
			return;
		}

		AITarget target = targetPrefabData.DecisionTarget();

		if(target == null)
		{
			return;
		}

		_selectedTarget = target;

		// The target position is computed relative to the unit's current position.
		_targetPos = _selectedTarget.GetPositionByTargetType(_unit.transform.position);

		_unit.transform.LookAt(_targetPos);

		base.PlayAI();
	}

	/// <summary>
	/// The facing is done in PlayAI, so the first update completes the step.
	/// </summary>
	public override void UpdateAI(float deltaTime)
	{
		if(!IsPlayAI())
		{
			return;
		}
		SetCompleteAI();
	}
}
