/*
 * Tutorial condition that is met when the dialog's last reported frame number equals frameID. Init
 * subscribes to the dialog's frame-change event, and the handler caches each new frame.
 * UpdateCondition compares the cached frame with frameID, and OnDestroy unsubscribes while the UI
 * manager still exists.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialConditionChangeFrameID : TutorialCondition
{
    /// <summary>
    /// The value -1 stands for no frame reported yet, so with a non-negative frameID the check
    /// stays false until the first event arrives.
    /// </summary>
    private int _dialogFrameID = -1;

    public int frameID;

    public override void Init()
    {
        if (Singleton<UIManager>.Instance.Dialog != null)
        {
            Singleton<UIManager>.Instance.Dialog.dialogChangeFrameEvent += this.OnNotifyChangeFrameID;
        }
    }

    public override bool UpdateCondition()
    {
        return this.frameID == this._dialogFrameID;
    }

    public void OnNotifyChangeFrameID(int newFrameID)
    {
        this._dialogFrameID = newFrameID;
    }

    private void OnDestroy()
    {
        if (Singleton<UIManager>.IsExistInstance() && Singleton<UIManager>.Instance.Dialog != null)
        {
            Singleton<UIManager>.Instance.Dialog.dialogChangeFrameEvent -= this.OnNotifyChangeFrameID;
        }
    }
}
