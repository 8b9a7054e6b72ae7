/*
 * Score settlement screen that closes under its own UI name.
 */
using UnityEngine;

public class UI_ScoreChallengeCalculationRuby : UI_ScoreChallengeCalculation {

    public override void OnClickCancel()
    {
        Singleton<UIManager>.Instance.DestroyUI("ScoreChallengeCalculationRuby");
    }

}
