/*
 * Serializable object property holding an array of units, empty rather than null by default.
 */
using UnityEngine;

//グループ化するためのプロパティ
[System.Serializable]
public class GroupProperty : ObjectProperty
{
    public UnitBase[] unitList = new UnitBase[0];
}
