/*
 * Overrides a unit's Rigidbody2D settings and its collider's shared physics material while the
 * unit is inside the zone, and restores them on leave unless noRestore is set. Backups are stored
 * per unit in a dictionary. A shared material is one asset used by several colliders. So the
 * backed-up bounciness and friction come from another tracked unit with the same material when
 * there is one, and the material is restored only once no other tracked unit still uses it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds either the values to apply or a unit's backed-up values; bounciness and friction belong to
/// the collider's shared material.
/// </summary>
[System.Serializable]
public class Rigidbody2DChange
{
	public float mass;
	public float linearDrag;
	public float angularDrag;
	public float gravityScale;
	public bool fixedAngle;
	public bool isKinematic;

	public float bounciness;
	public float friction;
}

[System.Serializable]
public class Rigidbody2DChangerProperty : GimmickProperty 
{
	//진입 시 변할 값 넣는 곳.
	public Rigidbody2DChange rigidbody2DChange;

	//onEnter 시점에서 일어나는 각종 변화를 되돌리지 않을 지 여부.
	public bool noRestore = false;

	public Dictionary<DynamicUnit,Rigidbody2DChange> _rigidbody2DChangerUnits = new Dictionary<DynamicUnit, Rigidbody2DChange>();
	
	public override void EnterGimmick (DynamicUnit unit)
	{
		if(!EnterUnitCheck(unit))
		{
			return;
		}

		Rigidbody2D rig = unit.GetComponent<Rigidbody2D>();

		if(rig == null)
			return;

		Collider2D col = unit.GetComponentInChildren<Collider2D>();

		if(col == null)
			return;

		// Units without a Rigidbody2D, a child Collider2D or a shared material are left untouched
		// and get no backup.
		if(col.sharedMaterial == null)
			return;

		if(!noRestore)
		{
			Rigidbody2DChange backup = new Rigidbody2DChange();
			backup.mass = rig.mass;
			backup.linearDrag = rig.drag;
			backup.angularDrag = rig.angularDrag;
			backup.gravityScale = rig.gravityScale;
			backup.fixedAngle = rig.fixedAngle;
			backup.isKinematic = rig.isKinematic;
			// If another tracked unit shares this material, the material has already been
			// overwritten, so that unit's earlier backup supplies the original values.
			Rigidbody2DChange shared = FindSharedMaterialBackup(unit, col.sharedMaterial);
			backup.bounciness = shared != null ? shared.bounciness : col.sharedMaterial.bounciness;
			backup.friction = shared != null ? shared.friction : col.sharedMaterial.friction;
			
			// An existing backup is kept if the unit is already tracked, for example on a second
			// enter without a leave.
			if(!_rigidbody2DChangerUnits.ContainsKey(unit))
				_rigidbody2DChangerUnits.Add(unit, backup);
		}

		//물리량 변화 시작.
		rig.mass = rigidbody2DChange.mass;
		rig.drag = rigidbody2DChange.linearDrag;
		rig.angularDrag = rigidbody2DChange.angularDrag;
		rig.gravityScale = rigidbody2DChange.gravityScale;
		rig.fixedAngle = rigidbody2DChange.fixedAngle;
		rig.isKinematic = rigidbody2DChange.isKinematic;

		col.sharedMaterial.bounciness = rigidbody2DChange.bounciness;
		col.sharedMaterial.friction = rigidbody2DChange.friction;

		//collider2D의 값은 초기화가 되는 거 같음.
		col.enabled = false;
		col.enabled = true;
	}
	
	public override void LeaveGimmick (DynamicUnit unit)
	{
		// A unit that fails the check on leave keeps its changed values and its backup entry.
		if(!EnterUnitCheck(unit))
		{
			return;
		}

		if(!noRestore)
		{
			Rigidbody2DChange backup;
			
			if(_rigidbody2DChangerUnits.TryGetValue(unit, out backup))
			{
				Rigidbody2D rig = unit.GetComponent<Rigidbody2D>();
				if(rig != null)
				{
					rig.mass = backup.mass;
					rig.drag = backup.linearDrag;
					rig.angularDrag = backup.angularDrag;
					rig.gravityScale = backup.gravityScale;
					rig.fixedAngle = backup.fixedAngle;
					rig.isKinematic = backup.isKinematic;
				}
				
				Collider2D col = unit.GetComponentInChildren<Collider2D>();
				if(col != null)
				{
					// A material still used by another tracked unit keeps the zone values until
					// that unit leaves too.
					if(col.sharedMaterial != null && FindSharedMaterialBackup(unit, col.sharedMaterial) == null)
					{
						col.sharedMaterial.bounciness = backup.bounciness;
						col.sharedMaterial.friction = backup.friction;
					}
					
					col.enabled = false;
					col.enabled = true;
				}
				
				_rigidbody2DChangerUnits.Remove(unit);
			}
		}
	}

	private Rigidbody2DChange FindSharedMaterialBackup(DynamicUnit unit, PhysicsMaterial2D material)
	{
		foreach(KeyValuePair<DynamicUnit, Rigidbody2DChange> pair in _rigidbody2DChangerUnits)
		{
			if(pair.Key == null || pair.Key == unit)
				continue;
			Collider2D other = pair.Key.GetComponentInChildren<Collider2D>();
			if(other != null && other.sharedMaterial == material)
				return pair.Value;
		}
		return null;
	}
}
