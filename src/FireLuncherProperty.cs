/*
 * Launches each entering unit that passes the check. It moves the unit to a fire point, sets its z
 * rotation, clears its velocity and pushes it along its new up axis. It then plays the owner's
 * fire action and an optional skill, whose playback advances in UpdateGimmick.
 */
using UnityEngine;

[System.Serializable]
public class FireLuncherProperty : GimmickProperty 
{
	public bool isLocal = false;
	//fire unit pos
	public Vector3 firePos = Vector3.zero;
	//fire angle
	public float angle;
	//fire power
	public float power;

	public string actionName;

	public SkillPrefabData skillPrefabData;

	SkillPlayer skillPlayer = new SkillPlayer();
	
	public override void Init (UnitBase unitBase)
	{
		base.Init (unitBase);

		if(skillPrefabData != null)
		{
			// The field is replaced by an instance parented to the owner, so later skill plays use
			// that copy.
			skillPrefabData = (SkillPrefabData)GameObject.Instantiate(skillPrefabData);
			if(skillPrefabData != null)
			{
				skillPrefabData.transform.parent = _unitBase.transform;
			}
		}
	}
	
	public override void EnterGimmick (DynamicUnit unit)
	{
		if(!EnterUnitCheck(unit))
		{
			return;
		}

		Vector3 pos = unit.transform.position;

		if(isLocal)
		{
			Vector3 originFirePos = _unitBase.transform.position + _unitBase.transform.TransformDirection(firePos);

			//if firePos.z = 0, use enter unit's z 
			if(firePos.z == 0)
			{
				originFirePos.z = pos.z;
			}

			unit.transform.position = originFirePos;

			unit.transform.eulerAngles = _unitBase.transform.eulerAngles + new Vector3(0, 0, angle);
		}
		else
		{
			//if firePos.z = 0, use enter unit's z 
			if(firePos.z == 0)
			{
				// This writes into the field, so once a nonzero z is stored it applies to later
				// units too.
				firePos.z = pos.z;
			}

			unit.transform.position = firePos;

			unit.transform.eulerAngles = new Vector3(0, 0, angle);
		}

		//射速
		if(unit.GetComponent<Rigidbody2D>() != null)
		{
			Vector2 originPower = unit.transform.up * power;
			unit.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			// The force is divided by the time scale, so at a scale of 0.5 a power of 500 becomes
			// a force of 1000.
			unit.GetComponent<Rigidbody2D>().AddForce(originPower / Time.timeScale);
		}

		if (string.IsNullOrEmpty(actionName))
		{
			((Structure)_unitBase).PlayAction("Fire");
		}
		else
		{
			((Structure)_unitBase).PlayAction(actionName);
		}

		if(skillPrefabData != null)
		{
			skillPlayer.PlaySkill(skillPrefabData, (DynamicUnit)_unitBase, _unitBase.transform.position);
		}
	}

	public override void LeaveGimmick (DynamicUnit unit)
	{
	}

	public override void UpdateGimmick (float deltaTime)
	{
		skillPlayer.UpdateSkill(deltaTime);
	}
}
