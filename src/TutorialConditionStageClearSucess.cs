/*
 * Latches true when StageManager raises its stage-clear-success event. Subscribing in Init and
 * removing in OnDestroy are each skipped when no StageManager exists, so without one the condition
 * stays false.
 */
using UnityEngine;

public class TutorialConditionStageClearSucess : TutorialCondition
{
    private bool sucess;

    public override void Init()
    {
        this.AddEvent();
    }

    public override bool UpdateCondition()
    {
        return this.sucess;
    }

    public void AddEvent()
    {
        if (!Singleton<StageManager>.IsExistInstance())
        {
            return;
        }
        // Removing before adding keeps exactly one registration if AddEvent is called more than
        // once.
        Singleton<StageManager>.Instance.OnStageClearSuccessEvent -= this.OnNotify_StageClear;
        Singleton<StageManager>.Instance.OnStageClearSuccessEvent += this.OnNotify_StageClear;
    }

    public void RemoveEvent()
    {
        if (!Singleton<StageManager>.IsExistInstance())
        {
            return;
        }
        Singleton<StageManager>.Instance.OnStageClearSuccessEvent -= this.OnNotify_StageClear;
    }

    public void OnNotify_StageClear()
    {
        this.sucess = true;
    }

    private void OnDestroy()
    {
        this.RemoveEvent();
    }
}
