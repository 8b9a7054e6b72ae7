/*
 * Met when the lobby's current mode equals modeType. AddEvent seeds the flag from CurrentMode at
 * Init, so a tutorial that starts already in the target mode passes at once. The flag then follows
 * each enter-lobby event. GetLobbyMode returns the active game mode only when the framework exists
 * and reports a lobby type.
 */
using UnityEngine;

public class TutorialConditionEnterLobbyMode : TutorialCondition
{
    public bool sucess;

    public GameModeLobby.LobbyMode modeType;

    public override void Init()
    {
        this.AddEvent();
    }

    public override bool UpdateCondition()
    {
        return this.sucess;
    }

    private void OnNotify_EnterLobbyMode(GameModeLobby.LobbyMode enterLobbyType)
    {
        // The flag is reassigned on every event rather than latched, so entering a different mode
        // before the check turns it false again.
        this.sucess = (this.modeType == enterLobbyType);
    }

    private void AddEvent()
    {
        GameModeLobby lobbyMode = this.GetLobbyMode();
        if (null == lobbyMode)
        {
            return;
        }
        this.sucess = (this.modeType == lobbyMode.CurrentMode);
        lobbyMode.OnEnterLobbyEventListener += this.OnNotify_EnterLobbyMode;
    }

    private void RemoveEvent()
    {
        GameModeLobby lobbyMode = this.GetLobbyMode();
        if (null == lobbyMode)
        {
            return;
        }
        lobbyMode.OnEnterLobbyEventListener -= this.OnNotify_EnterLobbyMode;
    }

    private GameModeLobby GetLobbyMode()
    {
        if (!Singleton<GameFramework>.IsExistInstance())
        {
            return null;
        }
        GameModeType gameModeType = Singleton<GameFramework>.Instance.GetGameModeType();
        if (!Singleton<GameFramework>.Instance.IsLobbyMode(gameModeType))
        {
            return null;
        }
        // The as cast yields null if the lobby-typed mode is not a GameModeLobby, and callers
        // treat that like having no lobby.
        return Singleton<GameFramework>.Instance.GetGameMode() as GameModeLobby;
    }

    private void OnDestroy()
    {
        this.RemoveEvent();
    }
}
