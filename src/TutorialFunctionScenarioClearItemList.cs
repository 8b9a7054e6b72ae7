/*
 * Clears the scenario item list held by the net data manager.
 */
using UnityEngine;
using ProjectA;

public class TutorialFunctionScenarioClearItemList : TutorialFunction
{
    protected override void OnUpdateFunction()
    {
        Singleton<NetDataManager>.Instance.Scenario.ClearItemList();
    }
}
