/*
 * Runs as an empty step; the private helper selects the main lobby mode, then loads the lobby
 * scene named in the scene settings.
 */
using UnityEngine;
using ProjectA;

public class TutorialFunctionEndTutorial : TutorialFunction
{
    protected override void OnUpdateFunction()
    {
    }

    private void GotoLobbyScene()
    {
        GameModeLobby._InitLobbyMode = GameModeLobby.LobbyMode.MainLobby;
        Singleton<SceneManager>.Instance.LoadSceneByName(Singleton<SceneManager>.Instance.settingVariable.lobbySceneName);
    }
}
