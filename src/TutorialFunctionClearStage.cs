/*
 * Forces the stage to clear at once with the Legend score type.
 */
using UnityEngine;

public class TutorialFunctionClearStage : TutorialFunction
{
    protected override void OnUpdateFunction()
    {
        Singleton<StageManager>.Instance.PlayForceClear(ScoreType.Legend, false);
    }
}
