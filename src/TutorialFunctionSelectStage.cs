/*
 * Stores, as the tutorial's selectable stage, the id of the stageIndex-th stage of themeID, or 0
 * when none matches.
 */
using UnityEngine;
using ProjectA;

public class TutorialFunctionSelectStage : TutorialFunction
{
    public int themeID;
    public int stageIndex;

    protected override void OnUpdateFunction()
    {
        Singleton<TutorialManager>.Instance.TutorialSelectableStageID = FindStageID();
    }

    private int FindStageID()
    {
        // stageIndex counts from 1 over positive ids only; for example, stageArray {0, 105, 0,
        // 106} with stageIndex 2 returns 106.
        if (themeID <= 0 && stageIndex <= 0)
            return 0;

        ThemeData themeData = Singleton<GameDataManager>.Instance.ThemeTable.GetThemeData(themeID);
        if (null == themeData)
            return 0;
        
        int count = 1;
        foreach (int stageId in themeData.stageArray)
        {
            if (0 >= stageId)
                continue;

            if (count == stageIndex)
                return stageId;

            ++count;
        }

        return 0;
    }
}
