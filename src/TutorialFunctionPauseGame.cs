/*
 * Sets time scale to zero and keeps the key; a nonzero stored key makes repeat calls do nothing.
 */
using ProjectA;

public class TutorialFunctionPauseGame : TutorialFunction
{
    protected override void OnUpdateFunction()
    {
        if (Singleton<TutorialManager>.Instance.GamePauseTimerKey != 0)
            return;

        Singleton<TutorialManager>.Instance.GamePauseTimerKey = Singleton<TimeManager>.Instance.SetTimeScale(0.0f);
    }
}
