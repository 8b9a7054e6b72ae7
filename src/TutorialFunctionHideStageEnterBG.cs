/*
 * Hides the black alpha background sprite of the stage-enter UI. The step stops quietly if the UI
 * or its sprite is missing; the untyped lookup guards the typed one.
 */
using UnityEngine;
using ProjectA;

public class TutorialFunctionHideStageEnterBG : TutorialFunction
{
    protected override void OnUpdateFunction()
    {
        if (null == Singleton<UIManager>.Instance.GetUI("StageEnter"))
            return;

        UISprite stageEnterUISprite = Singleton<UIManager>.Instance.GetUI<UI_StageEnter>("StageEnter").spriteBlackAlphaBG;
        if (null == stageEnterUISprite)
            return;

        stageEnterUISprite.gameObject.SetActive(false);

    }
}
