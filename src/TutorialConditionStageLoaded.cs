/*
 * Latches true when StageManager raises OnStageLoaded after Init has subscribed, so a load that
 * finished before Init is not seen. AddEvent and RemoveEvent do nothing without a StageManager.
 * Because AddEvent removes before it adds, only one registration is kept.
 */
using UnityEngine;

public class TutorialConditionStageLoaded : TutorialCondition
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
        Singleton<StageManager>.Instance.OnStageLoaded -= this.OnNotify_StageLoaded;
        Singleton<StageManager>.Instance.OnStageLoaded += this.OnNotify_StageLoaded;
    }

    public void RemoveEvent()
    {
        if (!Singleton<StageManager>.IsExistInstance())
        {
            return;
        }
        Singleton<StageManager>.Instance.OnStageLoaded -= this.OnNotify_StageLoaded;
    }

    public void OnNotify_StageLoaded()
    {
        this.sucess = true;
    }

    private void OnDestroy()
    {
        this.RemoveEvent();
    }
}
