/*
 * Damages enemy units inside a gimmick area, either once on entry or repeatedly. EnterGimmick
 * registers a passing unit with its id and the entry time. UpdateGimmick then hits registered
 * units on one shared timer or on each unit's own timer, and LeaveGimmick or EnableGimmick drops
 * them. During the update, units no longer on the stage, or whose id differs from the one recorded
 * on entry, are removed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-unit record of the id seen on entry and the time of the unit's last hit, which starts at the
/// entry time.
/// </summary>
public class DamageZoneUnit
{
	public int		id;
	public float	lastDamageTime;
	
	public DamageZoneUnit(int id, float lastDamageTime)
	{
		this.id = id;
		this.lastDamageTime = lastDamageTime;
	}
};

[System.Serializable]
public class DamageZoneProperty : GimmickProperty
{
	public EDamageZoneAttackRepeatType damageZoneAttackRepeatType;
	public bool 		onEnterDamage;
	public float 		repeatTime;
	public float 		damageRate;
	public int			damageValue;
	public float 		attackerDamageRate;
	public EDeadStateType 	deadStateType;
	
	/// <summary>
	/// Shared timer for the DamageZone repeat mode.
	/// </summary>
	private float		_lastDamageTime;

	private Dictionary<DynamicUnit , DamageZoneUnit> _dicDynamicUnit = new Dictionary<DynamicUnit , DamageZoneUnit>();

	/// <summary>
	/// First part of this object's own status, used to roll the attacker share of the damage.
	/// </summary>
	private Parts		_damageZoneMastertParts;
	
	/// <summary>
	/// Camp the zone belongs to for enemy checks; units not hostile to it take no damage.
	/// </summary>
	public int camp = 99;

	public override void Init(UnitBase unitBase)
	{
        UnitStatusProperty unitStatusProperty = ((DynamicUnit)unitBase).GetUnitStatusProperty();

		if ( unitStatusProperty != null )
		{
			_damageZoneMastertParts = unitStatusProperty.GetParts(0);
		}

		base.Init(unitBase);
	}

	public override void EnterGimmick(DynamicUnit unit)
	{
		// Applies the entry filter from GimmickProperty; a unit already registered is not added
		// again, so on-entry damage happens once per stay.
		if (EnterUnitCheck(unit) == false) return;
		
		if (_dicDynamicUnit.ContainsKey(unit) == false)
		{
			DamageZoneUnit damageZoneUnit = new DamageZoneUnit(unit.id, _unitBase.GetObjectElaspedTime());
            _dicDynamicUnit.Add(unit, damageZoneUnit);

			if (onEnterDamage == true)
			{
				DamageZoneProcess(unit);
			}
		}
	}

	public void DamageZoneProcess(DynamicUnit unit)
	{
		if (unit == null) return;

		if (unit.IsEnemy(unit.GetCamp(), camp) == false) return;

		if (unit.unitStatusProperty != null && unit.unitStatusProperty.IsEnableDead() == true)
		{
			Parts parts = unit.unitStatusProperty.GetParts(0);
			
			if ( parts != null)
			{
				DamageInfo damageInfo;
				
				if (_damageZoneMastertParts != null)
				{
					damageInfo = _damageZoneMastertParts.RandomDamageGenerator(false, deadStateType,
					_damageZoneMastertParts.GetOrignStatus(), BuffOccurResult.empty);
				}
				else
				{
					damageInfo 					= new DamageInfo();
					damageInfo.damage 			= 0;
					damageInfo.deadStateType 	= deadStateType;
				}
				
				// The total is the rolled damage times attackerDamageRate percent, plus damageRate
				// of the target's max HP, plus damageValue, truncated. A roll of 200 at 50, max HP
				// 1000 at 0.05 and a value of 10 give 100 + 50 + 10 = 160.
				float dealDamageByAttacker 	= damageInfo.damage * attackerDamageRate * 0.01f;
				damageInfo.damage 			= (int)(dealDamageByAttacker + parts.inGameStatus.maxHp * damageRate + damageValue);

				unit.TakeDamage(0, damageInfo, true, false);
			}
		}
	}

	public override void UpdateGimmick(float deltaTime)
	{
		// A repeatTime of 0 turns repeated damage off, leaving only on-entry damage.
		if (repeatTime == 0.0f) return;
		if (_unitBase == null) return;
		
		float elaspedTime = _unitBase.GetObjectElaspedTime();

		switch(damageZoneAttackRepeatType)
		{
			// 마지막 데미지 이후로 지나간 시간
			case EDamageZoneAttackRepeatType.DamageZone:
				// All registered units are hit together once repeatTime has passed since the last
				// zone-wide hit.
				if (elaspedTime > _lastDamageTime + repeatTime)
				{
					List<DynamicUnit>  flagCompletedUnits 	= new List<DynamicUnit>();
					List<DynamicUnit>  flagRemovedlUnits 	= new List<DynamicUnit>();
					
					_lastDamageTime = elaspedTime;

		            // Changes are collected here and applied after the loop because the dictionary
		            // cannot be modified while it is enumerated.
		            foreach (KeyValuePair<DynamicUnit, DamageZoneUnit> keyValue in _dicDynamicUnit)
		            {
						if (Singleton<StageManager>.Instance.IsContainObj(keyValue.Key))
						{
			                if (keyValue.Key.id == keyValue.Value.id)
			                {
			                    DamageZoneProcess(keyValue.Key);
			                    flagCompletedUnits.Add(keyValue.Key);
			                }
			                else
			                {
			                    flagRemovedlUnits.Add(keyValue.Key);
			                }
						}
						else
						{
			                flagRemovedlUnits.Add(keyValue.Key);
						}
		            }
		            
		            for (int i = 0; i < flagCompletedUnits.Count ; i++ )
		            {
		            	_dicDynamicUnit[flagCompletedUnits[i]].lastDamageTime = _lastDamageTime;
		            }
		            
		            for (int i = 0; i < flagRemovedlUnits.Count ; i++ )
		            {
		            	_dicDynamicUnit.Remove(flagRemovedlUnits[i]);
		            }
				}
				break;
			// Each unit is hit once repeatTime has passed since its own last hit, counted from its
			// entry time at first.
			case EDamageZoneAttackRepeatType.HittedUnit:
		            // item hit 시점은 따로 체크하는게 다른 기믹과 재활용성을 가짐
		            List<DynamicUnit>  updateCompleteUnits 	= new List<DynamicUnit>();
		            List<DynamicUnit>  updateRemovedlUnits 	= new List<DynamicUnit>();
		            
		            foreach (KeyValuePair<DynamicUnit, DamageZoneUnit>keyValue in _dicDynamicUnit)
		            {
						if (Singleton<StageManager>.Instance.IsContainObj(keyValue.Key))
						{
			                if (keyValue.Key.id == keyValue.Value.id)
			                {
			                    if (elaspedTime > keyValue.Value.lastDamageTime + repeatTime)
			                    {
			                        DamageZoneProcess(keyValue.Key);
			                        updateCompleteUnits.Add(keyValue.Key);
			                    }
			                }
			                else
			                {
			                    updateRemovedlUnits.Add(keyValue.Key);
			                }
						}
						else
						{
			                updateRemovedlUnits.Add(keyValue.Key);
						}
		            }

		            for (int i = 0; i < updateCompleteUnits.Count; i++)
		            {
		                _dicDynamicUnit[updateCompleteUnits[i]].lastDamageTime = elaspedTime;
		            }

		            for (int i = 0; i < updateRemovedlUnits.Count; i++)
		            {
		                _dicDynamicUnit.Remove(updateRemovedlUnits[i]);
		            }
				break;
		}
	}
	
	public override void LeaveGimmick(DynamicUnit unit)
	{
		if (_dicDynamicUnit.ContainsKey(unit))
		{
			_dicDynamicUnit.Remove(unit);
		}
	}

	/// <summary>
	/// The argument is ignored: enabling and disabling both forget every unit and reset the shared
	/// timer.
	/// </summary>
	public override void EnableGimmick(bool enableGimmick)
	{
		_dicDynamicUnit.Clear();
		_lastDamageTime = 0.0f;
	}
}
