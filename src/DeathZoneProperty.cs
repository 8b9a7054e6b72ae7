/*
 * Kills each qualifying unit that enters the zone and optionally plays an effect. For falling-type
 * deaths it also slows the body by raising its Rigidbody2D drag. Entry adds a fixed starting drag
 * and records the pre-entry values in a DragZoneUnit keyed by unit. UpdateGimmick then raises drag
 * every frame up to a cap, and LeaveGimmick restores the recorded values and forgets the unit. The
 * update drops entries whose unit left the stage or whose id changed since entry, without
 * restoring them.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DeathZoneProperty : GimmickProperty 
{
	public bool uiFx;
	public string deathZoneFxName;
	public Vector3 deathZoneFxPos;
	/// <summary>
	/// Created in Init only when an effect name is set; while null, no effect is played.
	/// </summary>
	FxInfo deathZoneFx = null;

	public EDeadStateType deadStateType = EDeadStateType.Drop;

    public float scoreAmp = 1.0f; 

	Dictionary<DynamicUnit,DragZoneUnit> _dragUnits = new Dictionary<DynamicUnit, DragZoneUnit>();
	List<DynamicUnit> _removeUnits = new List<DynamicUnit>();
	/// <summary>
	/// Example with these values: a body entering with drag 0 gets 22, reaches 102 after one second
	/// at 80 per second, and hits the 3000 cap after about 37 seconds.
	/// </summary>
	float initDrag = 22;
	float addDragSpeed = 80f;
	float maxDrag = 3000;
	float initAngluarDrag = 0.05f;
	float addAngluarDragSpeed = 80f;
	float maxAngluarDrag = 3000;

    public override void Init(UnitBase unitBase)
	{
		base.Init (unitBase);

		if(!string.IsNullOrEmpty(deathZoneFxName))
		{
			deathZoneFx = new FxInfo(deathZoneFxName);
			deathZoneFx.GetID();
		}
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

        // A non-positive multiplier is replaced by 1 in the field itself, so the correction also
        // holds for later entries.
        if (scoreAmp <= 0)
            scoreAmp = 1.0f;

        unit.ForceDead(deadStateType, scoreAmp);

		if(deathZoneFx != null)
		{
			Vector3 pos = Vector3.zero;

			if(uiFx)
			{
				Camera uiCam = NGUITools.FindCameraForLayer(5);
				// Maps the world point through the game camera's viewport into the world space of
				// the camera drawing layer 5, so the effect shows at the same screen spot; z is
				// then flattened to 0.
				pos = uiCam.ViewportToWorldPoint(Singleton<CameraManager>.Instance.GetGameCamera().WorldToViewportPoint(transform.TransformPoint(deathZoneFxPos)));
				pos.z = 0;
			}
			else
			{
				pos = transform.TransformPoint(deathZoneFxPos);
			}

			Singleton<FxManager>.Instance.PlayFx(deathZoneFx, pos, Quaternion.identity);
		}
		
		if(deadStateType == EDeadStateType.Drop || deadStateType == EDeadStateType.DropWater || deadStateType == EDeadStateType.Lava)
		{
			Rigidbody2D rigidbody = unit.gameObject.GetComponent<Rigidbody2D>();

			if(rigidbody != null)
			{
				// Captured before the initial drag is added, so a later restore returns the
				// pre-zone values.
				Vector2 originDrag = new Vector2(unit.gameObject.GetComponent<Rigidbody2D>().drag, unit.gameObject.GetComponent<Rigidbody2D>().angularDrag);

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
        if (_removeUnits.Count > 0)
        {
            _removeUnits.Clear();
        }

		if(_dragUnits.Count > 0)
		{
			// Units to drop are gathered here and removed after the loop, because a Dictionary
			// cannot be changed while it is being enumerated.
			foreach (KeyValuePair<DynamicUnit,DragZoneUnit> item in _dragUnits)
			{
				if(Singleton<StageManager>.Instance.IsContainObj(item.Key))
				{
					if(item.Value.id == item.Key.id)
					{
						if(item.Value.rigidbody2D != null)
						{
							Rigidbody2D rigidbody2D = item.Value.rigidbody2D;
							rigidbody2D.drag = rigidbody2D.drag + (addDragSpeed * deltaTime);
							rigidbody2D.drag = Mathf.Min(maxDrag, rigidbody2D.drag);

							rigidbody2D.angularDrag = rigidbody2D.angularDrag + (addAngluarDragSpeed * deltaTime);
							rigidbody2D.angularDrag = Mathf.Min(maxAngluarDrag, rigidbody2D.angularDrag);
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
		}

		for(int i=0; i<_removeUnits.Count; i++)
		{
			_dragUnits.Remove(_removeUnits[i]);
		}

	}
}

public class DragZoneUnit
{
	public int id;
	public Vector2 originDrag;
	public Rigidbody2D rigidbody2D;

	public DragZoneUnit(int id,  Vector2 originDrag, Rigidbody2D rigidbody2D)
	{
		this.id = id;
		this.originDrag = originDrag;
		this.rigidbody2D = rigidbody2D;
	}
}
