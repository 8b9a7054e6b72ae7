/*
 * Sets whether the tutorial background UI takes touches, and only when that UI already exists;
 * this step never creates it.
 */
using UnityEngine;
using ProjectA;

public class TutorialFunctionSpotBGTouchEnable : TutorialFunction
{
    public bool touchEnalbe = true;
    protected override void OnUpdateFunction()
    {
        if (null != Singleton<UIManager>.Instance.GetUI("TutorialBG"))
        {
            Singleton<UIManager>.Instance.GetUI<UI_TutorialBG>("TutorialBG")._touchEnable = touchEnalbe;
        }

    }
}
