/*
 * Moves entering units to the fixed depth inZ and, unless noRestore is set, puts them back at
 * their remembered Z when they leave. The dictionary maps each unit currently inside to its Z from
 * before it entered.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Z変更プロパティ
/// </summary> 
[Serializable]
public class ZChangerProperty : GimmickProperty
{
    /// <summary>入った時のZ値を記憶させるので手動で設定する</summary>
    public float inZ = -0.2f; 
    /// <summary>復帰させないフラグ</summary>
    public bool noRestore;

    public Dictionary<DynamicUnit, float> _zChangerUnits = new Dictionary<DynamicUnit, float>();

    /// <summary>
    /// A unit that enters again before leaving keeps the Z stored at its first entry.
    /// </summary>
    public override void EnterGimmick(DynamicUnit unit)
    {
        if (!EnterUnitCheck(unit))
        {
            return;
        }

        Vector3 pos = unit.transform.position;

        //前回の位置を覚えておき、一定座標まで戻るようにする。
        if (!noRestore && !_zChangerUnits.ContainsKey(unit))
        {
            _zChangerUnits.Add(unit, pos.z);
        }

        //Zを変更する
        pos.z = inZ;
        unit.transform.position = pos;
    }

    public override void LeaveGimmick(DynamicUnit unit)
    {
        //そもそも記憶があるか実施Unitに合ったらZを復帰させる
        if (!noRestore)
        {
            Vector3 pos = unit.transform.position;
            float preZ = 0;
            // Leaving does not run the unit check, and a unit with no stored Z keeps its position
            // because pos is written back unchanged.
            if (_zChangerUnits.TryGetValue(unit, out preZ))
            {
                pos.z = preZ;
                _zChangerUnits.Remove(unit);
            }

            unit.transform.position = pos;
        }
    }
}
