/*
 * Reports completion after the dialog's end listener fires. With UseEndDialogDelay set, EndDialog
 * schedules DelayedEnd through MonoBehaviour.Invoke one second later, so the condition turns true
 * only after that pause. Otherwise the flag is set at once. If no dialog exists at Init, nothing
 * subscribes and the condition stays unmet.
 */
using UnityEngine;

public class TutorialConditionEndDialog : TutorialCondition
{
    private bool _dialogEnded;

    public bool UseEndDialogDelay = true;

    public override void Init()
    {
        base.Init();
        if (Singleton<UIManager>.Instance.Dialog == null)
        {
            return;
        }
        Singleton<UIManager>.Instance.Dialog.dialogEndListener += this.EndDialog;
    }

    public override bool UpdateCondition()
    {
        return this._dialogEnded;
    }

    private void EndDialog()
    {
        if (this.UseEndDialogDelay)
        {
            // Invoke finds the method by its name string, so renaming DelayedEnd needs this string
            // changed too.
            base.Invoke("DelayedEnd", 1f);
        }
        else
        {
            this.DelayedEnd();
        }
    }

    private void DelayedEnd()
    {
        this._dialogEnded = true;
    }

    private void OnDestroy()
    {
        if (Singleton<UIManager>.IsExistInstance() && Singleton<UIManager>.Instance.Dialog != null)
        {
            Singleton<UIManager>.Instance.Dialog.dialogEndListener -= this.EndDialog;
        }
    }
}
