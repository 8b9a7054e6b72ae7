/*
 * Deletes from the stage any unit that enters and passes the entry check, except units on layer
 * 10.
 */
using UnityEngine;

[System.Serializable]
public class RemoveZoneProperty : GimmickProperty 
{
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
		
		Singleton<StageManager>.Instance.DelObj(unit);
	}

	public override void LeaveGimmick(DynamicUnit unit)
	{
	}
}
