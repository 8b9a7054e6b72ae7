/*
 * Turns the soldier tracker's indicators on or off; nothing happens without an assigned tracker.
 */
using UnityEngine;

public class TutorialFunctionSoldierIndicatorEnable : TutorialFunction
{
    public TutorialSoldierTracker soldierTraker;

    public bool indicatorEnable;

    protected override void OnUpdateFunction()
    {
        if (null == soldierTraker)
            return;

        soldierTraker.SetIndicatorEnable(indicatorEnable);
    }
}
