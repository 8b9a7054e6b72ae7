/*
 * Moves the unit through a list of way points in one of three ways: sliding without turning,
 * turning in place before moving, or turning while moving with a left/right blend value for the
 * animator. PlayAI builds the point list, sets Moving to 1 and resets the per-point state.
 * UpdateAI runs one mover for the current point and advances to the next point when the mover
 * returns true. When the list runs out, the step completes. _preDir carries the last step
 * direction, so a reversal counts as arrival.
 */
using UnityEngine;
using System.Collections.Generic;
using ProjectA;

public class AI_Transform_BaseMove : AI_Base {

	public int targetIdx;
	public bool isWayPoints;
	public WayPointType wayPointType;

	public Vector3[] wayPoints;

	public string action;

	public bool noRotateMove;
	public bool rotateBeforeMove;
	public float moveSpeed;
	public float angluarSpeed;
	public float animSpeed = 1.0f;

	Transform _unitTransform;
	Vector3 _targetPos;
	Vector3 _startDir;
	/// <summary>
	/// _stopRotate ends the turn for the current point. _stopMove starts true at each point, so the
	/// turning modes hold the unit still until movement is released.
	/// </summary>
	bool _stopRotate;
	bool _stopMove;
	int _currentWayPoint;

	/// <summary>
	/// The last normalized step direction; a new step opposite to it means the point was passed.
	/// </summary>
	Vector3 _preDir;
	float _preBlend;

	private List<Vector3> _wayPointList = new List<Vector3>();

	public override void Init (DynamicUnit dynamicUnit)
	{
		base.Init (dynamicUnit);
	}

	/// <summary>
	/// Slides straight toward the target in the XY plane without turning. Returns true within 0.015
	/// units of the point or when the step would reverse direction.
	/// </summary>
	public bool NoRotateMove(float deltaTime)
	{
		Vector3 currentPos = _unitTransform.position;
		Vector3 targetDir = _targetPos - currentPos;
		targetDir.z = 0.0f;
		float distance = Vector3.Distance(_targetPos, currentPos);
		if(distance < 0.015f)
		{
			return true;
		}
		// The step length uses Time.deltaTime rather than the deltaTime parameter.
		Vector3 dir = targetDir.normalized * Time.deltaTime * moveSpeed;
		
		Vector3 n_dir = dir.normalized;
		// Unity's Vector3 equality is approximate, so a direction nearly opposite the last step
		// also counts as arrival.
		if(_preDir + n_dir == Vector3.zero)
		{
			return true;
		}
		_preDir = dir.normalized;
		
		_preBlend = 0.0f;
		bool isBackDir = false;
		
		if(Vector3.Dot(dir, targetDir) < 0.0f)
		{
			isBackDir = true;
		}
		
		if(isBackDir)
		{
			return true;
		}
		
		_unitTransform.position += dir;
		return false;
	}
	
	/// <summary>
	/// Turns toward the target at angluarSpeed degrees per second and, once aligned, steps along
	/// the unit's local Y axis. Returns true on arrival, on reversal, or when a step points away
	/// from the target.
	/// </summary>
	public bool RotateBeforeMove(float deltaTime)
	{
		Vector3 currentPos = _unitTransform.position;
		Vector3 targetDir = _targetPos - currentPos;
		targetDir.z = 0.0f;
		float distance = Vector3.Distance(_targetPos, currentPos);
		if(distance < 0.015f)
		{
			return true;
		}
		if(!_stopRotate)
		{
			Quaternion qt = Quaternion.LookRotation(targetDir, -Vector3.forward);
			qt.x = 0.0f;
			qt.y = 0.0f;
			_unitTransform.rotation = Quaternion.RotateTowards(_unitTransform.rotation, Quaternion.Euler(qt.eulerAngles), angluarSpeed * deltaTime);
			if(Mathf.Abs(_unitTransform.rotation.eulerAngles.z - qt.eulerAngles.z) < 0.005f)
			{
				_stopRotate = true;
				// Movement is released only once the turn is finished.
				_stopMove = false;
			}
		}
		
		if(!_stopMove)
		{
			// The step is the local Y axis scaled by moveSpeed * deltaTime, so movement follows
			// the current facing.
			Vector3 optDir = _unitTransform.TransformDirection(new Vector3(0, moveSpeed * deltaTime ,0));
			Vector3 n_dir = optDir.normalized;
			if(_preDir + n_dir == Vector3.zero)
			{
				return true;
			}
			_preDir = optDir.normalized;

			bool isBackDir = false;
			
			// A step with a negative dot against the target direction means the point is behind
			// the unit, which counts as arrival.
			if(Vector3.Dot(optDir, targetDir) < 0.0f)
			{
				isBackDir = true;
			}
			
			if(isBackDir)
			{
				return true;
			}
			
			_unitTransform.position += optDir;
		}
		return false;
	}
	
