/*
 * Groups child DynamicUnits under one parent unit: Init collects the descendant units, initializes
 * each and registers it with the StageManager, while alpha fades and the dead exit go to children
 * the stage still holds before the group handles itself.
 */
using System;
using UnityEngine;
using ProjectA;

/// <summary>
/// 전용유닛 , 그룹
/// </summary>
[System.Serializable]
public class GroupUnit : DynamicUnit
{
	private GroupProperty 	groupProperty;
    public bool             leaveParentOnChildDie;

	private DynamicUnit[] _childDynamicUnitList = new DynamicUnit[0];
	
	public override EUnitType GetUnitType()		{ return (EUnitType.GroupUnit); }
	
	public override void UpdateObj(float deltaTime)
	{
		base.UpdateObj(deltaTime);
	}
	
	public GroupProperty GetGroupProperty()
	{
		return groupProperty;
	}
	
	public new void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public override void Init()
	{
		if( _init )
			return;

        base.Init();
	
		_init = true;
	
		DynamicUnit[] tempDynamicUnitList = this.GetComponentsInChildren<DynamicUnit>(true);

		// Index 0 is skipped as the group's own component, which GetComponentsInChildren lists
		// first; inactive children are included.
		_childDynamicUnitList = new DynamicUnit[tempDynamicUnitList.Length - 1];
		
		for( int i = 1; i < tempDynamicUnitList.Length; i++ )
        {
            // The leave-parent flag is passed on only when set, so otherwise children keep their
            // own value.
            if (leaveParentOnChildDie)
                tempDynamicUnitList[i].SetLeaveParent(leaveParentOnChildDie);

			_childDynamicUnitList[i - 1] = tempDynamicUnitList[i];
        }

		for( int i = 0; i < _childDynamicUnitList.Length; i++ )
		{
			_childDynamicUnitList[i].Init();

			// In castle-defense stages, inactive children are switched on before registration.
			if( Singleton<StageManager>.Instance.stageMode == StageMode.CastleDefense )
			{
				if( !_childDynamicUnitList[i].gameObject.activeSelf )
					_childDynamicUnitList[i].gameObject.SetActive( true );
			}

			Singleton<StageManager>.Instance.AddObj(_childDynamicUnitList[i]);
		}
	}

	public DynamicUnit[] GetChildDynamicUnits()
	{
		return _childDynamicUnitList;
	}

	public override void AlphaProcess( float duration, AnimationCurve alphaCurve, bool activeSelf )
	{
		if( activeSelf )
        {
            if( !gameObject.activeInHierarchy )
                gameObject.SetActive( true );

			SetVisibleUnit( true, true );
        }

		// Children fade only when the group ends up active; the group's own fade gets the inverted
		// flag.
		if( gameObject.activeInHierarchy )
		{
			for( int i = 0; i < _childDynamicUnitList.Length; i++ )
			{
				if( Singleton<StageManager>.Instance.IsContainObj( _childDynamicUnitList[i] ) )
					_childDynamicUnitList[i].AlphaProcess( duration, alphaCurve, activeSelf );
			}

			StartCoroutine( _AlphaProcess( duration, alphaCurve, !activeSelf ) );
		}
	}

	public override void Dead_Exit()
	{
		// Only children the stage still holds get the dead exit.
		for( int i = 0; i < _childDynamicUnitList.Length; i++ )
		{
			if( Singleton<StageManager>.Instance.IsContainObj( _childDynamicUnitList[i] ) )
				_childDynamicUnitList[i].Dead_Exit();
		}

		base.Dead_Exit();
	}
}
