/*
 * Deletes from the stage every arrow-guide soldier that TutorialManager tracks, then clears that
 * list so the same players are not deleted a second time.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialFunctionClearRouteGuide : TutorialFunction
{
    protected override void OnUpdateFunction()
    {
        List<Player> arrowSoldierList = Singleton<TutorialManager>.Instance.GetArrowSoldierList();
        foreach (Player target in arrowSoldierList)
        {
            Singleton<StageManager>.Instance.DelObj(target);
        }
        Singleton<TutorialManager>.Instance.ClearArrowSoldierList();
    }
}
