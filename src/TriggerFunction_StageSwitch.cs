/*
 * Sets stage switch switchNumber to settingValue, then marks the trigger done.
 */
using UnityEngine;

public class TriggerFunction_StageSwitch : TriggerFunction {

	public int switchNumber;
	public bool settingValue;


	public override void UseTriggerFunction() {
		Singleton<StageManager>.Instance.SetStageSwitch(switchNumber ,settingValue);

		_isComplete = true;
	}
}
