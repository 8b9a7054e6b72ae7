/*
 * Met while the last visibleUIEvent for uiType reported the state given by visible. Events for
 * other UI types are ignored. Subscribing happens in Start, so changes before this component
 * starts are missed.
 */
using UnityEngine;

public class TutorialConditionVisibleUI : TutorialCondition
{
    public UIType uiType;

    public bool visible;

    private bool _sucess;

    private void Start()
    {
        Singleton<UIManager>.Instance.visibleUIEvent += this.OnNotify_VisibleUI;
    }

    public override bool UpdateCondition()
    {
        return this._sucess;
    }

    private void OnNotify_VisibleUI(UIType openUIType, bool visibleState)
    {
        if (this.uiType != openUIType)
        {
            return;
        }
        this._sucess = (this.visible == visibleState);
    }

    private void OnDestroy()
    {
        if (Singleton<UIManager>.IsExistInstance())
        {
            Singleton<UIManager>.Instance.visibleUIEvent -= this.OnNotify_VisibleUI;
        }
    }
}
