/*
 * Moves the item-active UI's panel to the configured depth and sorting layer, then sets its enable
 * state. The step skips everything if the UI or its UIPanel is absent; NGUI draws higher panel
 * depths above lower ones.
 */
using UnityEngine;
using ProjectA;

public class TutorialFunctionItemActiveChangeDepth : TutorialFunction
{
    public int depth;
    public string sortingLayerName;
    public bool mEnable;

    protected override void OnUpdateFunction()
    {
        UI_ItemActive ui = Singleton<UIManager>.Instance.GetUI<UI_ItemActive>("ItemActive");
        if (null == ui)
            return;

        UIPanel panel = ui.GetComponent<UIPanel>();
        if (null == panel)
            return;

        panel.depth = depth;
        panel.sortingLayerName = sortingLayerName;
        ui.SetEnableState(mEnable);
    }
}
