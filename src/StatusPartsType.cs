/// <summary>
/// Index of a unit's parts in its UnitStatusProperty; the UI (alive time) is kept on the master
/// parts.
/// </summary>
public enum StatusPartsType
{
	UI = Parts.MasterPartsIdx,
}
