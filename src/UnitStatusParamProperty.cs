/*
 * Holds per-part stat additions and unit indices for a unit, found by part name with a linear
 * search that returns the first match or null.
 */
using UnityEngine;
using System;

[Serializable]
public class UnitIdxParam
{
    public string partsName;
    public int unitIdx;
}

[Serializable]
public class UnitStatusParamProperty : ObjectProperty
{
    public EDeadRemainType deadRemainType;
    public bool isEnableDead = true;

    public UnitStatusParam[] unitStatusParams;

    public UnitIdxParam[] unitIdxParams;

    public UnitStatusParam GetUnitStatusParam(string partsName)
    {
        for(int i = 0; i < unitStatusParams.Length; ++i)
        {
            // string.Compare is case-sensitive and treats two nulls as equal, so a null partsName
            // matches an entry whose name is null.
            if (string.Compare(unitStatusParams[i].partsName, partsName) == 0)
            {
                return unitStatusParams[i];
            }
        }

        return null;
    }

    public UnitIdxParam GetUnitIdxParam(string partsName)
    {
        for (int i = 0; i < unitIdxParams.Length; ++i)
        {
            if (string.Compare(unitIdxParams[i].partsName, partsName) == 0)
            {
                return unitIdxParams[i];
            }
        }

        return null;
    }
}
