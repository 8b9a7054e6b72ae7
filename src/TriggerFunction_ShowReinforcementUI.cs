/*
 * Marks the reinforcement UI as ready when no reinforcement is set yet; the test flag skips the
 * check on how many times the stage was attempted.
 */
using UnityEngine;

public class TriggerFunction_ShowReinforcementUI : TriggerFunction {

	public override void UseTriggerFunction() {

		if(Singleton<StageManager>.Instance.GetReinforcementType() == ReinforcementType.None) {
			if(!Singleton<PlayDataManager>.Instance.startUnityTest) {
				// E.g. with a minimum of 3, the third attempt qualifies.
				if(Singleton<StageManager>.Instance.currentStageChallengeCount >= Singleton<StageManager>.Instance.minChallengeCountForBonusSoldier) {
					Singleton<StageManager>.Instance.SetReinforcementType(ReinforcementType.ReadyReinforcementUI);
				}
			} else {
				Singleton<StageManager>.Instance.SetReinforcementType(ReinforcementType.ReadyReinforcementUI);
			}
		}

		_isComplete = true;
	}

}
