/*
 * Becomes met one second after the UI dialog reports its end, and turns the top stage UI back on
 * at that moment.
 */
using UnityEngine;

public class CinematicCondition_IsDialogEnd : CinematicCondition
{
    bool _dialogEnded = false;

    public override void Init()
    {
        // Without a dialog no listener is added, so the condition stays unmet.
        if (null == Singleton<UIManager>.Instance.Dialog)
        {
            return;
        }

        Singleton<UIManager>.Instance.Dialog.dialogEndListener += EndDialog;
    }

    public override bool CheckCondition()
    {
        return _dialogEnded;
    }
    
    private void EndDialog()
    {
        // Invoke calls DelayedEnd by name after one second.
        Invoke("DelayedEnd", 1.0f);
    }

    void DelayedEnd()
    {
        _dialogEnded = true;
        Singleton<UIManager>.Instance.topStageUI.gameObject.SetActive(true);
    }

}
