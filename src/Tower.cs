/*
 * A structure whose per-frame update does nothing, skipping base and gimmick updates.
 */
using UnityEngine;

[System.Serializable]
public class Tower : Structure
{
	public override EUnitType GetUnitType() { return EUnitType.Structure; }

	public override void UpdateObj(float deltaTime)
	{
	}
}
