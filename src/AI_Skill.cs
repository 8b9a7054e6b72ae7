/*
 * Runs a skill toward a chosen target position, optionally turning the unit to face it first. Init
 * makes a private copy of the skill prefab under this object. PlayAI picks the target from
 * targetIdxs or targetDecision. UpdateAI turns the unit, launches the skill if it was waiting for
 * the turn, and updates the skill until it stops.
 */
using UnityEngine;

public class AI_Skill : AI_Base {
	public int targetIdx;
	public int[] targetIdxs;
	public TargetDecision targetDecision;

	public SkillPrefabData skillPrefabData;

	public bool isRotateTarget;
	public float baseAngle;
	public float angluarSpeed;
	public bool isWaitRotate;

	private Vector3 _targetPos;
	private Quaternion _baseAngleQt;
	private bool _rotateEnd;

	public override void Init (DynamicUnit dynamicUnit)
	{
		base.Init (dynamicUnit);

		if(skillPrefabData != null)
		{
			skillPrefabData = (SkillPrefabData)Instantiate(skillPrefabData);
			skillPrefabData.transform.parent = transform;
			skillPrefabData.transform.localPosition = Vector3.zero;
			skillPrefabData.transform.localRotation = Quaternion.identity;
		}
	}

	public override void PlayAI()
	{
		// Without target indices or a skill, the step is left unstarted and never reports
		// completion.
		if(targetIdxs == null)
		{
			return;
		}

		if(skillPrefabData == null)
		{
			return;
		}

		if(targetIdxs.Length == 0)
		{
			// An empty targetIdxs falls back to targetDecision. With no decision parameters, range
			// index 0 is used; a result of -1 ends the step at once.
			if(targetDecision.targetDecisionParameters.Length == 0)
			{

				_targetPos = _unit.GetTargetPosByRange(0);
			}
			else
			{
				int idx = targetDecision.DecideTargetIdx();
				if(idx == -1)
				{
					_isPlayAI = false;
					_isCompleteAI = true;
					return;
				}
				_targetPos = _unit.GetTargetPosByRange(idx);
			}
		}
		else
		{
			int idx = Random.Range(0, targetIdxs.Length);
			if(idx >= targetIdxs.Length)
			{
				_targetPos = _unit.GetTargetPosByRange(0);
			}
			else
			{
				_targetPos = _unit.GetTargetPosByRange(targetIdxs[idx]);
			}
		}

		// baseAngle is an extra turn about Z, applied on top of the facing toward the target.
		_baseAngleQt = Quaternion.Euler(new Vector3(0, 0, baseAngle));

		if(isRotateTarget)
		{
			_rotateEnd = false;
		}
		else
		{
			_rotateEnd = true;
		}

		if(!isWaitRotate)
		{
			skillPrefabData.skill.PlaySkill(_unit, _targetPos);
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
			Vector3 v = _targetPos - _unit.transform.position;
			v.z = 0.0f;
			// The look direction lies in the XY plane with -Z as up, and baseAngle is applied
			// after it. The quaternion's x and y parts are zeroed before it is turned into Euler
			// angles.
			Quaternion qt = Quaternion.LookRotation(v, -Vector3.forward) * _baseAngleQt;
			qt.x = 0.0f;
			qt.y = 0.0f;
			_unit.transform.rotation = Quaternion.RotateTowards(_unit.transform.rotation, Quaternion.Euler(qt.eulerAngles), angluarSpeed * deltaTime);
			// Compares Euler z values by their shortest angular difference, so the 0/360 wrap
			// reads as a small gap.
			if(Mathf.Abs(Mathf.DeltaAngle(_unit.transform.rotation.eulerAngles.z, qt.eulerAngles.z)) < 0.005f)
			{
				_rotateEnd = true;
			}
		}

		// When isWaitRotate is set, the skill launches on the first update after the turn ends,
		// provided the skill is not already playing.
		if(isWaitRotate && !skillPrefabData.skill.IsPlay() && _rotateEnd)
		{
			skillPrefabData.skill.PlaySkill(_unit, _targetPos);
		}

		// Completion is flagged directly when the skill stops, without calling SetCompleteAI, so
		// the Moving animator value is left unchanged.
		if(skillPrefabData.skill.IsPlay())
		{
			skillPrefabData.skill.UpdateSkill(deltaTime);
			if(!skillPrefabData.skill.IsPlay())
			{
				_isPlayAI = false;
				_isCompleteAI = true;
			}
				
		}
	}
}
