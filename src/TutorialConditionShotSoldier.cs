/*
 * Waits for the stage's soldier launcher to fire, then records the shot soldier and attaches a
 * star effect prefab to it. Init finds the launcher by scene path and subscribes, and OnDestroy
 * unsubscribes from the same cached launcher. The attached star is the clone that
 * TutorialFunctionCameraZoom later searches for by name.
 */
using System;
using UnityEngine;

public class TutorialConditionShotSoldier : TutorialCondition
{
    private bool _sucess;

    public GameObject soldier;

    private SoldierLauncher _soldierLauncher;

    public override void Init()
    {
        this._soldierLauncher = GameObject.Find("Stage/StageDeviceRoot/PF_SoldierLauncher").GetComponent<SoldierLauncher>();
        if (this._soldierLauncher)
        {
            this._soldierLauncher.OnShotSoldierListener += this.OnNotify_SoldierShot;
        }
    }

    public override bool UpdateCondition()
    {
        return this._sucess;
    }

    public void OnNotify_SoldierShot(GameObject playerObject)
    {
        this._sucess = true;
        this.soldier = playerObject;
        GameObject original = ProjectA.Util.ResourceLoad<GameObject>(ProjectA.ResourceType.Anything, "11.FX/1.Prefabs/4.UI", "FX_Prefab_UI_ScenarioStar");
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(original);
        // The effect is parented to the soldier with zero local offset and unit scale, so it
        // follows the soldier and sits at its origin.
        gameObject.transform.SetParent(this.soldier.transform);
        gameObject.transform.localScale = Vector3.one;
        gameObject.transform.localPosition = Vector3.zero;
    }

    private void OnDestroy()
    {
        if (this._soldierLauncher)
        {
            this._soldierLauncher.OnShotSoldierListener -= this.OnNotify_SoldierShot;
        }
    }
}