	/// <summary>
	/// Turns and moves in the same update and feeds the animator a Blend value for the turn. It
	/// uses the same arrival rules, and also zeroes Blend on close arrival.
	/// </summary>
	public bool RotateWithMove(float deltaTime)
	{
		Vector3 currentPos = _unitTransform.position;
		Vector3 targetDir = _targetPos - currentPos;
		targetDir.z = 0.0f;
		float distance = Vector3.Distance(_targetPos, currentPos);
		if(distance < 0.015f)
		{
			if(_unit.modelProperty != null)
			{
				_unit.modelProperty.SetAnimFloat("Blend", 0.0f);
			}
			return true;
		}
		
		if(!_stopRotate)
		{
			Quaternion qt = Quaternion.LookRotation(targetDir, -Vector3.forward);
			qt.x = 0.0f;
			qt.y = 0.0f;

			_unitTransform.rotation = Quaternion.RotateTowards(_unitTransform.rotation, Quaternion.Euler(qt.eulerAngles), angluarSpeed * deltaTime);

			// ds is the signed turn still needed, wrapped into the range -180 to 180. For example,
			// a target of 10 with a current value of 350 gives -340, which wraps to 20.
			float ds = qt.eulerAngles.z - _unitTransform.rotation.eulerAngles.z;

			if(ds > 180.0f)
			{
				ds -= 360.0f;
			}
			if(ds < -180.0f)
			{
				ds += 360.0f;
			}
			bool isLeft = false;
			if(ds < 0.0f)
			{
				isLeft = true;
			}

			// Blend grows 1.5 times faster than the angle and caps at 1, which it reaches at 120
			// degrees. With ds of 20, bln is about 0.167 and is sent as -0.167 because ds is
			// positive.
			float bln = Mathf.Clamp01(Mathf.Abs(ds) / 180.0f * 1.5f);

			bool isChangeBlendDir = false;

			if(bln > 0.0f && _preBlend < 0.0f)
			{
				isChangeBlendDir = true;
			}
			if(bln < 0.0f && _preBlend > 0.0f)
			{
				isChangeBlendDir = true;
			}

			_preBlend = bln;

			if(_unit.modelProperty != null && !isChangeBlendDir)
			{
				if(isLeft)
				{
					_unit.modelProperty.SetAnimFloat("Blend", bln);
				}
				else
				{
					_unit.modelProperty.SetAnimFloat("Blend", -bln);
				}
			}


			if(Mathf.Abs(_unitTransform.rotation.eulerAngles.z - qt.eulerAngles.z) < 0.005f)
			{
				_stopRotate = true;
			}
		}

		Vector3 optDir = _unitTransform.TransformDirection(new Vector3(0, moveSpeed * deltaTime ,0));

		bool isBackDir = false;
		
		// Movement is released once the forward step has a non-negative dot with the target
		// direction and stays released for this point. The reversal checks apply only after that.
		if(Vector3.Dot(optDir, targetDir) < 0.0f)
		{
			isBackDir = true;
		}
		else
		{
			_stopMove = false;
		}

		if(!_stopMove)
		{
			Vector3 n_dir = optDir.normalized;
			if(_preDir + n_dir == Vector3.zero)
			{
				return true;
			}
			_preDir = optDir.normalized;

			if(isBackDir)
			{
				return true;
			}

			_unitTransform.position += optDir;
		}

		return false;
	}

	public override void PlayAI()
	{
		_wayPointList.Clear();

		_unitTransform = _unit.transform;

		if(isWayPoints)
		{
			Vector3 currentPos = _unitTransform.position;
			// Local way points chain together: each offset is added to the previous point. From
			// (0,0,0), the offsets (1,0,0) and (0,2,0) give the points (1,0,0) and (1,2,0).
			for(int i = 0; i < wayPoints.Length; ++i)
			{
				if(wayPointType == WayPointType.World)
				{
					_wayPointList.Add(wayPoints[i]);
				}
				else if(wayPointType == WayPointType.Local)
				{
					currentPos = currentPos + wayPoints[i];
					_wayPointList.Add(currentPos);
				}
			}
		}

		// Moving stays at 1 until SetCompleteAI sets it back to 0.
		_unit.SetAnimInt("Moving", 1);

		if(!string.IsNullOrEmpty(action))
		{
			_unit.PlayAction(action);
			if (animSpeed <= 0)
			{
				// A zero or negative animSpeed falls back to the normal speed of 1.
				_unit.SetAnimSpeed(1.0f);
			}
			else
			{
				_unit.SetAnimSpeed(animSpeed);
			}
		}

		_stopRotate = false;
		_stopMove = true;
		_currentWayPoint = 0;
		_preDir = Vector3.zero;
		base.PlayAI();
	}
	
	public override void UpdateAI(float deltaTime)
	{
		if(!IsPlayAI())
		{
			return;
		}
		// An empty list, including when isWayPoints is off, completes on the first update.
		if(_wayPointList.Count <= _currentWayPoint)
		{
			SetCompleteAI();
			return;
		}

		_targetPos = _wayPointList[_currentWayPoint];

		bool doNext = false;

		// noRotateMove takes priority over rotateBeforeMove when both are set.
		if(noRotateMove)
		{
			doNext = NoRotateMove(deltaTime);
		}
		else if(rotateBeforeMove)
		{
			doNext = RotateBeforeMove(deltaTime);
		}
		else
		{
			doNext = RotateWithMove(deltaTime);
		}
		
		if(doNext)
		{
			// Resets the turn, the movement hold and _preDir so the next point's checks start
			// fresh.
			_currentWayPoint++;
			_stopRotate = false;
			_stopMove = true;
			_preDir = Vector3.zero;
		}
	}

	public static void HandleLabel(Vector3 pos, string str, Color color)
	{
	}

	void OnDrawGizmosSelected()
	{
	}
}
