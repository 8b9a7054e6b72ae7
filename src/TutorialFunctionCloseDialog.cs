/*
 * Force-closes the current dialog if one exists, and otherwise does nothing.
 */
using UnityEngine;

public class TutorialFunctionCloseDialog : TutorialFunction
{
    protected override void OnUpdateFunction()
    {
        if (Singleton<UIManager>.Instance.Dialog != null)
        {
            Singleton<UIManager>.Instance.Dialog.ForceCloseDialog();
        }
    }
}
