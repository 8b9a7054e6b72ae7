/*
 * Holds two label references for unit debug output; Awake and Update are empty.
 */
using UnityEngine;

public class UI_UnitDebugInfo : UIBase
{
    public UILabel unitDebugInfoTitle;
    public UILabel unitDebugInfo;

    private void Awake()
    {
    }

    private void Update()
    {
    }
}
