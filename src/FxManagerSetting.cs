/*
 * Holds a serialized array of effect info on a component. Clone returns a new wrapper that shares
 * the same array reference.
 */
using System;
using UnityEngine;

[Serializable]
public class FxManagerSettingVar
{
    public FxInfo[] fxArray;

    private FxManagerSettingVar()
    {
    }

    private FxManagerSettingVar(FxManagerSettingVar var)
    {
        this.fxArray = var.fxArray;
    }

    public FxManagerSettingVar Clone()
    {
        return new FxManagerSettingVar(this);
    }
}

[Serializable]
public class FxManagerSetting : MonoBehaviour
{
    public FxManagerSettingVar settingVariable;
}
