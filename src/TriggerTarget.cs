/*
 * Resolves the objects a trigger acts on. targetType selects the rule: DynamicUnit or MySelf
 * yields targetObject itself, and Collider2D yields every unit inside a TriggerObj's collider.
 * UnitIdx and CampIdx yield those same units filtered by master parts unit index or by camp. Each
 * result entry pairs the object with isRemoveObj, which is set when StageManager does not report
 * the object as contained. GetTargetTypeObjBase gives the single-object form and returns null when
 * the object is missing from the stage.
 */
using ProjectA;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Trigger 대상 정보
/// </summary>
[System.Serializable]
public class TriggerTarget
{
    // 대상 타입
    public ETriggerTargetType targetType;

    // 현재 트리거 UI 대상 오브젝트
    public ObjBase targetObject;

    // 유닛 인덱스, 타입별로 다르게 활용된다.
    public int targetIdx;

    // 타겟 없음
    private TargetObjectInfo[] noTriggerTarget = new TargetObjectInfo[0] { };

    // 1개의 타겟을 가지고 있음.
    private TargetObjectInfo[] oneTriggerTarget = new TargetObjectInfo[1] { new TargetObjectInfo() };

    /// <summary>
    /// 생성자
    /// </summary>
    public TriggerTarget()
    {
        // The defaults are the single-object DynamicUnit rule, no object and index 0; for UnitIdx
        // and CampIdx an index of 0 means no filtering.
        targetType = ETriggerTargetType.DynamicUnit;

        targetObject = null;
        targetIdx = 0;
    }

    /// <summary>
    /// 카피 생성자
    /// </summary>
    public TriggerTarget(TriggerTarget target)
    {
        // Copies the reference to targetObject, not the object. noTriggerTarget and
        // oneTriggerTarget come fresh from their field initializers and are not shared with the
        // source.
        targetType = target.targetType;
        targetObject = target.targetObject;
        targetIdx = target.targetIdx;
    }

