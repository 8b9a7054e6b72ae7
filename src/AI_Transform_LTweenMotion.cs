/*
 * Plays a tween motion on the unit through its LTweenMotionController and completes when the
 * controller reports no motion. Init copies the motion prefab and looks up the target data. A
 * dynamic motion aims at a target position picked when the step is played, while a static one runs
 * without a target.
 */
using UnityEngine;

public class AI_Transform_LTweenMotion : AI_Base {
	
	public int targetIdx;

	public GameObject lTweenMotionPrefab;

	private LTweenMotion lTweenMotion;

	public string action;

	private AITargetPrefabData targetPrefabData;
	
	private AITarget _selectedTarget;
	
	private Vector3 _targetPos;

	public override void Init (DynamicUnit dynamicUnit)
	{
		base.Init (dynamicUnit);
		
		// Target data is resolved once here, by targetIdx.
		targetPrefabData = dynamicUnit.GetAITargetData(targetIdx);

		GameObject go = (GameObject)Instantiate(lTweenMotionPrefab);

		if(go != null)
		{
			lTweenMotion = go.GetComponent<LTweenMotion>();
		}
	}

	public override void PlayAI()
	{
		// Without the motion copy, the step is left unstarted and never reports completion.
		if(lTweenMotion == null)
		{
			return;
		}

		// The action plays before the target checks, so a dynamic motion with no target data or no
		// target still plays it but never starts the step.
		_unit.PlayAction(action);

		LTweenMotionController lTweenMotionController = _unit.GetLTweenMotionController();

		if(lTweenMotion.dynamic)
		{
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
			
			// The target position is computed relative to the unit's position when the step is
			// played.
			_targetPos = _selectedTarget.GetPositionByTargetType(_unit.transform.position);
		
			lTweenMotionController.StartMotion(lTweenMotion, _unit.gameObject, new LTweenDynamicTarget(_targetPos, 0f), false);
		}
		else
		{
			lTweenMotionController.StartMotion(lTweenMotion, _unit.gameObject, null, false);
		}

		base.PlayAI();
	}

	public override void UpdateAI(float deltaTime)
	{
		if(!IsPlayAI())
		{
			return;
		}
		LTweenMotionController lTweenMotionController = _unit.GetLTweenMotionController();
		// The step stays open for as long as the controller reports a running motion.
		if(!lTweenMotionController.IsMotion())
		{
			SetCompleteAI();
		}
	}
}
