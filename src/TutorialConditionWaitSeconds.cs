/*
 * Passes once `second` seconds of real time have passed since Init. While the pause menu is open,
 * the start time is pushed forward by each frame's unscaled delta, so paused time does not count.
 * A stopped tutorial holds the condition false.
 */
using UnityEngine;

public class TutorialConditionWaitSeconds : TutorialCondition
{
    public float second;

    private bool _complete;

    private float _startTime;

    public override void Init()
    {
        base.Init();
        this._startTime = Time.realtimeSinceStartup;
    }

    public override bool UpdateCondition()
    {
        if (Singleton<TutorialManager>.Instance.StopTutorial)
        {
            return false;
        }
        if (Singleton<UIManager>.Instance.HasPauseMenu())
        {
            this._startTime += TimeManager.GetUnscaledDeltaTime();
            return false;
        }
        return Time.realtimeSinceStartup - this._startTime >= this.second;
    }
}
