/*
 * Serializable scene-name settings kept on a component. Clone copies all eight name fields into a
 * new instance. The private constructor sets only the lobby and title names to empty strings; the
 * other six stay null until deserialized or cloned.
 */
using System;
using UnityEngine;

[Serializable]
public class SceneManagerSettingVar
{
    public string lobbySceneName;
    public string titleSceneName;
    public string initializeSceneName;
    public string creditSceneName;
    public string castleDefenseLobbySceneName;
    public string leagueResultHighSceneName;
    public string leagueResultNormalSceneName;
    public string leagueResultLowSceneName;

    private SceneManagerSettingVar()
    {
        lobbySceneName = string.Empty;
        titleSceneName = string.Empty;
    }

    /// <summary>
    /// Strings are immutable, so copying the references gives the clone independent values.
    /// </summary>
    private SceneManagerSettingVar(SceneManagerSettingVar var)
    {
        this.lobbySceneName = var.lobbySceneName;
        this.titleSceneName = var.titleSceneName;
        this.initializeSceneName = var.initializeSceneName;
        this.creditSceneName = var.creditSceneName;
        this.castleDefenseLobbySceneName = var.castleDefenseLobbySceneName;
        this.leagueResultHighSceneName = var.leagueResultHighSceneName;
        this.leagueResultNormalSceneName = var.leagueResultNormalSceneName;
        this.leagueResultLowSceneName = var.leagueResultLowSceneName;
    }

    public SceneManagerSettingVar Clone()
    {
        return new SceneManagerSettingVar(this);
    }
}

public class SceneManagerSetting : MonoBehaviour
{
    public SceneManagerSettingVar settingVariable;
}
