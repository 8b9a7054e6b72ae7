/*
 * Releases the pause hold using its stored key, then zeroes the key so a later pause can run;
 * without a key it does nothing.
 */
using ProjectA;

public class TutorialFunctionResumeGame : TutorialFunction
{
    protected override void OnUpdateFunction()
    {
        if (Singleton<TutorialManager>.Instance.GamePauseTimerKey == 0)
            return;

        Singleton<TimeManager>.Instance.ReleaseTimeScale((ETimeScaleKey)Singleton<TutorialManager>.Instance.GamePauseTimerKey);
        Singleton<TutorialManager>.Instance.GamePauseTimerKey = 0;
    }
}
