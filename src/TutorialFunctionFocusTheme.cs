/*
 * Scrolls the scenario lobby's bookshelf to the configured theme, and does nothing if that UI is
 * not open.
 */
using UnityEngine;
using ProjectA;

public class TutorialFunctionFocusTheme : TutorialFunction
{
    public int focusTheme;

    protected override void OnUpdateFunction()
    {
        UI_ScenarioLobby lobby = Singleton<UIManager>.Instance.GetUI<UI_ScenarioLobby>("ScenarioLobby");
        if (null == lobby)
            return;

        // focusTheme counts from 1 and is shifted down by one, so a value of 1 passes 0.
        lobby.bookShelf.FocusOnMove(focusTheme - 1);
    }

}
