/*
 * Sets whether the scenario lobby's bookshelf accepts touches; nothing changes if the lobby UI is
 * not open.
 */
using UnityEngine;
using ProjectA;

public class TutorialFunctionSelectStageTouchEnable : TutorialFunction
{
    public bool selectStageTouchEnable;
    protected override void OnUpdateFunction()
    {
        if (null != Singleton<UIManager>.Instance.GetUI<UI_ScenarioLobby>("ScenarioLobby"))
        {
            Singleton<UIManager>.Instance.GetUI<UI_ScenarioLobby>("ScenarioLobby").bookShelf._touchEnable = selectStageTouchEnable;
        }

    }
}
