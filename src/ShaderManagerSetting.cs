/*
 * Holds a serialized shader info array on a component. Clone makes a new wrapper that shares the
 * same array reference instead of copying its elements.
 */
using System;
using UnityEngine;

[Serializable]
public class ShaderManagerSettingVar
{
    public ShaderInfo[] shaderArray;

    private ShaderManagerSettingVar()
    {
    }

    private ShaderManagerSettingVar(ShaderManagerSettingVar var)
    {
        this.shaderArray = var.shaderArray;
    }

    public ShaderManagerSettingVar Clone()
    {
        return new ShaderManagerSettingVar(this);
    }
}

[Serializable]
public class ShaderManagerSetting : MonoBehaviour
{
    public ShaderManagerSettingVar settingVariable;
}
