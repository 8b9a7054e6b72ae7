/*
 * Tracks launched soldiers for the stage and adds a power-gauge effect and a UI gauge pin to each
 * one. LoadObject must run first to load both prefabs and find the UI anchor. A shot creates a
 * StageSoldier only while the flag set by SetIndicatorReserve is true. A changed power, while the
 * indicator is on, detaches every tracked soldier's effects without forcing.
 */
using UnityEngine;

using ProjectA;

public class StageSoldierTracker : TutorialSoldierTracker
{
    private GameObject unitPowerGauge = null;
    private GameObject uiPowerGaugePin = null;
    private Transform _gaugeFxDummy;
    public void LoadObject()
    {
        unitPowerGauge = ProjectA.Util.ResourceLoad<GameObject>(ProjectA.ResourceType.Anything, string.Format("{0}/2.Unit", "11.FX/1.Prefabs"), "FX_Prefab_Unit_PowerGauge");
        uiPowerGaugePin = ProjectA.Util.ResourceLoad<GameObject>(ProjectA.ResourceType.Anything, "11.FX/1.Prefabs/4.UI", "FX_Prefab_UI_PowerGaugePin");
        var pg3 = Singleton<UIManager>.Instance.GetUI<UI_PowerGauge3>("PowerGauge3");
        if (pg3 != null)
        {
            _gaugeFxDummy = pg3.launchFxDummy;
        }
    }

    public override void OnNotify_SoldierShot(GameObject playerObject)
    {        
        if (_indicatorReverse == true)
        {
            StageSoldier newSoldier = new StageSoldier();
            newSoldier.Init(playerObject);
            newSoldier.destroyEvent += OnNotify_DestorySoldier;
            // The flag is cleared so that each arming yields at most one tracked soldier.
            _indicatorReverse = false;

            GameObject go = Instantiate(unitPowerGauge) as GameObject;
            newSoldier.AttachEffect(go);
            GameObject go2 = Instantiate(uiPowerGaugePin) as GameObject;
            newSoldier.AttachGaugeEffect(_gaugeFxDummy, go2);
            
            soldierList.Add(newSoldier);

        }
    }

    public override void OnNotify_ChangePower(float newPower)
    {
        // Skips all work when the indicator is off or the power value is unchanged.
        if (_indicatorEnable == false || _power == newPower)
            return;

        base.OnNotify_ChangePower(newPower);

        for (int i = 0; i < soldierList.Count; ++i)
        {
            // The cast relies on the list holding StageSoldier entries, as OnNotify_SoldierShot
            // adds them.
            soldierList[i].DeatchEffect(false);
            ((StageSoldier)soldierList[i]).DeatchGaugeEffect(false);
        }
    }

    public void SetIndicatorReserve(bool value)
    {
        _indicatorReverse = value;
    }


    void OnDestroy()
    {
        base.OnDestroy();
    }
}
