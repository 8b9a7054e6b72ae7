/*
 * Stores a unit index on a unit as an object property.
 */
using UnityEngine;
using System;

[Serializable]
public class UnitDataProperty : ObjectProperty
{
    public int unitIdx;
}
