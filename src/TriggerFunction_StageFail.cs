/*
 * Forces a stage failure, then marks the trigger done.
 */
using UnityEngine;

public class TriggerFunction_StageFail : TriggerFunction {

	public override void UseTriggerFunction() {
		Singleton<StageManager>.Instance.PlayForceFail();

		_isComplete = true;
	}

}
