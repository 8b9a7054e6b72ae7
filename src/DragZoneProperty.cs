/*
 * Slows units that are enemies of the owning unit while they stay in the zone. It uses the same
 * drag scheme as the death zone, but its rates and caps are set in the inspector. Entry adds
 * initDrag and records the original drag, each update raises drag by its rate up to its cap, and
 * leaving restores the recorded values. When the owner is destroyed, every still-valid tracked
 * unit gets its original drag back and the table is cleared.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DragZoneProperty : GimmickProperty
{
	public float initDrag;
	public float addDragSpeed;
	public float maxDrag;
    public float initAngluarDrag = 0.05f;
	public float addAngluarDragSpeed;
	public float maxAngluarDrag;
	public Dictionary<DynamicUnit,DragZoneUnit> _dragUnits = new Dictionary<DynamicUnit, DragZoneUnit>();
	List<DynamicUnit> _removeUnits = new List<DynamicUnit>();

	/// <summary>
	/// Runs from the owner's destroy event. Entries whose unit left the stage or changed id are
	/// skipped, and then all entries are discarded.
	/// </summary>
	void DestoyEvent()
	{
		foreach (KeyValuePair<DynamicUnit,DragZoneUnit> item in _dragUnits)
		{
			if(Singleton<StageManager>.Instance.IsContainObj(item.Key))
			{
				if(item.Value.id == item.Key.id)
				{
					if(item.Key.gameObject.GetComponent<Rigidbody2D>() != null)
					{
						Rigidbody2D rigidbody2D = item.Value.rigidbody2D;
						rigidbody2D.drag = item.Value.originDrag.x;
						rigidbody2D.angularDrag = item.Value.originDrag.y;
					}	
				}
			}
		}

		_dragUnits.Clear();
	}

	public override void Init (UnitBase unitBase)
	{
		// The owner must be a DynamicUnit, since Init casts it and subscribes to its destroy
		// event.
		base.Init (unitBase);
		((DynamicUnit)unitBase).destroyEventListener += DestoyEvent;
	}

	public override void EnterGimmick (DynamicUnit unit)
	{
		if(unit.gameObject.layer == 10)
		{
			return;
		}

		if(!EnterUnitCheck(unit))
		{
			return;
		}

		DynamicUnit owner = (DynamicUnit)_unitBase;

		// Only units the owner counts as enemies by camp are slowed; others pass through
		// unchanged.
		if(owner.IsEnemy(unit.GetCamp(), owner.GetCamp()))
		{
			Rigidbody2D rigidbody = unit.gameObject.GetComponent<Rigidbody2D>();

			if(rigidbody != null)
			{
				Vector2 originDrag = new Vector2(rigidbody.drag, rigidbody.angularDrag);

				if(!_dragUnits.ContainsKey(unit))
				{
					rigidbody.drag = rigidbody.drag + initDrag;
					rigidbody.angularDrag = rigidbody.angularDrag + initAngluarDrag;
					_dragUnits.Add(unit, new DragZoneUnit(unit.id, originDrag, rigidbody));
				}
			}
		}	
	}

	public override void LeaveGimmick (DynamicUnit unit)
	{
		if(_dragUnits.ContainsKey(unit))
		{
			if(Singleton<StageManager>.Instance.IsContainObj(unit))
			{
				DragZoneUnit dragZoneUnit = _dragUnits[unit];

				if(unit.id == _dragUnits[unit].id)
				{
					if(dragZoneUnit.rigidbody2D != null)
					{
						dragZoneUnit.rigidbody2D.drag = dragZoneUnit.originDrag.x;
						dragZoneUnit.rigidbody2D.angularDrag = dragZoneUnit.originDrag.y;
					}
				}
				else
				{
					_dragUnits.Remove(unit);
				}
			}
			_dragUnits.Remove(unit);
		}
	}

	public override void UpdateGimmick (float deltaTime)
	{
		// Units are removed after the loop because the dictionary cannot change during
		// enumeration. Entries for units gone from the stage or with a changed id are dropped
		// without restoring drag.
		_removeUnits.Clear();

		foreach (KeyValuePair<DynamicUnit,DragZoneUnit> item in _dragUnits)
		{
			if(Singleton<StageManager>.Instance.IsContainObj(item.Key))
			{
				DragZoneUnit dragZoneUnit = item.Value;

				if(item.Key.id == dragZoneUnit.id)
				{
					if(dragZoneUnit.rigidbody2D != null)
					{
						dragZoneUnit.rigidbody2D.drag = dragZoneUnit.rigidbody2D.drag + (addDragSpeed * deltaTime);
						dragZoneUnit.rigidbody2D.drag = Mathf.Min(maxDrag, dragZoneUnit.rigidbody2D.drag);

						dragZoneUnit.rigidbody2D.angularDrag = dragZoneUnit.rigidbody2D.angularDrag + (addAngluarDragSpeed * deltaTime);
						dragZoneUnit.rigidbody2D.angularDrag = Mathf.Min(maxAngluarDrag, dragZoneUnit.rigidbody2D.angularDrag);
					}
				}
				else
				{	
					_removeUnits.Add(item.Key);
				}
			}
			else
			{
				_removeUnits.Add(item.Key);
			}
		}

		foreach(DynamicUnit item in _removeUnits)
		{			
			_dragUnits.Remove(item);
		}
	}
}
