/*
 * Tracks StageManager phase changes and is met while the last reported phase equals phase. The
 * flag is reassigned on each OnPhaseChanged event, so moving on to another phase before the check
 * makes it false again. A phase that is already current at Init is not seen.
 */
using UnityEngine;

public class TutorialConditionStagePhase : TutorialCondition
{
    public StagePhase phase;

    private bool _sucess;

    public override void Init()
    {
        this.AddEvent();
    }

    public override bool UpdateCondition()
    {
        return this._sucess;
    }

    public void OnNotify_StagePhase(StagePhase newPhase)
    {
        this._sucess = (this.phase == newPhase);
    }

    public void AddEvent()
    {
        if (!Singleton<StageManager>.IsExistInstance())
        {
            return;
        }
        Singleton<StageManager>.Instance.OnPhaseChanged -= this.OnNotify_StagePhase;
        Singleton<StageManager>.Instance.OnPhaseChanged += this.OnNotify_StagePhase;
    }

    public void RemoveEvent()
    {
        if (!Singleton<StageManager>.IsExistInstance())
        {
            return;
        }
        Singleton<StageManager>.Instance.OnPhaseChanged -= this.OnNotify_StagePhase;
    }

    private void OnDestroy()
    {
        this.RemoveEvent();
    }
}
