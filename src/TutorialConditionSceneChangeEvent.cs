/*
 * Becomes true as soon as the framework's game mode type differs from the one recorded in Start,
 * compared on every UpdateCondition call.
 */
using UnityEngine;

public class TutorialConditionSceneChangeEvent : TutorialCondition
{
    private GameModeType initType;

    private bool _sucess;

    private void Start()
    {
        // The baseline is taken in Start, so it is the mode in effect when this component first
        // runs.
        this.initType = Singleton<GameFramework>.Instance.GetGameModeType();
    }

    public override bool UpdateCondition()
    {
        return this.initType != Singleton<GameFramework>.Instance.GetGameModeType() || false;
    }

    public void OnNotifyLeaveScene()
    {
        this._sucess = true;
    }

    private void OnDestroy()
    {
        if (Singleton<SceneManager>.IsExistInstance())
        {
        }
    }
}
