/*
 * Alternates between two stage switch settings and owner actions on each qualifying entry,
 * starting from startToggle, until the repeat count runs out.
 */
using UnityEngine;

[System.Serializable]
public class ToggleZoneFunc
{
	public int stageSwitch;
	public bool onOff;
	public string action;
}

[System.Serializable]
public class ToggleZoneProperty : GimmickProperty 
{	
	public bool startToggle;

	//반복횟수
	public int repeat;
	
	public ToggleZoneFunc toggleOn;
	public ToggleZoneFunc toggleOff;

	bool _toggle = false;
	bool _complete = false;
	
	public override void EnterGimmick (DynamicUnit unit)
	{
		if(!EnterUnitCheck(unit))
		{
			return;
		}

		if(_complete)
		{
			return;
		}

		if(_toggle)
		{
			// When _toggle is true, toggleOn is applied; ToggleProcess then flips the flag for the
			// next entry.
			ToggleProcess((DynamicUnit)_unitBase, toggleOn);
		}
		else
		{
			ToggleProcess((DynamicUnit)_unitBase, toggleOff);
		}
	}

	public void ToggleProcess(DynamicUnit dynamicUnit, ToggleZoneFunc toggleZoneFunc)
	{
		Singleton<StageManager>.Instance.SetStageSwitch(toggleZoneFunc.stageSwitch, toggleZoneFunc.onOff);
		if(dynamicUnit != null)
			dynamicUnit.PlayAction(toggleZoneFunc.action);
		
		_toggle = !_toggle;
		
		//-1일 경우 무한 반복을 의미합니다.
		if(repeat == -1)
		{
			return;
		}
		
		// Example: repeat 2 allows two toggles; repeat 0 still allows one, since it drops to -1
		// and only then completes.
		repeat -= 1;
		
		if(repeat <= 0)
			_complete = true;
	}

	public override void Init (UnitBase unitBase)
	{
		base.Init (unitBase);
		_toggle = startToggle;
	}
}
