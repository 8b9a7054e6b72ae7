/*
 * Hides the top stage UI, creates a dialog and shows scene sceneId in it, then completes at once.
 */
using UnityEngine;

public class CinematicFunction_PlayDialog : CinematicFunction {

    public int sceneId;

	public override void OnUpdate()
	{
	}
	
	public override void OnUseFunction()
	{
        // CinematicCondition_IsDialogEnd turns this UI back on after the dialog ends.
        NGUITools.SetActive(Singleton<UIManager>.Instance.topStageUI.gameObject, false);
        Singleton<UIManager>.Instance.CreateDialog();
        Singleton<UIManager>.Instance.Dialog.Show(sceneId, string.Empty);
		SetComplete();
	}
}
