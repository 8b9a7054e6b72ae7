/*
 * Serializable stage settings on a component: the delays before the stage clear and stage fail
 * popups, and a planar shadow material. Clone copies all three fields, and the material reference
 * is shared.
 */
using System;
using UnityEngine;

[Serializable]
public class StageManagerSettingVar
{
    public float stageClearPopupDelay = 2.5f;
    public float stageFailPopupDelay = 1f;
    public Material planarShadow = null;

    public StageManagerSettingVar()
    {
    }

    public StageManagerSettingVar(StageManagerSettingVar var)
    {
        this.stageClearPopupDelay = var.stageClearPopupDelay;
        this.stageFailPopupDelay = var.stageFailPopupDelay;
        this.planarShadow = var.planarShadow;
    }

    public StageManagerSettingVar Clone()
    {
        return new StageManagerSettingVar(this);
    }
}

[Serializable]
public class StageManagerSetting : MonoBehaviour
{
    public StageManagerSettingVar settingVariable;
}
