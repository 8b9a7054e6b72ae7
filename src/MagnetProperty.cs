/*
 * Gimmick that takes in dynamic units while their combined Rigidbody2D mass stays under
 * magnetTotalMass, recording each unit with its mass at entry in a dictionary. EnterGimmick adds
 * the unit's mass to the running total and can freeze the unit and snap it to a fixed point;
 * LeaveGimmick subtracts the stored mass and unfreezes it. The running total stays correct only
 * when every entry is matched by a leave.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class MagnetInfo
{
    public DynamicUnit dynamicUnit;
    public float mass;
}

[Serializable]
public class MagnetProperty : GimmickProperty
{
    public float magnetTotalMass;
    public bool isMagnetFixedPos;
    public Transform magnetFixedTrans;

    float magnetCurrentMass;
    public Dictionary<DynamicUnit, MagnetInfo> _dicMagnetUnits;

    public override void EnterGimmick(DynamicUnit unit)
    {
        if (!_dicMagnetUnits.ContainsKey(unit))
        {
            float mass = unit.GetComponent<Rigidbody2D>().mass;
            // The comparison is strict, so a unit whose mass exactly fills the remaining capacity
            // is refused; for example, total 10, current 6 and mass 4 is rejected.
            if (magnetTotalMass - magnetCurrentMass > mass)
            {
                MagnetInfo magnetInfo = new MagnetInfo();
                magnetInfo.mass = mass;

                magnetCurrentMass += mass;
                _dicMagnetUnits.Add(unit, magnetInfo);

                if (isMagnetFixedPos)
                {
                    unit.GetComponent<Rigidbody2D>().isKinematic = true;
                    if (magnetFixedTrans != null)
                    {
                        unit.transform.position = magnetFixedTrans.position;
                    }
                }
            }
        }
    }

    public override void LeaveGimmick(DynamicUnit unit)
    {
        if (_dicMagnetUnits.ContainsKey(unit))
        {
            // The mass stored at entry is subtracted, not the body's current mass, so a mass
            // change while the unit is inside does not throw off the total.
            magnetCurrentMass -= _dicMagnetUnits[unit].mass;
            _dicMagnetUnits.Remove(unit);

            if (isMagnetFixedPos)
            {
                unit.GetComponent<Rigidbody2D>().isKinematic = false;
            }
        }
    }
}
