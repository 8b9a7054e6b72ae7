/*
 * Starts a custom soldier shot on the launcher at a fixed scene path, using the given power, guide
 * prefab and generation time. Each launched soldier is routed to the manager's arrow handler.
 */
using UnityEngine;
using ProjectA;

public class TutorialFunctionRouteGuide : TutorialFunction
{
    public GameObject prefabGuide;
    public float power;
    public float generateTime = 1.0f;

    protected override void OnUpdateFunction()
    {
        SoldierLauncher soldierLauncher = GameObject.Find("Stage/StageDeviceRoot/PF_SoldierLauncher").GetComponent<SoldierLauncher>();

        soldierLauncher.BeginCustomSoldierShot(power,
            prefabGuide,
            generateTime);

        // Removing before adding keeps a single subscription even if this step runs twice.
        soldierLauncher.customSoldierLaunchedEvent -= Singleton<TutorialManager>.Instance.AddArrowSoldier;
        soldierLauncher.customSoldierLaunchedEvent += Singleton<TutorialManager>.Instance.AddArrowSoldier;
    }
}
