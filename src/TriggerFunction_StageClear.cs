/*
 * Forces a stage clear with Legend score and marks the trigger done.
 */
using UnityEngine;

public class TriggerFunction_StageClear : TriggerFunction {

	public override void UseTriggerFunction() {
		Singleton<StageManager>.Instance.PlayForceClear(ScoreType.Legend);

		_isComplete = true;
	}

}
