/*
 * Serializable sound settings kept on a component: default volumes, fade speeds, the sound list,
 * background music names per game mode and the bonus soldier sound names. The copy constructor
 * copies every field, but the two arrays are shared by reference, so Clone gives a shallow copy.
 */
using System;
using UnityEngine;

/// <summary>
/// Pairs a game mode with the name of its background music.
/// </summary>
[Serializable]
public class GameModeBGMInfo
{
    public GameModeType ModeType;
    public string ModeBGMName;
}

[Serializable]
public class SoundManagerSettingVar
{
    public float defaultBGMVolume = 1f;
    public float defaultSEVolume = 1f;
    public float volumeFadeOutSpeed = 1f;
    public float volumeFadeInSpeed = 2f;
    public SoundInfo[] soundArray;
    public GameModeBGMInfo[] gameModeBGMInfo;
    public string BonusSoldierBGMName = string.Empty;
    public string BonusSoldierSuccessSound = string.Empty;

    public SoundManagerSettingVar()
    {
    }

    public SoundManagerSettingVar(SoundManagerSettingVar var)
    {
        this.defaultBGMVolume = var.defaultBGMVolume;
        this.defaultSEVolume = var.defaultSEVolume;
        this.volumeFadeOutSpeed = var.volumeFadeOutSpeed;
        this.volumeFadeInSpeed = var.volumeFadeInSpeed;
        this.soundArray = var.soundArray;
        this.gameModeBGMInfo = var.gameModeBGMInfo;
        this.BonusSoldierBGMName = var.BonusSoldierBGMName;
        this.BonusSoldierSuccessSound = var.BonusSoldierSuccessSound;
    }

    public SoundManagerSettingVar Clone()
    {
        return new SoundManagerSettingVar(this);
    }
}

public class SoundManagerSetting : MonoBehaviour
{
    public SoundManagerSettingVar settingVar;
}
