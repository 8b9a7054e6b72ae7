/*
 * Serializable object property that collects unit statuses in a list; AddUnitStatus appends each
 * one without checking for null or duplicates.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InGameStatusProperty : ObjectProperty
{
    public List<UnitStatus> inGameStatusList = new List<UnitStatus>();    

    public void AddUnitStatus(UnitStatus unitStatus)
    {
        inGameStatusList.Add(unitStatus);
    }
}
