/*
 * Keeps a unit's buffs in four container dictionaries keyed by mix group and folds them into one
 * totals array per BuffType, holding an apply count and three values each. Adding, removing or
 * ticking buffs marks the list dirty, and UpdateDirty then rebuilds the totals once. SetDirty
 * raises dirtyEvent only when the flag turns on. UnitBuffList subscribes to other lists'
 * dirtyEvent, adds their totals into its own, writes the result onto its DynamicUnit's buff status
 * variation, and turns per-event occur buffs into a BuffOccurResult.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitBuffList : BuffList {
	/// <summary>
	/// Reused by every GetBuffOccurResult call and rebuilt by Init; callers get a struct copy that
	/// shares its occurBuffs list, so the next call clears what an earlier caller still holds.
	/// </summary>
	protected BuffOccurResult 	_buffOccurResult;
	
	/// <summary>
	/// Lists whose totals are added into this one's; OnDirty is subscribed to each entry, and
	/// AddLinkedBuffList keeps entries unique.
	/// </summary>
	protected List<BuffList> _linkedBuffLists 	= new List<BuffList>();
    public UnitBuffList()
        : base()
    {

    }

	/// <summary>
	/// Finalizer removes the OnDirty subscriptions this list made on its linked lists.
	/// </summary>
	~UnitBuffList()
	{
		RemoveDirtyEvent();
	}
	
	public void RemoveDirtyEvent()
	{
		for (int i = _linkedBuffLists.Count, j = 0; j < i; j++)
		{
			if (_linkedBuffLists[j] != null) _linkedBuffLists[j].dirtyEvent -= OnDirty;
		}
	}
	
	/// <summary>
	/// Resets the base state, which also clears handlers subscribed to this list, then unsubscribes
	/// from and forgets every linked list, so a reused instance starts with no links.
	/// </summary>
	public override void Init( BuffTargetType targetType , UnitBase unitBase )
	{
		base.Init(targetType, unitBase);
		
		for (int i = _linkedBuffLists.Count, j = 0; j < i; j++)
		{
			if (_linkedBuffLists[j] != null) _linkedBuffLists[j].dirtyEvent -= OnDirty;
		}
		_linkedBuffLists.Clear();
		
		_buffOccurResult = new BuffOccurResult(new List<BuffType>(), new UnitStatusVariation());
	}
	
	/// <summary>
	/// Falls back to the linked lists only when this list's own containers have no match, stopping
	/// at the first linked list that has it.
	/// </summary>
	public override bool HaveBuffByContainerId(BuffContainerType buffContainer, int id)
	{
		bool ret = base.HaveBuffByContainerId(buffContainer, id);
		if (!ret)
		{
			int count	= _linkedBuffLists.Count;
			for (int i = 0; i < count; i++)
			{
				ret	= _linkedBuffLists[i].HaveBuffByContainerId(buffContainer, id);
				if( ret )
					break;
			}
		}
		return ret;
	}
	/// <summary>
	/// Same fallback to linked lists as HaveBuffByContainerId, searching by mix group.
	/// </summary>
	public override bool HaveBuffByMixGroup(BuffContainerType buffContainer, int mix)
	{
		bool ret = base.HaveBuffByMixGroup(buffContainer, mix);
		if (!ret)
		{
			int count	= _linkedBuffLists.Count;
			for (int i = 0; i < count; i++)
			{
				ret	= _linkedBuffLists[i].HaveBuffByMixGroup(buffContainer, mix);
				if( ret )
					break;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Events
	/// </summary>
	public void OnDirty()
	{
		// A linked list turning dirty marks this list dirty too, which in turn raises this list's
		// own dirtyEvent for any list linked to it.
		SetDirty(true);
	}
	
	/// <summary>
	/// Link buff lists
	/// </summary>
	public void AddLinkedBuffList(BuffList buffList)
	{
		// A duplicate link is ignored, so OnDirty is never subscribed twice to the same list.
		if (_linkedBuffLists.Contains(buffList)) return;
		_linkedBuffLists.Add(buffList);
		buffList.dirtyEvent += OnDirty;
	}

	public void RemoveLinkedBuffListOfTargetType(BuffTargetType buffTargetType)
	{
		// Matches are gathered first because RemoveLinkedBuffList removes from _linkedBuffLists,
		// which would shift indices during the scan.
		List<BuffList> removeFlags = new List<BuffList>();
		
		for (int i = 0; i < _linkedBuffLists.Count; i++)
		{
			if ( _linkedBuffLists[i].GetTargetType() == buffTargetType)
			{
				removeFlags.Add(_linkedBuffLists[i]);
			}
		}
		
		for (int i = 0; i < removeFlags.Count; i++)
		{
			RemoveLinkedBuffList(removeFlags[i]);
		}
	}

	public void RemoveLinkedBuffList(BuffList buffList)
	{
		if (_linkedBuffLists.Contains(buffList) == true)
		{
			buffList.dirtyEvent -= OnDirty;
			_linkedBuffLists.Remove(buffList);
		}
	}
	
	/// <summary>
	/// Turns the summed totals into the unit's Buff status variation: rate stats become fractions
	/// of 100, value stats are divided by 100 and truncated toward zero, and bounciness is touched
	/// only when the bump rate changes. For HP, HP_RATE 1000, HP_RATE_INCREASE_PER_USER 50 and
	/// HP_OR_POWER_RATE_BY_SOLDIER_DEAD 200 give 1000 + (int)(50 * 200 / 100) = 1100, so maxHp.rate
	/// becomes 11.
	/// </summary>
	public void ApplyStatusBuff(DynamicUnit dynamicUnit)
	{
		if (dynamicUnit != null)
		{
			// Read here, adjusted below and handed back to the unit with SetUnitStatusVariation.
			UnitStatusVariation variation 	= dynamicUnit.GetUnitStatusVariation(EUnitStatusVariationType.Buff);
			
			int hpRate 						= _finalBuffTypeResult[(int)BuffType.HP_RATE].buffVal[0];
			int powerRate					= _finalBuffTypeResult[(int)BuffType.POWER_RATE].buffVal[0];
			int defense						= _finalBuffTypeResult[(int)BuffType.DEFENCE].buffVal[0];
			int criticalRate				= _finalBuffTypeResult[(int)BuffType.CRITICAL_RATE].buffVal[0];
			int powerRateByEquipItem		= _finalBuffTypeResult[(int)BuffType.POWER_RATE_BY_EQUIP_ITEM_SLOT].buffVal[0];
			
			// Some types carry a second value in buffVal[1], read alongside buffVal[0].
			int criticalRateByStage			= _finalBuffTypeResult[(int)BuffType.CRITICAL_RATE_BY_TIME].buffVal[0];
			int criticalDamageRateByStage	= _finalBuffTypeResult[(int)BuffType.CRITICAL_RATE_BY_TIME].buffVal[1];
			
			int increaseRateHpPerUser		= _finalBuffTypeResult[(int)BuffType.HP_RATE_INCREASE_PER_USER].buffVal[0];
			int increaseRatePowerPerUser	= _finalBuffTypeResult[(int)BuffType.POWER_RATE_INCREASE_PER_USER].buffVal[0];
			int increaseRateDefencePerUser	= _finalBuffTypeResult[(int)BuffType.DEFENCE_RATE_INCREASE_PER_USER].buffVal[0];
			int increaseRateCriticalPerUser = _finalBuffTypeResult[(int)BuffType.CRITICAL_RATE_INCREASE_PER_USER].buffVal[0];
			int increaseRateCriticalDamagePerUser = _finalBuffTypeResult[(int)BuffType.CRITICAL_RATE_INCREASE_PER_USER].buffVal[1];
			
			int hpOrPowerRateSoldierDead	= _finalBuffTypeResult[(int)BuffType.HP_OR_POWER_RATE_BY_SOLDIER_DEAD].buffVal[0];
			int criticalDamage				= _finalBuffTypeResult[(int)BuffType.CRITICAL_DAMAGE_RATE].buffVal[0];
			int criticalDamageRateByItemSlot= _finalBuffTypeResult[(int)BuffType.CRITICAL_DAMAGE_RATE_BY_EQUIP_ITEM_SLOT].buffVal[0];
			int criticalRateSoldierDead		= _finalBuffTypeResult[(int)BuffType.CRITICAL_RATE_BY_SOLDIER_DEAD].buffVal[0];
			int criticalDamageRateSoldierDead = _finalBuffTypeResult[(int)BuffType.CRITICAL_RATE_BY_SOLDIER_DEAD].buffVal[1];
			
			int bumpRate					= _finalBuffTypeResult[(int)BuffType.BERSERKER].buffVal[0];
			int blockRate					= _finalBuffTypeResult[(int)BuffType.BLOCK_BY_SKILL].buffVal[0];
			int equipItemSkillCoolTimeRate	= _finalBuffTypeResult[(int)BuffType.SKILL_BY_EQUIP_ITEM_SLOT].buffVal[0];
			
			int updateHpRate		= hpRate 				+ (int)((float)increaseRateHpPerUser * hpOrPowerRateSoldierDead / 100.0f);
			int updatePowerRate		= powerRate  			+ (int)((float)increaseRatePowerPerUser * criticalDamage / 100.0f);
			int updateDefence		= defense 				+ (int)((float)increaseRateDefencePerUser * criticalDamageRateByItemSlot / 100.0f);
			
			int updateCriticalRate			= criticalRateByStage + (int)((float)increaseRateCriticalPerUser * criticalRateSoldierDead / 100.0f);
			int updateCriticalDamage		= criticalDamageRateByStage + (int)((float)increaseRateCriticalDamagePerUser * criticalDamageRateSoldierDead / 100.0f);
			
			int updateblockRate				= blockRate + equipItemSkillCoolTimeRate;
			
			variation.maxHp.rate			= updateHpRate / 100.0f;
			variation.power.rate			= updatePowerRate / 100.0f;
			// 복리 퍼센트로 해야 하는데 누적% 상의 특별 조건으로 때문에 단순% 적용
			variation.defence.value 		= (int)(updateDefence / 100.0f);
			variation.criticalRate.value	= (int)(updateCriticalRate / 100.0f);
			variation.criticalDamageRate.value	= (int)(updateCriticalDamage / 100.0f);
			
			// The bump rate is captured before and after assignment so that physics bounciness
			// changes only when the rate actually changes.
			float _prevLinearFactor = variation.bump.rate;

			variation.bump.rate				= bumpRate;
			
			float _afterLinearFactor = variation.bump.rate;
			
			// Adds the truncated POWER_RATE_BY_EQUIP_ITEM_SLOT percentage (350 gives 3) to the
			// unscaled block sum.
			variation.block.value			= (int)(powerRateByEquipItem / 100.0f) + updateblockRate;
			
			dynamicUnit.SetUnitStatusVariation(EUnitStatusVariationType.Buff, variation);
			
			// bounciness 관련
			if (dynamicUnit.physics2DProperty != null && _prevLinearFactor != _afterLinearFactor)
			{
				// A positive rate sets bounciness to rate / 100 (30 gives 0.3), and zero restores
				// the original value; a negative rate leaves bounciness as it is.
				if (variation.bump.rate > 0)
				{
					// up bounciness
					dynamicUnit.physics2DProperty.ChangeBounciness((float)(variation.bump.rate * 0.01f));
				}
				else if (variation.bump.rate == 0)
				{
					// 처음 상태로 돌림
					dynamicUnit.physics2DProperty.RevertBounciness();
				}
			}
		}
	}
	
	/// <summary>
	/// Builds the effects that fire for one combat event from the types in _finalOccurBuffType,
	/// which UpdateDirty must already have filled. Each matching case adds its type to occurBuffs
	/// and may add to the power rate. KILL_HP_UP and KILL_MP_UP act at once rather than through the
	/// returned value.
	/// </summary>
	public BuffOccurResult GetBuffOccurResult(BuffOccurType buffOccurType)
	{
		// Reset first, because the same lists are reused from the previous call.
		_buffOccurResult.Clear();
		
		for (int i = 0; i < _finalOccurBuffType.Count; i++)
		{
			switch(_finalOccurBuffType[i])
			{
				case BuffType.BOMBSOLDIER:
					if ( buffOccurType == BuffOccurType.DeadAttack )
					{
						float boomSoldierOccurRate 	= _finalBuffTypeResult[(int)BuffType.BOMBSOLDIER].buffVal[0];
						float increaseRate			= _finalBuffTypeResult[(int)BuffType.BOMBSOLDIER_INCREASE_BY_DAMAGED].buffVal[0];
						
						// The chance is the base plus a truncated per-ten-thousand increase: base
						// 30 with an increase of 5000 gives 30 + 15 = 45.
						float checkOccurRate		= boomSoldierOccurRate	+ (int)(boomSoldierOccurRate * increaseRate / 10000.0f);
						
						// Random.Range with int bounds returns 0 to 99, so a chance of 45 passes
						// on 45 of the 100 outcomes, and 100 or more always passes.
						if (checkOccurRate > UnityEngine.Random.Range(0, 100))
						{
							float boomSoldierAttackHpByMaxHpRate = _finalBuffTypeResult[(int)BuffType.BOMBSOLDIER].buffVal[1];
							float boomSoldierAttackPowerByMaxHPRate = _finalBuffTypeResult[(int)BuffType.BOMBSOLDIER].buffVal[2];
							
							float increaseBoomSoldierOccurAttackHpByMaxHpRate = _finalBuffTypeResult
							[(int)BuffType.BOMBSOLDIER_INCREASE_BY_DAMAGED].buffVal[1];
							
							float increaseBoomSoldierOccurAttackPowerByMaxHPRate = _finalBuffTypeResult
							[(int)BuffType.BOMBSOLDIER_INCREASE_BY_DAMAGED].buffVal[2];
							
							// roundf 를  해야 하나 원 기획 유지 로 함
							float BoomSoldierOccurAttackHpByMaxHpRateFinal = boomSoldierAttackHpByMaxHpRate 
							+ (int)(boomSoldierAttackHpByMaxHpRate 
							* increaseBoomSoldierOccurAttackHpByMaxHpRate * 0.0001f);
							
							// Both final values use the same truncated per-ten-thousand increase
							// as the chance; the HP-based one is truncated to int and stored as
							// the explosion radius.
							float BoomSoldierOccurAttackPowerByMaxHPRateFinal = boomSoldierAttackPowerByMaxHPRate 
							+ (int)(boomSoldierAttackPowerByMaxHPRate 
							* increaseBoomSoldierOccurAttackPowerByMaxHPRate * 0.0001f);
							
							_buffOccurResult.occurBuffs.Add(BuffType.BOMBSOLDIER);
							// Added with +=, so BOMBSOLDIER and BERSERKER power stack in the same
							// rate.
							_buffOccurResult.occurBuffsStatusVariation.power.rate	+= BoomSoldierOccurAttackPowerByMaxHPRateFinal;
							_buffOccurResult.boomSoldierRadius 						= (int)BoomSoldierOccurAttackHpByMaxHpRateFinal;
						}
					}
					break;
					
				case BuffType.BERSERKER:
					if ((buffOccurType == BuffOccurType.BuffMaintenance)
						|| (buffOccurType == BuffOccurType.DeadAttack))
					{
						_buffOccurResult.occurBuffs.Add(BuffType.BERSERKER);
						UnitStatusProperty unitStatusProperty = this._dynamicUnit.GetUnitStatusProperty();
						// Power stays 0 when the status property is missing, but BERSERKER is
						// still reported in occurBuffs.
						float power = 0;
						if (unitStatusProperty != null)
						{
							// Per-HP power is buffVal[1] / 100, raised by the increase type's
							// buffVal[1] percent and truncated. Values of 200 and 50 give (int)(2
							// + 2 * 0.5) = 3, and if the current HP rate is 60, power is 3 * (100
							// - 60) = 120. A buffVal[1] below 100 with no increase truncates to 0.
							float berserkerPowerRateByDamagedByPerHp = (float)_finalBuffTypeResult[(int)BuffType.BERSERKER].buffVal[1] * 0.01f;
							int powerRateByDamageByPerHp = _finalBuffTypeResult[(int)BuffType.BERSERKER_INCREASE_BY_DAMAGED].buffVal[1];
							
							int damagedIncreaseRateFinal = (int)(berserkerPowerRateByDamagedByPerHp + (berserkerPowerRateByDamagedByPerHp * (powerRateByDamageByPerHp * 0.01f)));
							
							power = damagedIncreaseRateFinal * (100.0f - unitStatusProperty.masterParts.GetIngameStatusByFrameStart().GetCurrentHPRate());
						}
						_buffOccurResult.occurBuffsStatusVariation.power.rate += power;
					}
					break;
				case BuffType.KILL_HP_UP:
					if ( buffOccurType == BuffOccurType.LastAttack )
					{
						int killFillHp 	= _finalBuffTypeResult[(int)BuffType.KILL_HP_UP].buffVal[0];
						float hpRate 	= killFillHp * 0.01f;
						_buffOccurResult.occurBuffs.Add(BuffType.KILL_HP_UP);
						
						EUnitType unitType = _dynamicUnit.GetUnitType();
						
						UnitStatusProperty statusProperty = this._dynamicUnit.GetUnitStatusProperty();
						// This break leaves only the switch case; the loop goes on to the next
						// occur type.
						if (statusProperty == null) break;
						
						DamageInfo damageInfo = new DamageInfo();
						if (statusProperty)
						{
							for (int j = 0, count = statusProperty.GetPartsCount() ; j < count ; j++ )
							{
								Parts parts = statusProperty.GetParts(j);
								if (parts != null)
								{
									damageInfo.damageType = DamageType.Normal;
									damageInfo.deadStateType = EDeadStateType.Normal;
									// Damage is the negated HP amount at hpRate for that part, so
									// KILL_HP_UP 20 gives a rate of 0.2 and each part takes a
									// negative hit of its HP at that rate.
									damageInfo.damage = -(parts.inGameStatus.GetHPByRate(hpRate));
									
									parts.TakeDamage(damageInfo, true, false);
								}
							}
						}
					}
					break;
					
				case BuffType.KILL_MP_UP:
					if ( buffOccurType == BuffOccurType.LastAttack )
					{
						int killFillMp	= _finalBuffTypeResult[(int)BuffType.KILL_MP_UP].buffVal[0];
						float mpRate 	= killFillMp * 0.01f;
						_buffOccurResult.occurBuffs.Add(BuffType.KILL_MP_UP);
						
						UI_SoldierLauncher soldierLauncher = Singleton<UIManager>.Instance.GetUI<UI_SoldierLauncher>("SoldierLauncher");
						if (soldierLauncher != null)
						{
							// The MP rate is multiplied by 0.01 again here, so KILL_MP_UP 50
							// reaches RefillMp as 0.005.
							soldierLauncher.RefillMp(mpRate * 0.01f);
						}
					}
					break;
			}
		}
		
		return _buffOccurResult;
	}

    /// <summary>
    /// Extends the base rebuild with the linked lists' totals, and treats this list as dirty while
    /// any linked list is still dirty. Linked totals are read as they stand, so a linked list must
    /// run its own UpdateDirty first for its values to be current.
    /// </summary>
    public override void UpdateDirty()
    {
        for (int i = 0, count = _linkedBuffLists.Count; i < count; i++)
        {
            if (_linkedBuffLists[i].IsDirty())
            {
                SetDirty(true); break;
            }
        }

        if (IsDirty())
        {
            _finalOccurBuffType.Clear();

			for(int i = 0 ; i < buffMaxCount; ++i)
			{
				_finalBuffTypeResult[i].applyCount = 0;

				_finalBuffTypeResult[i].buffVal[0] = 0;
				_finalBuffTypeResult[i].buffVal[1] = 0;
				_finalBuffTypeResult[i].buffVal[2] = 0;
			}
            
            // Same per-container rebuild as BuffList.UpdateDirty, except that _finalOccurBuffType
            // is filled afterwards from the apply counts.
            for (int i = 0; i < 4; i++)
            {
                Dictionary<int, List<Buff>> _dicAllBuffsByOwner = _dicAllBuffs[i];

                foreach(KeyValuePair<int, List<Buff>> keyValue in _dicAllBuffsByOwner)
                {
                    List<Buff> buffArray = keyValue.Value;
                    if (buffArray.Count == 0) continue;

					Buff firstBuff	= buffArray[0];

                    if (firstBuff == null) continue;

                    BuffType buffType = firstBuff.GetOriginBuffData().buffType;

                    _finalBuffTypeResult[(int)buffType].applyCount++;
                    
                    for (int j = 0; j < 3; j++)
                    {
                        _finalBuffTypeResult[(int)buffType].buffVal[j] += firstBuff.buffVals[j];
                    }
					
					firstBuff.OnBuffFx();

                    if (firstBuff.GetOriginBuffData().mix == BuffMixType.MultipleApplicationsOfSameGroup)
                    {
                        for (int j = 1; j < buffArray.Count; j++)
                        {
							BuffType buffType2 = buffArray[j].GetOriginBuffData().buffType;

							_finalBuffTypeResult[(int)buffType2].applyCount++;
                            
                            for (int k = 0; k < 3; k++)
                            {
                                _finalBuffTypeResult[(int)buffType2].buffVal[k] += buffArray[j].buffVals[k];
                            }
							
							buffArray[j].OnBuffFx();
                        }
                    }
                    else
                    {
                        for (int j = 1; j < buffArray.Count; j++)
                        {
                            buffArray[j].OffBuffFx();
                        }
                    }
                }
            }
            
            // Linked lists add their counts and all three values type by type; their arrays have
            // buffMaxCount entries, as BuffList's constructor makes them.
            for (int i = 0; i < _linkedBuffLists.Count; i++)
            {
                BuffTypeResult[] buffTypeResult = _linkedBuffLists[i].GetFinalBuffTypeResult();

                for (int j = 0; j < buffMaxCount; j++)
                {
                    _finalBuffTypeResult[j].applyCount += buffTypeResult[j].applyCount;

                    for (int k = 0; k < 3; k++)
                    {
                        _finalBuffTypeResult[j].buffVal[k] += buffTypeResult[j].buffVal[k];
                    }
                }
            }

            for (int i = 0; i < buffMaxCount; i++)
            {
                // Each type with any application, own or linked, appears once, in BuffType order.
                if (_finalBuffTypeResult[i].applyCount > 0) _finalOccurBuffType.Add((BuffType)i);
            }

            // Status is applied before the flag is cleared, since ApplyStatusBuff reads the totals
            // just built.
            ApplyStatusBuff(_dynamicUnit);
            SetDirty(false);
        }
    }
}

public struct BuffOccurResult
{
	public List<BuffType>		occurBuffs;
	public UnitStatusVariation 	occurBuffsStatusVariation;
	
	// Special Occur relate values
	public int boomSoldierRadius;
	
	public BuffOccurResult(List<BuffType> occurBuffs, UnitStatusVariation unitStatusVariation)
	{
		this.occurBuffs = occurBuffs;
		occurBuffsStatusVariation = unitStatusVariation;
		
		boomSoldierRadius = 0;
	}

	/// <summary>
	/// Shared instance passed where a damage roll needs no occur effects, as the damage zone does;
	/// every user sees the same list object.
	/// </summary>
	public static BuffOccurResult empty = new BuffOccurResult(new List<BuffType>(), new UnitStatusVariation());
	public void Clear()
	{
		occurBuffs.Clear();
		occurBuffsStatusVariation.Clear();
		boomSoldierRadius = 0;
	}
}

public class BuffList
{
	public delegate void DirtyEvent();

	/// <summary>
	/// Raised by SetDirty only on a false-to-true change, so listeners hear once per dirty period.
	/// </summary>
	public event DirtyEvent dirtyEvent;
	
	public	const	int					BuffValCount		= 3;
	
	/// <summary>
	/// Length of the totals array, which is indexed by the int value of each BuffType below
	/// BUFFTYPE_COUNT.
	/// </summary>
	protected	const	int				buffMaxCount		= (int)BuffType.BUFFTYPE_COUNT;
	
	protected BuffTargetType			_buffTargetType;
	
	/// <summary>
	/// Starts true so that the first UpdateDirty builds the totals.
	/// </summary>
	protected bool 						dirty				= true;
	
	protected DynamicUnit				_dynamicUnit;
	
	/// <summary>
	/// Four dictionaries indexed by BuffContainerType, each mapping a mix group to its buffs; only
	/// a group's first buff counts unless the group allows multiple applications.
	/// </summary>
	protected Dictionary<int, List<Buff>>[] _dicAllBuffs 		= new Dictionary<int, List<Buff>>[4];	// internal
	
	
	protected List<BuffType>			_finalOccurBuffType = new List<BuffType>();
	/// <summary>
	/// Per-BuffType sums of apply count and three values, rebuilt by UpdateDirty and passed to
	/// buffs as they tick; UnitBuffList reads other lists' arrays directly.
	/// </summary>
	protected BuffTypeResult[]			_finalBuffTypeResult;
	
	/// <summary>
	/// Per-container scratch lists that UpdateBuffs fills during enumeration and drains afterwards.
	/// </summary>
	protected List<Buff>[]				_removeBuffs	= new List<Buff>[4];
	
	public BuffList()
	{
		for (int i = 0; i < 4; i++)
		{ 
			_dicAllBuffs[i]		= new Dictionary<int, List<Buff>>();
			_removeBuffs[i]		= new List<Buff>();
		}
		
		_finalBuffTypeResult = new BuffTypeResult[buffMaxCount];
		for (int i = 0; i < buffMaxCount; ++i)
		{		
			_finalBuffTypeResult[i] = new BuffTypeResult();
			_finalBuffTypeResult[i].buffVal = new int[BuffValCount];
		}
	}
	
	/// <summary>
	/// Returns the live dictionaries, and changes made through them do not go through SetDirty.
	/// </summary>
	public Dictionary<int, List<Buff>>[] GetAllBuffs()
	{
		return _dicAllBuffs;
	}
	
	public Dictionary<int, List<Buff>> GetItemBuffs()
	{
		return _dicAllBuffs[(int)(BuffContainerType.Item)];
	}
	
	public Dictionary<int, List<Buff>> GetStageBuffs()
	{
		return _dicAllBuffs[(int)(BuffContainerType.Stage)];
	}
	
	public Dictionary<int, List<Buff>> GetDefUnitBuffs()
	{
		return _dicAllBuffs[(int)(BuffContainerType.DefUnit)];
	}
	
	public BuffTargetType GetTargetType()
	{
		return _buffTargetType;
	}
	
	/// <summary>
	/// if buff container has buff(has id), return true
	/// but id buff container is not initialized(Count of dictionary is under 4), return false ( no parameter is bad condition )
	/// </summary>
    public virtual bool HaveBuffByContainerId(BuffContainerType buffContainerType, int id)
    {
        // Looks at each group's first buff, and at the later buffs only in multiple-application
        // groups; a match on any of them returns true.
        if (_dicAllBuffs.Length < (int)buffContainerType)
        {
            return false;
        }
        else
        {
            Dictionary<int, List<Buff>> _dicAllBuffsByOwner = _dicAllBuffs[(int)buffContainerType];

            foreach (KeyValuePair<int, List<Buff>> keyValue in _dicAllBuffsByOwner)
            {
                List<Buff> buffArray = keyValue.Value;

                if (buffArray.Count == 0) continue;

                BuffData	buffData	= buffArray[0].GetOriginBuffData();				
				BuffType buffType		= buffData.buffType;
									
				if (buffData.GetId() == id)
				{
					return true;
				}

					
                if (buffArray[0].GetOriginBuffData().mix == BuffMixType.MultipleApplicationsOfSameGroup)
                {
                    for (int j = 1; j < buffArray.Count; j++)
                    {
                        if (buffArray[j].GetOriginBuffData().GetId() == id)
                        {
                            return true;
                        }
                    }
                }
            }
        }
		return false;
	}
	
	/// <summary>
	/// if buff container has buff(it's from id), return true
	/// but id buff container is not initialized(Count of dictionary is under 4), return false ( no parameter is bad condition )
	/// </summary>
    public virtual bool HaveBuffByMixGroup(BuffContainerType buffContainerType, int mix)
    {
        // The mix argument is used as the mix-group key, and an existing but empty group counts as
        // absent.
        if (_dicAllBuffs.Length < (int)buffContainerType)
        {
            return false;
        }
        else
        {
			Dictionary<int, List<Buff>> _dicAllBuffsByOwner = _dicAllBuffs[(int)buffContainerType];
			
			if (_dicAllBuffsByOwner.ContainsKey(mix))
			{
				List<Buff> buffArray = _dicAllBuffsByOwner[mix];

				if (buffArray.Count == 0) return false;
				
				return true;
			}
        }
		return false;
	}


	/// <summary>
	/// Clears this list's own dirtyEvent subscribers, every container and the totals, and marks the
	/// list dirty so the next UpdateDirty rebuilds. A UnitBase that is not a DynamicUnit makes the
	/// cast throw InvalidCastException.
	/// </summary>
	public virtual void		Init( BuffTargetType targetType , UnitBase unitBase )
	{
		dirty = true;
		_dynamicUnit = (DynamicUnit)unitBase;

		ClearDirtyEvent();

		_buffTargetType = targetType;
		
		for ( int i = 0; i < 4; i++)
		{
			_dicAllBuffs[i].Clear();
			_removeBuffs[i].Clear();
		}
		
		for ( int i = 0; i < buffMaxCount; ++i)
		{		
			_finalBuffTypeResult[i].applyCount = 0;
		
			for (int j = 0; j < BuffValCount; j++)
				_finalBuffTypeResult[i].buffVal[j] = 0;
		}
	}


	public bool	IsDirty()
	{
		return dirty;
	}
	
	public BuffTypeResult[] GetFinalBuffTypeResult()
	{
		return _finalBuffTypeResult;
	}
	
	
	/// <summary>
	/// Returns early when the value is unchanged, so repeated SetDirty(true) raises dirtyEvent only
	/// once until the flag is cleared.
	/// </summary>
	public void SetDirty(bool setDirty)
	{
		if (dirty == setDirty) return;
		
		dirty = setDirty;

		// do not dirty false
		if (dirty && dirtyEvent != null)
		{
			dirtyEvent();
		}
	}
	
	/// <summary>
	/// Rejects a buff whose target differs from this list's target, where None on either side
	/// matches anything. Multiple-application buffs are appended to their group. Replaced, AddTime
	/// and AddForce buffs are mixed into the group's first buff through BuffMix, or become that
	/// buff when the group is empty. Buffs with any other mix type are stored nowhere, yet the list
	/// is still marked dirty.
	/// </summary>
	public virtual void AddBuff(BuffData buffData, int buffUserVal, bool updateDirty = false)
	{
		if (buffData == null) return;

		if (buffData.target != BuffTargetType.None && this._buffTargetType != BuffTargetType.None && this._buffTargetType != buffData.target)
		{
			return;
		}
		
		Buff buff = new Buff(buffData, _dynamicUnit, buffUserVal);
		Dictionary<int, List<Buff>> _dicAllBuffsByOwner = _dicAllBuffs[(int)buffData.buffConationerType];

		if (buffData.mix == BuffMixType.MultipleApplicationsOfSameGroup)
		{
			if (_dicAllBuffsByOwner.ContainsKey(buffData.mixGroup))
			{
				List<Buff> buffs = _dicAllBuffsByOwner[buffData.mixGroup];
				buffs.Add(buff);
			}
			else
			{
				List<Buff> buffs = new List<Buff>();
				
				buffs.Add(buff);
				_dicAllBuffsByOwner.Add(buffData.mixGroup, buffs);
			}
		}
		else
		if (buffData.mix == BuffMixType.Replaced || buffData.mix == BuffMixType.AddTime || buffData.mix == BuffMixType.AddForce)
		{
			if (_dicAllBuffsByOwner.ContainsKey(buffData.mixGroup))
			{
				List<Buff> buffs = _dicAllBuffsByOwner[buffData.mixGroup];
				
				if (buffs.Count > 0)
				{
					Buff firstBuff = buffs[0];
					firstBuff.BuffMix(buff);
				}
				else
				{
					buffs.Add(buff);
				}
			}
			else
			{
				
				List<Buff> buffs = new List<Buff>();
				
				buffs.Add(buff);
				_dicAllBuffsByOwner.Add(buffData.mixGroup, buffs);
			}
		}
		
		SetDirty(true);
		
		if (updateDirty) UpdateDirty();
	}
	
	/// <summary>
	/// Effects are removed only when the buff's group exists, but the list is marked dirty either
	/// way. An emptied group's key is removed, so HaveBuffByMixGroup stops reporting it.
	/// </summary>
	public virtual void RemoveBuff(Buff buff, bool updateDirty = false)
	{
		if (buff == null)
			return;
		
		BuffData buffData = buff.GetOriginBuffData();
		if (buffData == null)
			return;
		
		Dictionary<int, List<Buff>> _dicAllBuffsByOwner = _dicAllBuffs[(int)buffData.buffConationerType];

		List<Buff> buffArray;
		if (_dicAllBuffsByOwner.TryGetValue(buffData.mixGroup, out buffArray))
		{
			// off fx
			buff.RemoveFx();
			
			buffArray.Remove(buff);
			
			if (buffArray.Count == 0)
				_dicAllBuffsByOwner.Remove(buffData.mixGroup);
		}
		
		SetDirty(true);
		
		if (updateDirty) UpdateDirty();
	}
	
	/// <summary>
	/// Removes every buff's effects before clearing each group and then each container.
	/// </summary>
	public virtual void RemoveBuffAll(bool updateDirty = false)
	{
		for (int i = 0; i < 4; i++)
		{
			Dictionary<int, List<Buff>> _dicAllBuffsByOwner = _dicAllBuffs[i];

			foreach (KeyValuePair<int, List<Buff>> keyValue in _dicAllBuffsByOwner)
			{
				List<Buff> buffs = keyValue.Value;

				for (int j = 0; j < buffs.Count ; j++ )
				{
					buffs[j].RemoveFx();
				}
				
				buffs.Clear();
			}

			_dicAllBuffsByOwner.Clear();
		}

		SetDirty(true);
		
		if (updateDirty) UpdateDirty();
	}
	
	/// <summary>
	/// Rebuilds only while dirty. It zeroes the totals, then for each group counts the first buff,
	/// adds its three values and turns its effects on. In multiple-application groups the later
	/// buffs are counted as well; in other groups their effects are turned off. A multiple group of
	/// two buffs of one type with buffVals 10 and 15 gives applyCount 2 and buffVal[0] 25.
	/// </summary>
	public virtual void UpdateDirty()
	{
		if (IsDirty())
		{
			_finalOccurBuffType.Clear();
			
			for(int i = 0 ; i < buffMaxCount; ++i)
			{
				_finalBuffTypeResult[i].applyCount = 0;
				
				_finalBuffTypeResult[i].buffVal[0] = 0;
				_finalBuffTypeResult[i].buffVal[1] = 0;
				_finalBuffTypeResult[i].buffVal[2] = 0;
			}
			
		
			for (int i = 0; i < 4; i++)
			{
				Dictionary<int, List<Buff>> _dicAllBuffsByOwner = _dicAllBuffs[i];
				
				foreach(KeyValuePair<int, List<Buff>> keyValue in _dicAllBuffsByOwner)
				{
					List<Buff> buffArray = keyValue.Value;
					if (buffArray.Count == 0) continue;
					
					Buff firstBuff	= buffArray[0];
					if (firstBuff == null) continue;
					
					BuffType buffType = firstBuff.GetOriginBuffData().buffType;
					
					_finalBuffTypeResult[(int)buffType].applyCount++;
					// One entry per group from its first buff's type, so two groups of the same
					// type add it twice.
					_finalOccurBuffType.Add(buffType);	// use for id not count
					
					for (int j = 0; j < BuffValCount; j++)
					{
						_finalBuffTypeResult[(int)buffType].buffVal[j] += firstBuff.buffVals[j];
					}
					
					firstBuff.OnBuffFx();
					
					if (firstBuff.GetOriginBuffData().mix == BuffMixType.MultipleApplicationsOfSameGroup)
					{
						for (int j = 1; j < buffArray.Count; j++)
						{
							BuffType buffType2 = buffArray[j].GetOriginBuffData().buffType;	

							_finalBuffTypeResult[(int)buffType2].applyCount++;
							
							for (int k = 0; k < BuffValCount; k++)
							{
								_finalBuffTypeResult[(int)buffType2].buffVal[k] += buffArray[j].buffVals[k];
							}
							
							buffArray[j].OnBuffFx();
						}
					}
					else
					{
						for (int j = 1; j < buffArray.Count; j++)
						{
							// off fx
							buffArray[j].OffBuffFx();
						}
					}
				}
			}
			
			SetDirty(false);
		}
	}
	
	/// <summary>
	/// Ticks every buff. Instant buffs are applied once and queued for removal, ended buffs are
	/// queued, and the rest are processed with a flag that is true only for a group's first buff.
	/// Removal waits until after enumeration because RemoveBuff can delete a dictionary key, which
	/// foreach does not allow. UpdateDirty runs at the end, so the totals reflect the removals in
	/// the same call.
	/// </summary>
	public void UpdateBuffs(float deltaTime)
	{
		for (int i = 0; i < 4; i++ )
		{
			Dictionary<int, List<Buff>> _dicAllBuffsByOwner = _dicAllBuffs[i];
			List<Buff> removeBuffs = _removeBuffs[i];
			
			if (removeBuffs != null)
			{
				removeBuffs.Clear();
			}

			if (_dicAllBuffsByOwner.Count > 0)
			{
				foreach(KeyValuePair<int, List<Buff>> keyValue in _dicAllBuffsByOwner)
				{
					List<Buff> buffArray = keyValue.Value;
					
					for (int j = 0; j < buffArray.Count; j++)
					{
						Buff buff = buffArray[j];
						
						if (buff.IsInstantBuff())
						{
							buff.UseInstantBuff(_finalBuffTypeResult);
							removeBuffs.Add(buff);
						}
						else
						{
							if (!buff.IsEnd())
							{
								if (j == 0)
									buff.ProcessBuff(deltaTime, true, _finalBuffTypeResult);
								else
									buff.ProcessBuff(deltaTime, false, _finalBuffTypeResult);
							}
							else
							{
								removeBuffs.Add(buff);
							}
						}
					}
				}
			}

			for (int j = 0; j < removeBuffs.Count; j++)
			{
				RemoveBuff(removeBuffs[j], false);
			}
		}
		
		UpdateDirty();
	}
	
	public void ClearDirtyEvent()
	{
		dirtyEvent = null;
    }
}
