/*
 * Ends the custom soldier shot on the launcher at a fixed scene path and unsubscribes the
 * manager's arrow handler that the route-guide step added.
 */
using UnityEngine;
using ProjectA;

public class TutorialFunctionEndRouteGuide : TutorialFunction
{
    protected override void OnUpdateFunction()
    {
        SoldierLauncher soldierLauncher = GameObject.Find("Stage/StageDeviceRoot/PF_SoldierLauncher").GetComponent<SoldierLauncher>();

        soldierLauncher.EndCustomSoldierShot();

        soldierLauncher.customSoldierLaunchedEvent -= Singleton<TutorialManager>.Instance.AddArrowSoldier;
    }
}