    /// <summary>
    /// 트리거 타겟을 구한다.
    /// </summary>
    public TargetObjectInfo[] GetTargetObjects()
    {
        // Target types not handled below, and filtered searches that find nothing, return this
        // shared empty array.
        TargetObjectInfo[] result = noTriggerTarget;

        ObjBase objBase = null;

        if (targetType == ETriggerTargetType.DynamicUnit ||
            targetType == ETriggerTargetType.MySelf)
        {
            if (targetObject != null)
            {
                objBase = targetObject;
            }

            // Every call on this TriggerTarget returns the same one-element array and the same
            // TargetObjectInfo, overwritten each time, so a caller holding an earlier result sees
            // it change on the next call.
            result = oneTriggerTarget;

            // objBase stays null when targetObject is null. It is still placed in the result, with
            // isRemoveObj set by whatever IsContainObj returns for null.
            if (Singleton<StageManager>.Instance.IsContainObj(objBase) == true)
            {
                result[0].isRemoveObj = false;
                result[0].objBase = objBase;
            }
            else
            {
                result[0].isRemoveObj = true;
                result[0].objBase = objBase;
            }
        }
        else if (targetType == ETriggerTargetType.Collider2D)
        {
            List<TargetObjectInfo> triggerTargetList = new List<TargetObjectInfo>();

            // Only a TriggerObj target is searched; for any other object type the result stays the
            // empty array.
            if (targetObject.GetType() == EObjType.Trigger)
            {
                UnitBase[] unitList = ((TriggerObj)targetObject).GetUnitFromTriggetCollider2D();

                // One entry per unit in the collider, with no filtering; isRemoveObj marks the
                // units StageManager does not hold.
                result = new TargetObjectInfo[unitList.Length];
                for (int i = 0; i < unitList.Length; ++i)
                {
                    result[i] = new TargetObjectInfo();

                    if (Singleton<StageManager>.Instance.IsContainObj(unitList[i]) == true)
                    {
                        result[i].isRemoveObj = false;
                        result[i].objBase = unitList[i];
                    }
                    else
                    {
                        result[i].isRemoveObj = true;
                        result[i].objBase = unitList[i];
                    }
                }
            }
        }
        else if (targetType == ETriggerTargetType.MySelf)
        {
            if (targetObject != null)
            {
                objBase = targetObject;
            }

            result = oneTriggerTarget;

            if (Singleton<StageManager>.Instance.IsContainObj(objBase) == true)
            {
                result[0].isRemoveObj = false;
                result[0].objBase = objBase;
            }
            else
            {
                result[0].isRemoveObj = true;
                result[0].objBase = objBase;
            }
        }
        else if (targetType == ETriggerTargetType.UnitIdx)
        {
            List<TargetObjectInfo> triggerTargetList = new List<TargetObjectInfo>();

            if (targetObject.GetType() == EObjType.Trigger)
            {
                UnitBase[] unitList = ((TriggerObj)targetObject).GetUnitFromTriggetCollider2D();

                for (int i = 0; i < unitList.Length; ++i)
                {
                    TargetObjectInfo targetInfo = new TargetObjectInfo();

                    // An index of 0 disables the filter, so every unit in the collider is kept.
                    // Otherwise the loop skips units that are not DynamicUnit, units without
                    // unitStatusProperty and units whose master parts index differs. Example:
                    // targetIdx 12 keeps only units whose GetMasterPartsUnitIdx returns 12.
                    if (targetIdx != 0)     // 파츠 인덱스는 0 가능
                    {
                        DynamicUnit dynamicUnit = unitList[i] as DynamicUnit;

                        if (dynamicUnit == null)
                        {
                            continue;
                        }

                        if (dynamicUnit.unitStatusProperty == null)
                        {
                            continue;
                        }

                        int unitIdx = dynamicUnit.unitStatusProperty.GetMasterPartsUnitIdx();
                        if (unitIdx != targetIdx)
                        {
                            continue;
                        }
                    }

                    if (Singleton<StageManager>.Instance.IsContainObj(unitList[i]) == true)
                    {
                        targetInfo.isRemoveObj = false;
                        targetInfo.objBase = unitList[i];

                        triggerTargetList.Add(targetInfo);
                    }
                    else
                    {
                        targetInfo.isRemoveObj = true;
                        targetInfo.objBase = unitList[i];
                        triggerTargetList.Add(targetInfo);
                    }
                }
            }

            // An empty match list falls back to the shared empty array rather than a new
            // zero-length one.
            if (triggerTargetList.Count > 0)
            {
                result = triggerTargetList.ToArray();
            }
        }
        else if (targetType == ETriggerTargetType.CampIdx)
        {
            List<TargetObjectInfo> triggerTargetList = new List<TargetObjectInfo>();

            if (targetObject.GetType() == EObjType.Trigger)
            {
                UnitBase[] unitList = ((TriggerObj)targetObject).GetUnitFromTriggetCollider2D();

                for (int i = 0; i < unitList.Length; ++i)
                {
                    TargetObjectInfo targetInfo = new TargetObjectInfo();

                    // Same filter as UnitIdx, but matched against the camp of the master parts
                    // unit data; units that have no unit data are skipped.
                    if (targetIdx != 0)     // 파츠 인덱스는 0 가능
                    {
                        DynamicUnit dynamicUnit = unitList[i] as DynamicUnit;

                        if (dynamicUnit == null)
                        {
                            continue;
                        }

                        if (dynamicUnit.unitStatusProperty == null)
                        {
                            continue;
                        }

                        UnitData unitData = dynamicUnit.unitStatusProperty.GetMasterPartsUnitData();
                        if (unitData == null)
                        {
                            continue;
                        }

                        if (unitData.camp != targetIdx)
                        {
                            continue;
                        }
                    }

                    if (Singleton<StageManager>.Instance.IsContainObj(unitList[i]) == true)
                    {
                        targetInfo.isRemoveObj = false;
                        targetInfo.objBase = unitList[i];

                        triggerTargetList.Add(targetInfo);
                    }
                    else
                    {
                        targetInfo.isRemoveObj = true;
                        targetInfo.objBase = unitList[i];
                        triggerTargetList.Add(targetInfo);
                    }
                }
            }

            if (triggerTargetList.Count > 0)
            {
                result = triggerTargetList.ToArray();
            }
        }

        return result;
    }

    
    /// <summary>
    /// 트리거 대상을 구한다.
    /// </summary>
    public ObjBase GetTargetTypeObjBase()
    {
        // Only the DynamicUnit and MySelf types supply an object. For any other targetType objBase
        // stays null, so the method returns null in either branch below.
        ObjBase objBase = null;

        if (targetType == ETriggerTargetType.DynamicUnit ||
            targetType == ETriggerTargetType.MySelf)
        {
            if (targetObject != null)
            {
                objBase = targetObject;
            }
        }

        // An object StageManager no longer holds is reported as null here, whereas
        // GetTargetObjects still returns it, flagged with isRemoveObj.
        if (Singleton<StageManager>.Instance.IsContainObj(objBase) == true)
        {
            return objBase;
        }
        else
        {
            return null;
        }
    }
    
}
