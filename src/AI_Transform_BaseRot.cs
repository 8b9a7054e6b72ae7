/*
 * Turns the unit at angluarSpeed toward a rotation given as Euler angles, either relative to the
 * facing at start or absolute. It optionally plays an action, and it completes on the update after
 * the turn ends.
 */
using UnityEngine;

public class AI_Transform_BaseRot : AI_Base {

	public string action;
	public BaseRotType rotType;
	public Vector3 rot;
	public float angluarSpeed;
	
	Transform _unitTransform;
	Quaternion _targetRot;
	bool _rotateEnd;

	public float animSpeed = 1.0f;
	
	public override void Init (DynamicUnit dynamicUnit)
	{
		base.Init (dynamicUnit);
	}
	
	public override void PlayAI()
	{
		_unitTransform = _unit.transform;

		if(rotType == BaseRotType.Local)
		{
			// Local mode multiplies onto the current rotation, so rot (0,0,90) turns the unit 90
			// degrees about its own Z axis from its facing at start.
			_targetRot = _unitTransform.rotation * Quaternion.Euler(rot);
		}
		else
		{
			_targetRot = Quaternion.Euler(rot);
		}
		
		_rotateEnd = false;
		
		if(!string.IsNullOrEmpty(action))
		{
			_unit.PlayAction(action);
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
		
		if(!_rotateEnd)
		{
			_unitTransform.rotation = Quaternion.RotateTowards(_unitTransform.rotation, _targetRot, angluarSpeed * deltaTime);
			Vector3 currentRot = _unitTransform.rotation.eulerAngles;
			Vector3 destRot = _targetRot.eulerAngles;
			// The turn ends only when all three Euler components match approximately.
			if(Mathf.Approximately(currentRot.x, destRot.x) && Mathf.Approximately(currentRot.y, destRot.y) && Mathf.Approximately(currentRot.z, destRot.z))
			{
				_rotateEnd = true;
			}
		}
		else
		{
			SetCompleteAI();
		}
	}
}
