/*
 * Finds the guide effect registered under effectKey. If it has a focus-effect component, the
 * custom guide-box flag is set and the idle tween is played; a missing effect or component ends
 * the call.
 */
using UnityEngine;
using ProjectA;

public class TutorialFunctionGuideEffect_PlayIdle : TutorialFunction
{
    public int effectKey = -1;
    protected override void OnUpdateFunction()
    {
        GameObject effect = Singleton<TutorialManager>.Instance.GetEffect(effectKey);
        if (null == effect)
            return;

        UI_TutorialGuideFocusEffect ui = effect.GetComponent<UI_TutorialGuideFocusEffect>();
        if (null == ui)
            return;

        ui.playAnim_CustomGuideBox = true;
        ui.PlayTween_Idle();
    }
}
