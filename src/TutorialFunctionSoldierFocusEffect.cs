/*
 * Attaches a named UI effect to tutorial soldiers through a soldier tracker, or detaches it. ALL
 * applies to every tracked soldier, while any other type targets the one soldier the tracker finds
 * for it. The prefab is loaded by name from a fixed resource folder, and each soldier gets its own
 * instance.
 */
using System;
using UnityEngine;
using ProjectA;

public class TutorialFunctionSoldierFocusEffect : TutorialFunction
{
    public TutorialSoldierTracker soldierTracker;

    public string effectName;

    public bool attachEffect = true;

    public ETutorialSoldierOtherType soldierType = ETutorialSoldierOtherType.Last;

    protected override void OnUpdateFunction()
    {
        if (null == soldierTracker)
            return;

        switch (soldierType)
        {
            case ETutorialSoldierOtherType.ALL:
                AllEffect();
                break;
            default:
                TargetEffect();
                break;
        }
    }

    public void AllEffect()
    {
        if (0 >= soldierTracker.soldierList.Count)
            return;

        // The prefab is loaded on the first soldier and reused. If the load fails, it is retried
        // for each soldier and nothing is attached.
        GameObject pf = null;

        foreach (TutorialSoldier soldier in soldierTracker.soldierList)
        {
            if (attachEffect)
            {
                if (null == pf)
                {
                    pf = ProjectA.Util.ResourceLoad<GameObject>(ResourceType.Anything
                        , "11.FX/1.Prefabs/4.UI"
                        , effectName);
                }

                if (null != pf)
                {
                    GameObject effect = GameObject.Instantiate(pf) as GameObject;
                    soldier.AttachEffect(effect);
                }
            }
            else
            {
                soldier.DeatchEffect(false);
            }
        }
    }

    public void TargetEffect()
    {
        // A missing soldier or prefab ends the call without attaching anything; detaching needs no
        // prefab.
        TutorialSoldier soldier = soldierTracker.FindSoldier(soldierType);
        if (null == soldier)
            return;

        if (attachEffect)
        {
            GameObject pf = ProjectA.Util.ResourceLoad<GameObject>(ResourceType.Anything
                                , "11.FX/1.Prefabs/4.UI"
                                , effectName);
            if (null != pf)
            {
                GameObject effect = GameObject.Instantiate(pf) as GameObject;
                soldier.AttachEffect(effect);
            }
        }
        else
        {
            soldier.DeatchEffect(false);
        }
    }
}
