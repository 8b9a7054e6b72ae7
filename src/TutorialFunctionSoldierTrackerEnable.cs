/*
 * Turns the soldier tracker on or off; nothing happens without an assigned tracker.
 */
using UnityEngine;

public class TutorialFunctionSoldierTrackerEnable : TutorialFunction
{
    public TutorialSoldierTracker soldierTraker;

    public bool trakerEnable = true;

    protected override void OnUpdateFunction()
    {
        if (null == soldierTraker)
            return;

        soldierTraker.SetTrakerEnable(trakerEnable);
    }
}
