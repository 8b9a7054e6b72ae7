/*
 * Holds a serialized array of text table data on a component. Clone returns a new wrapper that
 * shares the same array reference.
 */
using System;
using UnityEngine;

[Serializable]
public class TextManagerSettingVar
{
    public TextManager.TextTableData[] textTableArray;

    public TextManagerSettingVar()
    {
    }

    public TextManagerSettingVar(TextManagerSettingVar var)
    {
        this.textTableArray = var.textTableArray;
    }

    public TextManagerSettingVar Clone()
    {
        return new TextManagerSettingVar(this);
    }
}

public class TextManagerSetting : MonoBehaviour
{
    public TextManagerSettingVar settingVariable;
}
