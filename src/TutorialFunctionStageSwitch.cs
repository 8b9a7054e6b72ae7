/*
 * Sets each listed stage switch on or off through the stage manager, in array order, skipping null
 * entries. A later entry for the same index wins.
 */
using System;
using UnityEngine;
using ProjectA;

public class TutorialFunctionStageSwitch : TutorialFunction
{
    [Serializable]
    public class StageSwitchFunc
    {
        public int switchIdx;
        public bool onOff;
    }

    public StageSwitchFunc[] switchArray;

    protected override void OnUpdateFunction()
    {
        ProcessStageSwitch();
    }

    public void ProcessStageSwitch()
    {
        for (int i = 0; i < switchArray.Length;++i )
        {
            if (null == switchArray[i])
                continue;
            Singleton<StageManager>.Instance.SetStageSwitch(switchArray[i].switchIdx, switchArray[i].onOff);
        }
    }
}
