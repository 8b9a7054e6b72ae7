/*
 * Base for area gimmicks, with empty hooks for subclasses and an entry filter that compares a
 * chosen unit value against a list of allowed values.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GimmickProperty : ObjectProperty
{	
	public UnitCheckType enterType;
	public List<int> enterValues;

	public virtual void EnableGimmick(bool enableGimmick)
	{
	}

	public virtual void EnterGimmick(DynamicUnit unit)
	{
	}

	public virtual void LeaveGimmick(DynamicUnit unit)
	{
	}

	public virtual void UpdateGimmick(float deltaTime)
	{
	}
	
	public override void Init (UnitBase unitBase)
	{
		base.Init (unitBase);

		// An empty list defaults to admitting only units of camp 1.
		if(enterValues.Count == 0)
		{
			enterType = UnitCheckType.UnitCamp;
			enterValues.Add(1);
		}

	}

	public bool EnterUnitCheck(DynamicUnit unit)
	{
		// Stays -1 when the check type is none of the three or the unit has no status property, so
		// such a unit matches only if -1 is listed.
		int originValue = -1;

		if(enterType == UnitCheckType.UnitIdx)
		{
			UnitStatusProperty unitStatusProperty = unit.GetUnitStatusProperty();
			if(unitStatusProperty)
			{
				originValue = unitStatusProperty.GetMasterPartsUnitIdx();
			}
		}
		else if(enterType == UnitCheckType.UnitCamp)
		{
			originValue = unit.GetCamp();
		}
		else if(enterType == UnitCheckType.ObjExtraData)
		{
			originValue = unit.objExtraData;
		}

		for(int i=0; i<enterValues.Count ; i++)
		{
			if(enterValues[i] == originValue)
			{
				return true;
			}
		}

		return false;
	}
}
