/*
 * When a unit that passes EnterUnitCheck enters, spawns a copy of the configured prefab and
 * requires it to carry a UnitBase. The copy is initialized, registered with the stage manager and
 * parented under the dynamic units root. It is placed at centerPos, offset by the zone's own
 * position when local is set, plus random jitter within plus or minus randomPos on each axis.
 * Leaving runs only the unit check and has no further effect.
 */
using System;
using UnityEngine;
using ProjectA;

/// <summary>
/// ユニットジェネレーターゾーン
/// </summary> 
[Serializable]
public class UnitGeneratorZoneProperty : GimmickProperty
{
    public GameObject gameObject;
    public bool local;
    public Vector3 centerPos;
    public Vector3 randomPos;

    public override void EnterGimmick(DynamicUnit unit)
    {
        if (!EnterUnitCheck(unit))
        {
            return;
        }

        if (gameObject != null)
        {
            var inst = UnityEngine.Object.Instantiate<GameObject>(gameObject);

            if (inst != null)
            {
                var unitBase = inst.GetComponent<UnitBase>();
                if (unitBase == null)
                {
                    // A prefab without a UnitBase has its instance destroyed, and nothing is
                    // spawned.
                    Util.Destroy(inst);
                    return;
                }

                unitBase.Init();
                Singleton<StageManager>.Instance.AddObj(unitBase);

                inst.transform.parent = Singleton<StageManager>.Instance.stage_UnitRoot_DynamicUnits.transform;

                var centerPos = this.centerPos;

                //自分の座標からローカルにそだてる
                if (local)
                {
                    centerPos += transform.position;
                }
                else
                {
                    centerPos = this.centerPos;
                }

                // For example, randomPos (1,0,0) shifts x by up to one unit either way, and zero
                // components add no jitter.
                centerPos.x += UnityEngine.Random.Range(-randomPos.x, randomPos.x);
                centerPos.y += UnityEngine.Random.Range(-randomPos.y, randomPos.y);
                centerPos.z += UnityEngine.Random.Range(-randomPos.z, randomPos.z);

                inst.transform.position = centerPos;


                // Activation and enabling come after positioning, so the unit first appears at its
                // spawn point.
                if (!inst.activeInHierarchy)
                {
                    inst.SetActive(true);
                }
                unitBase.SetEnableObj(true);
                unitBase.enabled = true;
            }
        }
    }

    public override void LeaveGimmick(DynamicUnit unit)
    {
        if (!EnterUnitCheck(unit))
        {
            return;
        }
    }
}
