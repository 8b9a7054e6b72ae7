/*
 * Met only when every switch index in switchIndexArray is on. The loop stops at the first switch
 * that is off, and an empty array passes at once.
 */
using UnityEngine;

public class TutorialConditionStageSwitch : TutorialCondition
{
    public int[] switchIndexArray;

    public override bool UpdateCondition()
    {
        foreach (int switchIndex in this.switchIndexArray)
        {
            if (!Singleton<StageManager>.Instance.IsOnStageSwitch(switchIndex))
            {
                return false;
            }
        }
        return true;
    }
}
