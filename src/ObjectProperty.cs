/*
 * Base for unit components; Init stores the owning unit for subclasses.
 */
using UnityEngine;
using ProjectA;

[System.Serializable]
public class ObjectProperty : MonoBehaviourExtend
{
	protected UnitBase _unitBase;

	public virtual void Init(UnitBase unitBase)
	{
		_unitBase = unitBase;
	}
}
