/*
 * Adds score to the stage and, when the effect is enabled and score is nonzero, shows a point
 * popup at this object.
 */
using UnityEngine;

public class TriggerFunction_RewardScore : TriggerFunction {

	public int score;

	public bool enableShowScoreEffect = true;


	public override void UseTriggerFunction() {
		if(enableShowScoreEffect && score != 0) {
			Singleton<StageManager>.Instance.AddScore(score);
			Singleton<UIManager>.Instance.CreatePoint(score, this.gameObject);
		} else {
			Singleton<StageManager>.Instance.AddScore(score);
		}

		_isComplete = true;
	}

}
