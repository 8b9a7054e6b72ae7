/*
 * Unlocks the active-item icon taught on the current stage. The stage's order id is compared with
 * the per-item tutorial stage numbers from the scenario constants, in the order nuclear bomb,
 * radar, medikit. Only the first match has its icon unlocked and its held count shown.
 */
using UnityEngine;
using ProjectA;

public class TutorialFunctionItemActiveUnlock : TutorialFunction
{
    protected override void OnUpdateFunction()
    {
        UI_ItemActive ui = Singleton<UIManager>.Instance.GetUI<UI_ItemActive>("ItemActive");
        if (null == ui)
            return;

        // ETutorialItemType indexes both the constants array and itemActiveInfos, so both must
        // share that order. For example, if orderId is 12 and only the radar entry is 12, just the
        // radar icon unlocks.
        if (Singleton<StageManager>.Instance.currentStageData.orderId == Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.ItemTutorialStageOrderNumber[(int)ETutorialItemType.NuclearBomb])
        {
            // A missing info entry or icon is skipped without error.
            if (ui.itemActiveInfos[(int)ETutorialItemType.NuclearBomb] != null && ui.itemActiveInfos[(int)ETutorialItemType.NuclearBomb].uiIcon != null)
            {
                ui.itemActiveInfos[(int)ETutorialItemType.NuclearBomb].uiIcon.SetLock(false);
                ui.itemActiveInfos[(int)ETutorialItemType.NuclearBomb].uiIcon.SetHaveCount(true, ui.itemActiveInfos[(int)ETutorialItemType.NuclearBomb].count);
            }
        }
        else if (Singleton<StageManager>.Instance.currentStageData.orderId == Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.ItemTutorialStageOrderNumber[(int)ETutorialItemType.Radar])
        {
            if (ui.itemActiveInfos[(int)ETutorialItemType.Radar] != null && ui.itemActiveInfos[(int)ETutorialItemType.Radar].uiIcon != null)
            {
                ui.itemActiveInfos[(int)ETutorialItemType.Radar].uiIcon.SetLock(false);
                ui.itemActiveInfos[(int)ETutorialItemType.Radar].uiIcon.SetHaveCount(true, ui.itemActiveInfos[(int)ETutorialItemType.Radar].count);
            }
        }
        else if (Singleton<StageManager>.Instance.currentStageData.orderId == Singleton<GameDataManager>.Instance.GameConstant.constantData.Scenario.ItemTutorialStageOrderNumber[(int)ETutorialItemType.Medikit])
        {
            if (ui.itemActiveInfos[(int)ETutorialItemType.Medikit] != null && ui.itemActiveInfos[(int)ETutorialItemType.Medikit].uiIcon != null)
            {
                ui.itemActiveInfos[(int)ETutorialItemType.Medikit].uiIcon.SetLock(false);
                ui.itemActiveInfos[(int)ETutorialItemType.Medikit].uiIcon.SetHaveCount(true, ui.itemActiveInfos[(int)ETutorialItemType.Medikit].count);
            }
        }
    }
}
