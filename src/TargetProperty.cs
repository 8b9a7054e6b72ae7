/*
 * Describes where a unit should aim and turns that description into a world position. A Target
 * gives a fixed point, an offset from the unit, a transform to follow, or a filter over living
 * units, plus a per-axis random spread. TargetDecision picks an index into the target list by
 * weighted chance, preferring entries whose conditions hold now, and TargetProperty resolves an
 * index to a Target and then to a position, falling back to a base target at the world origin.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class Target
{
    public string name;

    public TargetType targetType;
    public Vector3 pos;
    /// <summary>
    /// Half-width of the random spread on each axis: a component of 2 adds an offset drawn from -2
    /// to 2, and a component near zero adds none.
    /// </summary>
    public Vector3 range;
    public Transform transform;
    /// <summary>
    /// Filter value for the unit-matching types: a master-parts unit index, an objExtraData value
    /// or a camp number, depending on targetType.
    /// </summary>
    public int targetValue;

    public Target(TargetType targetType, Vector3 pos, Vector3 range, Transform transform, int targetValue)
    {
        this.targetType = targetType;
        this.pos = pos;
        this.range = range;
        this.transform = transform;
        this.targetValue = targetValue;
    }

}

[Serializable]
public class TargetDecisionParameter
{
    /// <summary>
    /// Position in TargetProperty's target list that DecideTargetIdx returns when this entry is
    /// drawn.
    /// </summary>
    public int targetIdx;
    public TriggerCondition targetCondition;
    /// <summary>
    /// Relative weight of this entry in the draw.
    /// </summary>
    public int targetDecisionValue = 1;
}

[Serializable]
public class TargetDecision
{
    public TargetDecisionParameter[] targetDecisionParameters = new TargetDecisionParameter[0];

    /// <summary>
    /// Draws a weighted random entry and returns its targetIdx. Example: satisfied weights 1, 3 and
    /// 2 sum to 6; a roll of 4 passes the first (4 is not below 1, leaving 3) and the second (3 is
    /// not below 3, leaving 0) and lands on the third. With no entries, or weights summing to zero,
    /// no entry is reached and -1 comes back, which GetTarget turns into the base target.
    /// </summary>
    public int DecideTargetIdx()
    {
        //target condition중 지금 충족된게 있는지 먼저 확인
        //없는 경우에는 모든 condition 다 포함함
        int sumValue = 0;
        List<TargetDecisionParameter> satisfiedTargetDecisionParams = new List<TargetDecisionParameter>();
        for(int i = 0; i < targetDecisionParameters.Length; ++i)
        {
            TargetDecisionParameter targetDecisionParam = targetDecisionParameters[i];
            // An entry without a condition counts as satisfied.
            if (targetDecisionParam.targetCondition != null)
            {
                if (targetDecisionParam.targetCondition.CheckCondition() == false)
                {
                    continue;
                }
            }
            satisfiedTargetDecisionParams.Add(targetDecisionParam);
            sumValue += targetDecisionParam.targetDecisionValue;
        }
        if (satisfiedTargetDecisionParams.Count == 0)
        {
            for (int i = 0; i < targetDecisionParameters.Length; ++i)
            {
                TargetDecisionParameter targetDecisionParam = targetDecisionParameters[i];
                satisfiedTargetDecisionParams.Add(targetDecisionParam);
                sumValue += targetDecisionParam.targetDecisionValue;
            }
        }


        //타겟 확률에 따른 인덱스 할당
        int rand = UnityEngine.Random.RandomRange(0, sumValue);
        for (int i = 0; i < satisfiedTargetDecisionParams.Count; ++i)
        {
            if (rand < satisfiedTargetDecisionParams[i].targetDecisionValue)
            {
                return satisfiedTargetDecisionParams[i].targetIdx;
            }
            else
            {
                rand -= satisfiedTargetDecisionParams[i].targetDecisionValue;
            }
        }
        return -1;
    }
}

[Serializable]
public class TargetProperty : ObjectProperty
{
    private Target _baseTarget;

    /// <summary>
    /// targetIdx values in TargetDecision entries refer to positions in this list.
    /// </summary>
    public List<Target> _targetList = new List<Target>();

    /// <summary>
    /// Runs the base Awake first, then creates the base target: a global position at the world
    /// origin with no spread.
    /// </summary>
    private void Awake()
    {
        base.Awake();
        _baseTarget = new Target(TargetType.GlobalPos, Vector3.zero, Vector3.zero, null, 0);
    }

    /// <summary>
    /// Any index outside the list, including -1 from DecideTargetIdx, returns the base
    /// target.
    /// </summary>
    public Target GetTarget(int targetIdx)
    {
        if (targetIdx >= 0 && _targetList.Count > targetIdx)
        {
            return _targetList[targetIdx];
        }
        return _baseTarget;
    }

    /// <summary>
    /// Resolves the target, computes its position by type and adds the random spread. A Transform
    /// target with no transform, an unhandled type, or a unit filter that matches nothing yields
    /// the origin plus spread. Example: LocalPos with pos (1,0,0) on a unit at (5,2,0) and range
    /// (0.5,0,0) gives x between 5.5 and 6.5 and y 2.
    /// </summary>
    public Vector3 GetTargetPosByRange(int targetIdx)
    {
        Target target = GetTarget(targetIdx);
        if (target != null)
        {
            //range를 계산해서 return값 return
            Vector3 range = Vector3.zero; 
            if(Mathf.Approximately(target.range.x,0.0f) == false )
            {
                range.x = UnityEngine.Random.Range(-target.range.x, target.range.x);
            }
            if (Mathf.Approximately(target.range.y, 0.0f) == false)
            {
                range.y = UnityEngine.Random.Range(-target.range.y, target.range.y);
            }
            if (Mathf.Approximately(target.range.z, 0.0f) == false)
            {
                range.z = UnityEngine.Random.Range(-target.range.z, target.range.z);
            }

            //타겟 타입에 따른 position 계산
            Vector3 calcPos = Vector3.zero;
            switch (target.targetType)
            {
                case TargetType.GlobalPos:
                    calcPos = target.pos;
                    break;
                case TargetType.LocalPos:
                    calcPos = _unitBase.transform.position + target.pos;
                    break;
                case TargetType.Transform:
                    if (target.transform != null)
                    {
                        calcPos = target.transform.position;
                    }
                    break;
                case TargetType.UnitCamp:
                case TargetType.UnitIdx:
                case TargetType.ObjExtraData:
                    //랜덤으로 vec를 골라주어야댐.
                    UnitList unitList = (UnitList)Singleton<StageManager>.Instance.GetObjListOfType(EObjType.Unit);
                    // Candidates come from the player, enemy and structure sets only.
                    HashSet<ObjBase>[] units = new HashSet<ObjBase>[3];
                    units[0] = unitList.GetUnitHashSet(EUnitType.Player);
                    units[1] = unitList.GetUnitHashSet(EUnitType.Enemy);
                    units[2] = unitList.GetUnitHashSet(EUnitType.Structure);
                    List<DynamicUnit> satisfiedUnits = new List<DynamicUnit>();
                    for (int i = 0; i < units.Length; ++i)
                    {
                        foreach (ObjBase obj in units[i])
                        {
                            DynamicUnit unit = (DynamicUnit)obj;
                            if (null == unit)
                            {
                                continue;
                            }
                            // Disabled and dead units are skipped, so the pick is among live,
                            // enabled units.
                            if (unit.GetEnableObj() == false || unit.IsDead())
                            {
                                continue;
                            }

                            bool isSatisfied = false;
                            if (target.targetType == TargetType.UnitIdx)
                            {
                                if (unit.unitStatusProperty != null && unit.unitStatusProperty.GetMasterPartsUnitIdx() == target.targetValue)
                                {
                                    isSatisfied = true;
                                }
                            }
                            else if (target.targetType == TargetType.ObjExtraData)
                            {
                                if (unit.objExtraData == target.targetValue)
                                {
                                    isSatisfied = true;
                                }
                            }
                            else if (target.targetType == TargetType.UnitCamp)
                            {
                                if (unit.unitStatusProperty != null && unit.unitStatusProperty.GetMasterPartsUnitData().camp == target.targetValue)
                                {
                                    isSatisfied = true;
                                }
                            }
                            if (isSatisfied)
                            {
                                satisfiedUnits.Add(unit);
                            }
                        }
                    }

                    if (satisfiedUnits.Count > 0)
                    {
                        // Each matching unit has equal chance; the integer Range excludes Count,
                        // so every index is reachable.
                        int selectedIdx = UnityEngine.Random.Range(0, satisfiedUnits.Count);
                        calcPos = satisfiedUnits[selectedIdx].transform.position;
                    }

                    break;
                default:
                    break;
            }
            return calcPos + range;
        }
        return _baseTarget.pos;
    }

    private void OnDrawGizmosSelected()
    {
    }
}
