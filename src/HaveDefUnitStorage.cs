/*
 * Serializable record of three new-unit flags and a dictionary from int keys to gained flags.
 */
using System.Collections.Generic;

[System.Serializable]
public class HaveDefUnitStorage {
    public bool newHeroUnit;
    public bool newArcherUnit;
    public bool newGateUnit;
    public Dictionary<int, bool> gainedUnitList = new Dictionary<int, bool>();
}
