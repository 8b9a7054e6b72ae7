/*
 * Shows by activating the object; Hide only queues a panel fade in UIAlphaProcessor and does not
 * deactivate it.
 */
using UnityEngine;

public class UI_MissionComplete : UIBase
{
    public UIPanel missionCompletePanel;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        Singleton<UIAlphaProcessor>.Instance.AddUI(missionCompletePanel, 1.0f, 0.0f, -1f, null);
    }
}
