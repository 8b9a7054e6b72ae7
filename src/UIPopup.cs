/*
 * Registers this popup with UIManager on Awake and unregisters it on destroy; ForcePopup removes
 * it and adds it again. Without a UIPanel on the same object, it shows a message box and never
 * registers.
 */
using UnityEngine;

/// <summary>
/// UIPop up.
/// </summary>
public class UIPopup : MonoBehaviour
{
    public bool keepTopPriority = false;

    public UIPanel[] panelArray;

    public UIPanel uiPanel { get; private set; }

    void Awake()
    {
        uiPanel = GetComponent<UIPanel>();

        if (null == uiPanel)
        {
            Singleton<UIManager>.Instance.MessageBox("UIPopup need UIPanel!!", false);
            return;
        }

        // GetComponentsInChildren also includes the panel on this object itself.
        panelArray = GetComponentsInChildren<UIPanel>();

        Popup();
    }

    void OnDestroy()
    {
        Remove();
    }

    void Popup()
    {
        // Nothing is registered or removed unless a UIManager instance already exists.
        if (Singleton<UIManager>.IsExistInstance())
            Singleton<UIManager>.Instance.AddPopupUI(this);
    }

    void Remove()
    {
        if (Singleton<UIManager>.IsExistInstance())
            Singleton<UIManager>.Instance.RemovePopupUI(this);
    }

    public void ForcePopup()
    {
        Remove();
        Popup();
    }
}
