/*
 * Sets up an enemy unit: in castle-defense stages it switches to the second dynamic-unit layer,
 * runs the base setup, and links the stage-wide unit and enemy buff lists to its own, once per
 * instance.
 */
using System;
using ProjectA;

/// <summary>
/// 적
/// </summary>
[System.Serializable]
public class Enemy : DynamicUnit
{
	public override EUnitType GetUnitType()		{ return (EUnitType.Enemy); }
	
	public override void UpdateObj(float deltaTime)
	{
		base.UpdateObj(deltaTime);
	}
	
	public override void Init()
	{
		if( _init )
			return;

		// 포트리스에서는 성 위에서 돌아다니는 적은 DU 1층에서 나온다
		if( Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense )
			this.useLayer_DynamicUnit2 = true;

		base.Init();

		if( gameObject.activeInHierarchy )
			OnEnable();
		
		_unitBuffList.AddLinkedBuffList(Singleton<StageManager>.Instance.GetAllUnitBuffList());
		_unitBuffList.AddLinkedBuffList(Singleton<StageManager>.Instance.GetAllEnemyBuffList());
		
		_init = true;
	}
}
