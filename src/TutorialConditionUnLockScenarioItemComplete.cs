/*
 * Latches true when the stage-enter UI signals that an unlock has completed. AddEvent and
 * RemoveEvent both look up the StageEnter UI at call time. Each does nothing if the UI manager or
 * that screen is missing, so a screen that is absent at Init leaves the condition unmet.
 */
using UnityEngine;

public class TutorialConditionUnLockScenarioItemComplete : TutorialCondition
{
    public bool _sucess;

    public override void Init()
    {
        this.AddEvent();
    }

    public override bool UpdateCondition()
    {
        return this._sucess;
    }

    public void OnNotify_UnLockedComplete()
    {
        this._sucess = true;
    }

    private void OnDestroy()
    {
        this.RemoveEvent();
    }

    private void AddEvent()
    {
        if (!Singleton<UIManager>.IsExistInstance())
        {
            return;
        }
        UI_StageEnter uI_StageEnter = Singleton<UIManager>.Instance.GetUI<UI_StageEnter>("StageEnter");
        if (null == uI_StageEnter)
        {
            return;
        }
        // There is no remove before this add, so AddEvent must run only once per instance, as Init
        // does.
        uI_StageEnter.unlockedCompleteListenter += this.OnNotify_UnLockedComplete;
    }

    private void RemoveEvent()
    {
        if (!Singleton<UIManager>.IsExistInstance())
        {
            return;
        }
        UI_StageEnter uI_StageEnter = Singleton<UIManager>.Instance.GetUI<UI_StageEnter>("StageEnter");
        if (null == uI_StageEnter)
        {
            return;
        }
        uI_StageEnter.unlockedCompleteListenter -= this.OnNotify_UnLockedComplete;
    }
}
