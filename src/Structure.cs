/*
 * A dynamic unit with an optional gimmick that follows its life cycle: visibility turns the
 * gimmick on or off, each update advances it, and collision and trigger enter and leave events
 * reach it after the base handling. In CastleDefense stages the structure can also take defense
 * unit data.
 */
using UnityEngine;

[System.Serializable]
public class Structure : DynamicUnit 
{	
	private DefUnitData _defUnitData;
	public GimmickProperty gimmickProperty;
	
	public override EUnitType GetUnitType() { return EUnitType.Structure; }

	public GimmickProperty GetGimmickProperty() {return gimmickProperty; }	

	public override void SetVisibleUnit(bool visible, bool activation = true)
	{
		base.SetVisibleUnit(visible, activation);

		GimmickProperty gimmick = GetGimmickProperty();
		if(null != gimmick)	gimmick.EnableGimmick(visible);
	}

	public override void UpdateObj(float deltaTime)
	{
		base.UpdateObj(deltaTime);
		
		if(gimmickProperty)
		gimmickProperty.UpdateGimmick(deltaTime);
	}		
	
	public override void CollsionEnter2D(DynamicUnit collisionUnit, Collision2DInfo collision2DInfo)
	{
		base.CollsionEnter2D(collisionUnit, collision2DInfo);
		
		if(null != gimmickProperty)
			gimmickProperty.EnterGimmick(collisionUnit);		
	}
		
	public override void TriggerEnter2D(DynamicUnit collisionUnit, Collider2D collider)
	{
		base.TriggerEnter2D(collisionUnit, collider);

		if(null != gimmickProperty)
			gimmickProperty.EnterGimmick(collisionUnit);
	}

	public override void CollsionLeave2D(DynamicUnit collisionUnit, Collision2DInfo collision2DInfo)
	{
		base.CollsionLeave2D(collisionUnit, collision2DInfo);
		
		if(null != gimmickProperty)
			gimmickProperty.LeaveGimmick(collisionUnit);
	}

    public override void TriggerLeave2D(DynamicUnit collisionUnit, Collider2D collider)
    {
		base.TriggerLeave2D(collisionUnit, collider);

		if(null != gimmickProperty)
			gimmickProperty.LeaveGimmick(collisionUnit);
	}

	public override void Init()
	{	
		// Runs once; the gimmick is handed this structure only after the base setup.
		if(_init) return;
		
		base.Init();

		if(gimmickProperty)
		gimmickProperty.Init(this);

		_init = true;
	}
	
	/// <summary>
	/// Ignored outside CastleDefense mode; there the data is stored, and a Gate links the stage's
	/// gate buff list into this unit's buffs.
	/// </summary>
	public void SetDefUnitData(DefUnitData defUnitData)
	{
		if(Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense)
		{
			_defUnitData = defUnitData;
		
			if(null != _defUnitData
				&& _defUnitData.unitType == DefUnitType.Gate)
			{
				_unitBuffList.AddLinkedBuffList(Singleton<StageManager>.Instance.GetDefGateBuffList());
			}
		}
	}
}
