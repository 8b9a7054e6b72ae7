/*
 * Becomes true once the dialog raises its last-frame event after Init has subscribed. Nothing here
 * resets the flag, so the condition then stays met.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialConditionDialogLastFrame : TutorialCondition
{
    public bool sucess;

    public override void Init()
    {
        if (Singleton<UIManager>.Instance.Dialog != null)
        {
            Singleton<UIManager>.Instance.Dialog.dialogLastFrameEvent += this.OnNotify_LastFrame;
        }
    }

    public override bool UpdateCondition()
    {
        return this.sucess;
    }

    public void OnNotify_LastFrame()
    {
        this.sucess = true;
    }

    private void OnDestroy()
    {
        // IsExistInstance is checked before Instance so that unsubscribing is skipped when no UI
        // manager is left.
        if (Singleton<UIManager>.IsExistInstance() && Singleton<UIManager>.Instance.Dialog != null)
        {
            Singleton<UIManager>.Instance.Dialog.dialogLastFrameEvent -= this.OnNotify_LastFrame;
        }
    }
}
