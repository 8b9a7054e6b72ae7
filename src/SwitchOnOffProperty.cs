/*
 * Sets one list of stage switches when a qualifying unit enters and another list when it leaves.
 * Both directions use the entry check, and switches are applied in array order.
 */
using UnityEngine;

[System.Serializable]
public class StageSwitchOnOff
{
	/// <summary>
	/// The switch number and the state it is set to.
	/// </summary>
	public int stageSwitchNum;
	public bool onOff;
}

[System.Serializable]
public class SwitchOnOffProperty : GimmickProperty 
{	
	public StageSwitchOnOff[] enterStageSwitchs;
	public StageSwitchOnOff[] leaveStageSwitchs;
	
	public override void EnterGimmick (DynamicUnit unit)
	{
		if(!EnterUnitCheck(unit))
		{
			return;
		}

		for (int i = 0; i < enterStageSwitchs.Length; i++) 
		{
			Singleton<StageManager>.Instance.SetStageSwitch(enterStageSwitchs[i].stageSwitchNum, enterStageSwitchs[i].onOff);
		}
	}
	
	public override void LeaveGimmick (DynamicUnit unit)
	{
		if(!EnterUnitCheck(unit))
		{
			return;
		}

		for (int i = 0; i < leaveStageSwitchs.Length; i++) 
		{
			Singleton<StageManager>.Instance.SetStageSwitch(leaveStageSwitchs[i].stageSwitchNum, leaveStageSwitchs[i].onOff);
		}
	}
}
